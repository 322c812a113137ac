// Stand-in for the Zenranix modeler storage library, which can't be had: a unit's objects and
// their properties, and their BSON form.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;

namespace Zenranix.Modeler.Storage.Mpr
{
  public class MprObject
  {
    /// <summary>
    /// This stand-in has no type cache: objects always hold the raw data.
    /// </summary>
    public static bool UseTypeCache { get; set; }

    public MprObject(Guid id, string type)
    {
      ID = id;
      Type = type;
      Properties = new List<MprProperty>();
    }

    public Guid ID { get; private set; }
    public string Type { get; private set; }

    /// <summary>
    /// In document order, without $ID and $Type.
    /// </summary>
    public List<MprProperty> Properties { get; private set; }

    public object this[string name] => Properties.Find(p => p.Name == name)?.Value;

    public void AddProperty(string name, bool isMergeable, object value)
    {
      Properties.Add(new MprProperty(name, isMergeable, value));
    }

    /// <summary>
    /// $ID is written as the 16 bytes of Guid.ToByteArray, $Type as a string, objects as
    /// documents and lists as arrays.
    /// </summary>
    public byte[] ToBson()
    {
      var stream = new MemoryStream();
#pragma warning disable CS0618 // Newtonsoft.Json's own BSON writer, marked obsolete in favour of a separate package
      using (var writer = new BsonWriter(stream))
#pragma warning restore CS0618
      {
        Write(writer);
      }
      return stream.ToArray();
    }

    private void Write(JsonWriter writer)
    {
      writer.WriteStartObject();
      writer.WritePropertyName("$ID");
      writer.WriteValue(ID.ToByteArray());
      writer.WritePropertyName("$Type");
      writer.WriteValue(Type);
      foreach (var property in Properties)
      {
        writer.WritePropertyName(property.Name);
        WriteValue(writer, property.Value);
      }
      writer.WriteEndObject();
    }

    private static void WriteValue(JsonWriter writer, object value)
    {
      if (value is MprObject mprObject)
      {
        mprObject.Write(writer);
      }
      else if (value is IEnumerable<object> list)
      {
        writer.WriteStartArray();
        foreach (var item in list)
          WriteValue(writer, item);
        writer.WriteEndArray();
      }
      else
      {
        writer.WriteValue(value);
      }
    }

    internal static MprObject FromJson(JObject json)
    {
      var mprObject = new MprObject(new Guid((byte[])json["$ID"]), (string)json["$Type"]);
      // Mergeability comes from the type cache, which raw data goes without.
      foreach (var property in json.Properties().Where(p => p.Name != "$ID" && p.Name != "$Type"))
        mprObject.AddProperty(property.Name, false, ToValue(property.Value));
      return mprObject;
    }

    private static object ToValue(JToken token)
    {
      if (token is JObject json)
        return FromJson(json);

      if (token is JArray array)
      {
        // An array of documents, or an empty one, is an object list; any other is a primitive list.
        if (array.All(t => t.Type == JTokenType.Object || t.Type == JTokenType.Null))
          return array.Select(t => t.Type == JTokenType.Null ? null : FromJson((JObject)t)).ToList();
        return array.Select(ToValue).ToList();
      }

      // BSON's reader gives every whole number as a long, so one that fits an int is an int again.
      var value = ((JValue)token).Value;
      return value is long number && number >= int.MinValue && number <= int.MaxValue ? (int)number : value;
    }
  }

  public class MprProperty
  {
    public MprProperty(string name, bool isMergeable, object value)
    {
      Name = name;
      IsMergeable = isMergeable;
      Value = value;
    }

    public string Name { get; private set; }
    public bool IsMergeable { get; private set; }
    public object Value { get; private set; }

    public bool IsList => Value is List<object> || Value is List<MprObject>;

    /// <summary>
    /// Anything but an object, an object list or null, which stands for an empty object property.
    /// </summary>
    public bool IsPrimitive => !(Value is MprObject || Value is List<MprObject> || Value == null);

    /// <summary>
    /// A pointer property is named for what it points to, ending in "Pointer".
    /// </summary>
    public static bool IsPointerProperty(string name)
    {
      return name.EndsWith("Pointer");
    }
  }
}
