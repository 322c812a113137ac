using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Zenranix.Modeler.Storage.Mpr;
using Zenranix.Modeler.Utility.Progress;
using Zenranix.MprTool.Views;
using Xunit;

namespace Zenranix.MprTool.Tests
{
  public class StorageTests : IProgressInfo
  {
    public void ReportMessage(string message) { }
    public void ReportProgress(int current, int total) { }

    [Fact]
    public void OpenedMprIsTreeifiedInTheDesignOrder()
    {
      var view = MprView.FromMprInfo(MprReader.Read(TestProject.WriteMpr()));

      Assert.Equal(TestProject.Project, view.Root.Unit.UnitID);
      Assert.Equal("Project", view.Root.Caption);
      Assert.Equal(new[] { "Page 'Lost'" }, view.Orphans.Select(u => u.Caption));
      // Other units first, then app-store modules by name, then ours by NewSortIndex.
      Assert.Equal(new[] { "ProjectSettings", "ModuleImpl 'Store'", "ModuleImpl 'Zeta'", "ModuleImpl 'Alpha'" }, view.Root.ChildUnits.Select(u => u.Caption));
      // The domain model, module security, then folders and the rest by name.
      var zeta = view.Root.ChildUnits[2];
      Assert.Equal(new[] { "DomainModel", "ModuleSecurity", "Folder 'A'", "Folder 'B'", "Page 'Zed'" }, zeta.ChildUnits.Select(u => u.Caption));
      Assert.Equal(new[] { "Page 'Home'" }, zeta.ChildUnits[2].ChildUnits.Select(u => u.Caption));
      Assert.Single(view.Root.Unit.ContentsConflicts);
    }

    [Fact]
    public void ExportOfAnImportedXmlFileImportsTheSame()
    {
      // A culture with a decimal comma: the file reads the same on any machine.
      CultureInfo.CurrentCulture = new CultureInfo("de-DE");
      var exported = Path.GetTempFileName();

      new ProjectXmlExporter(exported, new ProjectXmlImporter("Data/project.xml").ImportXml(this)).ExportXml(this);
      var reimported = new ProjectXmlImporter(exported).ImportXml(this);

      Assert.Equal(2, reimported.Units.Count);
      var expected = XElement.Load("Data/project.xml");
      // A pointer is read as the bytes of its Guid, and written back as one.
      expected.Descendants().Single(e => (string)e.Attribute("Format") == "Pointer").SetAttributeValue("Format", "Guid");
      Assert.Equal(expected.ToString(), XElement.Load(exported).ToString());
    }
  }
}
