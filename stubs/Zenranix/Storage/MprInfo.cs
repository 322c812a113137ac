// Stand-in for the Zenranix modeler storage library, which can't be had: a project, its units,
// and the reader of an .mpr file. The stand-in's .mpr is an SQLite file with a table Unit and a
// one-row table Metadata.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Zenranix.Modeler.Storage.Mpr
{
  public class MprInfo
  {
    public MprInfo(string filePath, MprMetadata metadata, IEnumerable<MprUnit> units)
    {
      FilePath = filePath;
      Metadata = metadata;
      Units = new SortedDictionary<Guid, MprUnit>(units.ToDictionary(u => u.UnitID));
    }

    public string FilePath { get; private set; }
    public MprMetadata Metadata { get; private set; }
    public SortedDictionary<Guid, MprUnit> Units { get; private set; }
  }

  public class MprUnit
  {
    public MprUnit(Guid unitID, Guid containerID, string containmentName, TreeConflictType treeConflict, string contentsHash, IEnumerable<ContentsConflictItem> contentsConflicts, JObject contents)
    {
      UnitID = unitID;
      ContainerID = containerID;
      ContainmentName = containmentName;
      TreeConflict = treeConflict;
      ContentsHash = contentsHash;
      ContentsConflicts = contentsConflicts;
      RawContents = contents;
      Contents = contents == null ? null : MprObject.FromJson(contents);
    }

    public Guid UnitID { get; private set; }
    public Guid ContainerID { get; private set; }
    public string ContainmentName { get; private set; }
    public TreeConflictType TreeConflict { get; private set; }
    public string ContentsHash { get; private set; }
    public IEnumerable<ContentsConflictItem> ContentsConflicts { get; private set; }
    public JObject RawContents { get; private set; }
    public MprObject Contents { get; private set; }
  }

  public static class MprReader
  {
    /// <summary>
    /// Unit holds UnitID and ContainerID (16-byte blobs), ContainmentName, TreeConflict (the
    /// enum's number), ContentsHash, ContentsConflicts (the items as JSON, empty when none) and
    /// Contents (BSON); Metadata holds ProductVersion, BuildVersion and SchemaHash.
    /// </summary>
    public static MprInfo Read(string filePath)
    {
      using (var connection = new SqliteConnection(new SqliteConnectionStringBuilder() { DataSource = filePath, Mode = SqliteOpenMode.ReadOnly }.ToString()))
      {
        connection.Open();

        MprMetadata metadata;
        using (var command = new SqliteCommand("SELECT ProductVersion, BuildVersion, SchemaHash FROM Metadata", connection))
        using (var reader = command.ExecuteReader())
        {
          reader.Read();
          metadata = new MprMetadata(reader.GetString(0), reader.GetString(1), reader.GetString(2));
        }

        var units = new List<MprUnit>();
        using (var command = new SqliteCommand("SELECT UnitID, ContainerID, ContainmentName, TreeConflict, ContentsHash, ContentsConflicts, Contents FROM Unit", connection))
        using (var reader = command.ExecuteReader())
        {
          while (reader.Read())
          {
            var conflicts = reader.GetString(5);
            units.Add(new MprUnit(
              new Guid((byte[])reader[0]),
              new Guid((byte[])reader[1]),
              reader.GetString(2),
              (TreeConflictType)reader.GetInt32(3),
              reader.GetString(4),
              conflicts == "" ? new List<ContentsConflictItem>() : JsonConvert.DeserializeObject<List<ContentsConflictItem>>(conflicts),
              ContentsUtil.ParseBson((byte[])reader[6])));
          }
        }

        return new MprInfo(filePath, metadata, units);
      }
    }
  }
}
