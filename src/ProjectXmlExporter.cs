/*
 * Writes a loaded project to an XML file. The Project root carries the file path and version
 * metadata. It holds one MprUnit element per unit, with unit attributes, a ContentsConflicts list
 * and the contents object tree. Objects and properties are written recursively: WriteObjectXml
 * calls WritePropertyXml for each property, which calls back into WriteObjectXml for child
 * objects. Primitive values become a Format attribute plus element text. ProjectXmlImporter reads
 * this layout back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Zenranix.Modeler.Storage;
using Zenranix.Modeler.Storage.Mpr;
using Zenranix.Modeler.Utility.Progress;

namespace Zenranix.MprTool
{
  public class ProjectXmlExporter
  {
    private readonly string filePath;
    private readonly MprInfo mprInfo;

    public ProjectXmlExporter(string filePath, MprInfo mprInfo)
    {
      this.filePath = filePath;
      this.mprInfo = mprInfo;
    }

    public void ExportXml(IProgressInfo info)
    {
      info.ReportMessage("Exporting to XML...");

      var xml = new XElement("Project");
      xml.SetAttributeValue("FilePath", mprInfo.FilePath);
      xml.SetAttributeValue("ProductVersion", mprInfo.Metadata.ProductVersion);
      xml.SetAttributeValue("BuildVersion", mprInfo.Metadata.BuildVersion);
      xml.SetAttributeValue("SchemaHash", mprInfo.Metadata.SchemaHash);

      // The progress count is reported before it is incremented. With 3 units the calls are (0,3),
      // (1,3) and (2,3).
      var total = mprInfo.Units.Count;
      var count = 0;

      // Ensure units are in the same order when exporting
      foreach (var unitKVPair in mprInfo.Units.OrderBy(u => u.Key))
      {
        var unit = unitKVPair.Value;

        WriteUnitXml(xml, unit);

        info.ReportProgress(count++, total);
      }

      xml.Save(filePath);
    }

    private void WriteUnitXml(XElement docElement, MprUnit unit)
    {
      var xml = new XElement("MprUnit");
      docElement.Add(xml);
      xml.SetAttributeValue("ID", unit.UnitID);
      xml.SetAttributeValue("ContainerID", unit.ContainerID);
      xml.SetAttributeValue("ContainmentName", unit.ContainmentName);
      // Enum values are written as their names, which the importer reads back with Enum.Parse.
      xml.SetAttributeValue("TreeConflict", unit.TreeConflict);
      xml.SetAttributeValue("ContentsHash", unit.ContentsHash);

      WriteConflictsXml(xml, unit);

      var mprObject = unit.Contents;
      WriteObjectXml(xml, mprObject);
    }

    private void WriteConflictsXml(XElement unitElement, MprUnit unit)
    {
      var xml = new XElement("ContentsConflicts");
      unitElement.Add(xml);

      foreach (var conflictItem in unit.ContentsConflicts)
      {
        var item = new XElement("ContentsConflictItem");
        xml.Add(item);
        item.SetAttributeValue("ID", conflictItem.ID);
        item.SetAttributeValue("HeadModification", conflictItem.HeadModification);
        item.SetAttributeValue("MineModification", conflictItem.MineModification);
      }
    }

    private void WriteObjectXml(XElement parentElement, MprObject mprObject)
    {
      var xml = new XElement("MprObject");
      parentElement.Add(xml);
      xml.SetAttributeValue("ID", mprObject.ID);
      xml.SetAttributeValue("Type", mprObject.Type);
      foreach (var property in mprObject.Properties)
      {
        WritePropertyXml(xml, property);
      }
    }

    private void WritePropertyXml(XElement objectElement, MprProperty mprProperty)
    {
      string elementName;
      // The element name carries both the list flag and the primitive flag. The importer recovers
      // both flags from the name alone.
      if (mprProperty.IsList)
      {
        elementName = mprProperty.IsPrimitive ? "MprPropertyList" : "MprPropertyObjectList";
      }
      else
      {
        elementName = mprProperty.IsPrimitive ? "MprProperty" : "MprPropertyObject";
      }

      var xml = new XElement(elementName);
      objectElement.Add(xml);
      xml.SetAttributeValue("Name", mprProperty.Name);
      // The attribute is written only when true, and the importer defaults a missing one to false.
      if (mprProperty.IsMergeable)
        xml.SetAttributeValue("IsMergeable", mprProperty.IsMergeable);

      if (mprProperty.IsList)
      {
        if (mprProperty.IsPrimitive)
        {
          // Each list entry gets its own Item element, so an empty list leaves the property
          // element with no children.
          foreach (var value in (List<object>)mprProperty.Value)
          {
            var item = new XElement("Item");
            xml.Add(item);
            WritePrimitiveValue(item, value, mprProperty.Name);
          }
        }
        else
        {
          foreach (var value in (List<MprObject>)mprProperty.Value)
          {
            var item = new XElement("Item");
            xml.Add(item);
            WriteObjectXml(item, value);
          }
        }
      }
      else
      {
        if (mprProperty.IsPrimitive)
        {
          WritePrimitiveValue(xml, mprProperty.Value, mprProperty.Name);
        }
        else
        {
          // Root property set to null
          if (mprProperty.Value == null)
            return;

          // A null child object leaves just the named element, which the importer reads back as
          // null.
          var childObject = (MprObject)mprProperty.Value;
          WriteObjectXml(xml, childObject);
        }
      }
    }

    private void WritePrimitiveValue(XElement propElement, object value, string name)
    {
      var encodedValue = EncodeValue(value, name);
      // A null value, or one of a type not handled here, is written without Format, and the
      // importer reads it back as null.
      if (encodedValue == null)
        return;

      propElement.SetAttributeValue("Format", encodedValue.Item1);
      propElement.Value = encodedValue.Item2;
    }

    private Tuple<string, string> EncodeValue(Object value, string name)
    {
      // Byte arrays are checked before the pointer rule, so a 16-byte pointer value is written in
      // Guid format. The importer turns Guid and Pointer text into bytes the same way.
      if (value is byte[])
      {
        var bytes = (byte[])value;
        // Sixteen bytes are written as Guid text, and Guid.ToByteArray on import gives back the
        // same bytes. Any other length is written as Base64.
        if (bytes.Length == 16)
        {
          return new Tuple<string, string>("Guid", new Guid(bytes).ToString());
        }
        else
        {
          return new Tuple<string, string>("Base64", Convert.ToBase64String(bytes));
        }
      }
      else if (value != null && MprProperty.IsPointerProperty(name))
      {
        // Pointers are recognised by property name, not by value type, and are written as the
        // value's ToString text.
        return new Tuple<string, string>("Pointer", value.ToString());
      }
      else if (value is bool)
      {
        // Boolean text is the value's ToString output, which bool.Parse on import accepts.
        return new Tuple<string, string>("Boolean", value.ToString());
      }
      else if (value is double)
      {
        // Double and DateTime text is culture invariant, as the importer reads it, so a file reads
        // back on any machine. G17 keeps every digit that a double needs to read back the same.
        return new Tuple<string, string>("Double", ((double)value).ToString("G17", CultureInfo.InvariantCulture));
      }
      else if (value is int)
      {
        return new Tuple<string, string>("Integer", value.ToString());
      }
      else if (value is long)
      {
        return new Tuple<string, string>("Long", value.ToString());
      }
      else if (value is string)
      {
        return new Tuple<string, string>("String", value.ToString());
      }
      else if (value is DateTime)
      {
        // The round-trip form in UTC keeps the fractional seconds, and the text is the same in any
        // time zone.
        return new Tuple<string, string>("DateTime", ((DateTime)value).ToUniversalTime().ToString("o", CultureInfo.InvariantCulture));
      }
      else
      {
        // failsafe in case we add a new type
        return null;
      }
    }
  }
}
