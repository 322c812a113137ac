/*
 * Drives the main window through its own controls. The constructor hands the form to Dialogs.Init,
 * shows it and opens a freshly written .mpr, so every fact starts with the project unit selected.
 * xUnit builds a new instance for each fact, so each fact gets its own form, which Dispose frees.
 * Helpers walk the control tree to find controls, pick tree nodes by their tag, and read the
 * property grid, the status strip and the object explorer's location.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Zenranix.Modeler.UIFramework;
using Zenranix.MprTool.Views;
using Xunit;

namespace Zenranix.MprTool.Tests
{
  /// <summary>
  /// Each test runs MainForm as Program does, on the display that the tests run under.
  /// </summary>
  public class MainFormTests : IDisposable
  {
    private readonly MainForm form = new MainForm();

    public MainFormTests()
    {
      Dialogs.Init(form);
      form.Show();
      // WriteMpr names each file by a new Guid, so no fact reuses another fact's project.
      form.OpenMpr(TestProject.WriteMpr());
    }

    public void Dispose()
    {
      form.Dispose();
    }

    /// <summary>
    /// Searches depth-first: returns the control itself when it is a T, otherwise the first match
    /// among its children in order, or null when there is none.
    /// </summary>
    private static T Find<T>(Control control) where T : Control
    {
      return control as T ?? control.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(c => c != null);
    }

    private TreeViewAdv Tree<T>() where T : Control
    {
      return Find<TreeViewAdv>(Find<T>(form));
    }

    /// <summary>
    /// First throws when no node's tag matches, so a missing unit or object fails the fact at this
    /// call.
    /// </summary>
    private static void Select(TreeViewAdv tree, Func<object, bool> isTag)
    {
      tree.SelectedNode = tree.AllNodes.First(n => isTag(n.Tag));
    }

    private Location Location => Find<ObjectExplorer>(form).GetLocation();

    /// <summary>
    /// Yields the property names of the grid's selected object, or an empty array when nothing is
    /// selected, which the first fact's last check relies on.
    /// </summary>
    private string[] GridEntries()
    {
      var selected = Find<PropertyGrid>(form).SelectedObject;
      return selected == null ? new string[0] : TypeDescriptor.GetProperties(selected).Cast<PropertyDescriptor>().Select(p => p.Name).ToArray();
    }

    [Fact]
    public void LoadedProjectIsBrowsedUnitByUnitAndObjectByObject()
    {
      var units = Tree<UnitExplorer>();
      // Only two units are roots: the project, whose container is itself, and the page whose
      // container Id(99) belongs to no unit.
      Assert.Equal(new[] { "Project", "Page 'Lost'" }, units.AllNodes.Where(n => n.Parent == null).Select(n => n.Text));
      Assert.True(units.SelectedNode.IsExpanded);
      Assert.Equal(TestProject.Project, ((MprUnitView)units.SelectedNode.Tag).Unit.UnitID);
      Assert.Equal(new[] { "$ID", "$Type", "$UnitID", "$TreeConflict", "$ContentsConflicts", "$ContentsHash", "$ContainmentName" }, GridEntries());

      Select(units, t => ((MprUnitView)t).Unit.UnitID == TestProject.DomainModel);
      var objects = Tree<ObjectExplorer>();
      Assert.Equal(new[] { "DomainModel", "Entities", "Entity 'Customer'", "Attributes", "Attribute 'Name'" }, objects.AllNodes.Select(n => n.Text));
      Assert.Equal("DomainModel", objects.SelectedNode.Text);
      Assert.Contains("Documentation", GridEntries());

      // The Attributes list shows as a tree node, not as a grid entry.
      Select(objects, t => t is MprObjectView v && v.Object.ID == TestProject.Customer);
      Assert.Equal(new[] { "$ID", "$Type", "Name" }, GridEntries());

      Select(objects, t => t is MprObjectPropertyView);
      Assert.Empty(GridEntries());
    }

    [Fact]
    public void ExportedXmlImportsOverTheProjectKeepingThePlace()
    {
      Select(Tree<UnitExplorer>(), t => ((MprUnitView)t).Unit.UnitID == TestProject.DomainModel);
      Select(Tree<ObjectExplorer>(), t => t is MprObjectView v && v.Object.ID == TestProject.Customer);
      var path = Path.GetTempFileName();

      form.ExportXml(path);
      Assert.Equal("Exporting to XML...", Find<StatusStrip>(form).Items[0].Text);
      // The maximum of 12 matches the 12 units of TestProject.
      Assert.Equal(12, ((ToolStripProgressBar)Find<StatusStrip>(form).Items[1]).Maximum);

      form.ImportXml(path);
      Assert.Equal("Importing...", Find<StatusStrip>(form).Items[0].Text);
      Assert.Equal(12, form.MprView.MprInfo.Units.Count);
      Assert.Equal(TestProject.DomainModel, Location.UnitID);
      Assert.Equal(TestProject.Customer, Location.ObjectID);

      // A place that the new project lacks leaves its root selected.
      form.ImportXml("Data/project.xml");
      Assert.Equal(TestProject.Id(1), Location.UnitID);
      Assert.Equal(TestProject.Id(1), Location.ObjectID);
    }

    [Fact]
    public void FindUnitByIDSelectsTheUnitOrSaysWhyNot()
    {
      var dialogs = new System.Collections.Generic.List<string>();
      var entry = "";
      // Each tick answers the newest open form other than the main one. It records that form's
      // title, types the current entry into the text box of a UIFrameworkForm, and clicks the
      // accept button. When no such form is open, the tick does nothing.
      var timer = new Timer() { Interval = 100 };
      timer.Tick += (sender, e) =>
      {
        var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f != form);
        if (dialog == null)
          return;
        dialogs.Add(dialog.Text);
        if (dialog is UIFrameworkForm)
          Find<TextBox>(dialog).Text = entry;
        ((IButtonControl)dialog.AcceptButton).PerformClick();
      };
      timer.Start();

      // The entries are a non-Guid, an empty string, a Guid that no unit has, and an existing
      // page. Each of the first three adds an Error or Information box after the search dialog,
      // which gives the seven titles checked below.
      foreach (var id in new[] { "xyz", "", TestProject.Id(77).ToString(), TestProject.PageHome.ToString() })
      {
        entry = id;
        ((ToolStripMenuItem)Find<MenuStrip>(form).Items[1]).DropDownItems[0].PerformClick();
      }
      timer.Dispose();

      Assert.Equal(new[] { "Find Unit By ID", "Error", "Find Unit By ID", "Error", "Find Unit By ID", "Information", "Find Unit By ID" }, dialogs);
      Assert.Equal(TestProject.PageHome, ((MprUnitView)Tree<UnitExplorer>().SelectedNode.Tag).Unit.UnitID);
      Assert.Equal(TestProject.PageHome, Location.UnitID);
      Assert.Equal(TestProject.PageHome, Location.ObjectID);
    }
  }
}
