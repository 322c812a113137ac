/*
 * Reads an XML file in the ProjectXmlExporter layout back into an MprInfo. Each MprUnit element is
 * rebuilt in document order from its attributes and conflict list, plus its object tree. The tree
 * is parsed recursively into MprObject and MprProperty values, then converted to a JObject through
 * BSON. Property element names give the list and primitive flags, and each primitive's Format
 * attribute picks how its text is parsed. A missing required attribute or element fails with a
 * null reference or parse exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Zenranix.Modeler.Storage;
using Zenranix.Modeler.Storage.Mpr;
using Zenranix.Modeler.Utility.Progress;
using Newtonsoft.Json.Linq;

namespace Zenranix.MprTool
{
  public class ProjectXmlImporter
  {
    private readonly string filePath;

    public ProjectXmlImporter(string filePath)
    {
      this.filePath = filePath;
    }

    public MprInfo ImportXml(IProgressInfo info)
    {
      info.ReportMessage("Importing...");

      // Whitespace is preserved so that string values keep their leading and trailing spaces.
      var xml = XElement.Load(filePath, LoadOptions.PreserveWhitespace);

      var fileName = xml.Attribute("FilePath").Value;
      var productVersion = xml.Attribute("ProductVersion").Value;
      var buildVersion = xml.Attribute("BuildVersion").Value;
      var schemaHash = xml.Attribute("SchemaHash").Value;

      var metadata = new MprMetadata(productVersion, buildVersion, schemaHash);

      var units = new List<MprUnit>();

      var mprUnitElements = xml.Elements("MprUnit");
      // Count walks the units once to get the progress total, and the loop then walks them again.
      var total = mprUnitElements.Count();
      var count = 0;

      foreach (var unitElement in mprUnitElements)
      {
        var mprUnit = ReadUnitXml(unitElement);
        units.Add(mprUnit);

        info.ReportProgress(count++, total);
      }

      return new MprInfo(fileName, metadata, units);
    }

    private MprUnit ReadUnitXml(XElement unitElement)
    {
      var unitID = unitElement.Attribute("ID").Value;
      var containerID = unitElement.Attribute("ContainerID").Value;
      var containmentName = unitElement.Attribute("ContainmentName").Value;
      var treeConflictStr = unitElement.Attribute("TreeConflict").Value;
      // Enum.Parse accepts the enum names the exporter writes and throws on an unknown name.
      var treeConflict = (TreeConflictType)Enum.Parse(typeof(TreeConflictType), treeConflictStr);
      var contentsHash = unitElement.Attribute("ContentsHash").Value;

      var conflictsXml = ReadConflictsXml(unitElement);

      var objectXml = unitElement.Element("MprObject");
      var mprObject = ReadObjectXml(objectXml);
      // The contents are converted through BSON into a JObject, which the unit holds. A unit with
      // no MprObject element gets null.
      var jObject = ToJObject(mprObject);

      return new MprUnit(new Guid(unitID), new Guid(containerID), containmentName, treeConflict, contentsHash, conflictsXml, jObject);
    }

    private IEnumerable<ContentsConflictItem> ReadConflictsXml(XElement unitElement)
    {
      var result = new List<ContentsConflictItem>();

      foreach (var item in unitElement.Element("ContentsConflicts").Elements())
      {
        var id = item.Attribute("ID").Value;
        var headModificationStr = item.Attribute("HeadModification").Value;
        var headModification = (ModificationType)Enum.Parse(typeof(ModificationType), headModificationStr);
        var mineModificationStr = item.Attribute("MineModification").Value;
        var mineModification = (ModificationType)Enum.Parse(typeof(ModificationType), mineModificationStr);

        var conflictItem = new ContentsConflictItem(new Guid(id), headModification, mineModification);
        result.Add(conflictItem);
      }

      return result;
    }

    private MprObject ReadObjectXml(XElement mprObjectElement)
    {
      if (mprObjectElement == null)
        return null;

      var objectID = mprObjectElement.Attribute("ID").Value;
      var objectType = mprObjectElement.Attribute("Type").Value;

      var mprObject = new MprObject(new Guid(objectID), objectType);

      // Every child element of an object is read as a property, in document order.
      foreach (var propElement in mprObjectElement.Elements())
      {
        var mprProperty = ReadPropertyXml(propElement);
        mprObject.AddProperty(mprProperty.Name, mprProperty.IsMergeable, mprProperty.Value);
      }

      return mprObject;
    }

    private MprProperty ReadPropertyXml(XElement propElement)
    {

      var tagName = propElement.Name.LocalName;

      var isList = false;
      var isPrimitive = false;

      // Any other tag, including MprPropertyObject, leaves both flags false and is read as a
      // single child object.
      switch (tagName)
      {
        case "MprPropertyList":
          isList = true;
          isPrimitive = true;
          break;

        case "MprPropertyObjectList":
          isList = true;
          break;

        case "MprProperty":
          isPrimitive = true;
          break;
      }

      var propName = propElement.Attribute("Name").Value;

      var isMergeable = false;
      var isMergeableAttribute = propElement.Attribute("IsMergeable");
      // bool.Parse accepts the True text the exporter writes.
      if (isMergeableAttribute != null)
        isMergeable = bool.Parse(isMergeableAttribute.Value);

      object value;
      // List
      if (isList)
      {
        var itemElements = propElement.Elements("Item");

        // Primitive list
        if (isPrimitive)
        {
          var values = new List<object>();

          foreach (var item in itemElements)
          {
            var listValue = ReadPrimitiveValue(item);
            values.Add(listValue);
          }

          value = values;
        }
        // Object list
        else
        {
          var values = new List<MprObject>();

          foreach (var item in itemElements)
          {
            // An Item without an MprObject adds a null entry, because ReadObjectXml returns null
            // for a missing element.
            var itemElement = item.Element("MprObject");
            var listValue = ReadObjectXml(itemElement);
            values.Add(listValue);
          }

          value = values;
        }
      }
      // Singular
      else
      {
        if (isPrimitive)
        {
          value = ReadPrimitiveValue(propElement);
        }
        else
        {
          var objectElement = propElement.Element("MprObject");
          value = ReadObjectXml(objectElement);
        }
      }

      return new MprProperty(propName, isMergeable, value);
    }

    private JObject ToJObject(MprObject mprObject)
    {
      if (mprObject == null)
        return null;

      // The object goes to BSON bytes and is then parsed back as a JObject by ContentsUtil.
      return ContentsUtil.ParseBson(mprObject.ToBson());
    }

    private object ReadPrimitiveValue(XElement propElement)
    {
      // The exporter writes a null value without Format.
      if (propElement.Attribute("Format") == null)
        return null;

      var format = propElement.Attribute("Format").Value;
      var value = propElement.Value;

      // Both formats come back as the 16 bytes of the Guid, so a pointer is read back as a byte
      // array.
      if (format == "Guid" || format == "Pointer")
      {
        return new Guid(value).ToByteArray();
      }
      else if (format == "Base64")
      {
        return Convert.FromBase64String(value);
      }
      else if (format == "Boolean")
      {
        return bool.Parse(value);
      }
      if (format == "Double")
      {
        return double.Parse(value, CultureInfo.InvariantCulture);
      }
      else if (format == "Integer")
      {
        return int.Parse(value);
      }
      else if (format == "Long")
      {
        return long.Parse(value);
      }
      else if (format == "String")
      {
        return value;
      }
      else if (format == "DateTime")
      {
        // RoundtripKind keeps the UTC kind that the trailing Z of the exporter's round-trip text
        // marks.
        return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
      }
      else
      {
        // An unknown format returns the raw element text as a string.
        return value; // failsafe in case we add a new type
      }
    }
  }
}
