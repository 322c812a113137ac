// Stand-in for the Zenranix modeler storage library, which can't be had: the conflict types and
// the BSON form of a unit's contents.
using System;
using System.IO;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;

namespace Zenranix.Modeler.Storage
{
  public enum TreeConflictType
  {
    None,
    DeletedVsModified,
    ModifiedVsDeleted
  }

  public enum ModificationType
  {
    None,
    Added,
    Modified,
    Deleted
  }

  public class ContentsConflictItem
  {
    public ContentsConflictItem(Guid id, ModificationType headModification, ModificationType mineModification)
    {
      ID = id;
      HeadModification = headModification;
      MineModification = mineModification;
    }

    public Guid ID { get; private set; }
    public ModificationType HeadModification { get; private set; }
    public ModificationType MineModification { get; private set; }
  }

  public class MprMetadata
  {
    public MprMetadata(string productVersion, string buildVersion, string schemaHash)
    {
      ProductVersion = productVersion;
      BuildVersion = buildVersion;
      SchemaHash = schemaHash;
    }

    public string ProductVersion { get; private set; }
    public string BuildVersion { get; private set; }
    public string SchemaHash { get; private set; }
  }

  public static class ContentsUtil
  {
    public static JObject ParseBson(byte[] bson)
    {
#pragma warning disable CS0618 // Newtonsoft.Json's own BSON reader, marked obsolete in favour of a separate package
      using (var reader = new BsonReader(new MemoryStream(bson)))
#pragma warning restore CS0618
      {
        return JObject.Load(reader);
      }
    }
  }
}
