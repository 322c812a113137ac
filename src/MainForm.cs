/*
 * The main window loads a project from an .mpr file or from imported XML into an MprView, shows it
 * in three panes, and can export the current view back to XML. Selection flows between the panes
 * through the SelectionChanged wiring in InitializeComponent: choosing a unit re-initialises the
 * object explorer, and choosing an object re-initialises the property explorer. The form is also
 * the IProgressInfo that the importer and exporter report to, and their reports are written to the
 * status bar. Export and Find stay disabled until a project is shown, because ExportXml reads
 * MprView, which is null before then.
 */
using System;
using System.Windows.Forms;
using Zenranix.Modeler.Storage.Mpr;
using Zenranix.Modeler.Utility.Progress;
using Zenranix.MprTool.Find;
using Zenranix.MprTool.Views;

namespace Zenranix.MprTool
{
  public class MainForm : Form, IProgressInfo
  {
    private readonly FindCommands findCommands;

    public MainForm()
    {
      InitializeComponent();
      Icon = Properties.Resources.Zenranix;
      findCommands = new FindCommands(this);
    }

    /// <summary>
    /// Set only by ShowMprView, so it is null until the first project has been loaded.
    /// </summary>
    public MprView MprView { get; private set; }

    public void SetLocation(Location location)
    {
      // The unit comes first: selecting it fills the object tree that the object is looked up in.
      unitExplorer.SetLocation(location);
      objectExplorer.SetLocation(location);
    }

    public void OpenMpr(string filePath)
    {
      ShowMprView(MprView.FromMprInfo(MprReader.Read(filePath)));
    }

    public void ImportXml(string filePath)
    {
      ShowMprView(MprView.FromMprInfo(new ProjectXmlImporter(filePath).ImportXml(this)));
    }

    public void ExportXml(string filePath)
    {
      new ProjectXmlExporter(filePath, MprView.MprInfo).ExportXml(this);
    }

    public void ReportMessage(string message)
    {
      lblStatus.Text = message;
      // The import and export report from inside a click handler on the UI thread, so this
      // repaints the strip at once; without it nothing would be drawn until they finish.
      statusStrip.Refresh();
    }

    public void ReportProgress(int current, int total)
    {
      // Maximum is set before Value because Value must lie within Minimum..Maximum or the bar
      // throws. For example, after a report of 10 of 10, a report of 15 of 20 would fail if Value
      // were set first.
      prgStatus.Maximum = total;
      prgStatus.Value = current;
      statusStrip.Refresh();
    }

    /// <summary>
    /// A project loaded over another keeps the unit and object that were selected, where they
    /// exist in the new one.
    /// </summary>
    private void ShowMprView(MprView mprView)
    {
      // This is read before the explorers are cleared, so it still holds the selection from the
      // previous project.
      var location = objectExplorer.GetLocation();

      unitExplorer.Clear();
      objectExplorer.Clear();
      propertyExplorer.Clear();

      MprView = mprView;
      unitExplorer.Init(mprView);
      // This runs after Init, so the location is looked up among the new project's units.
      SetLocation(location);

      mnuExportXml.Enabled = true;
      mnuFind.Enabled = true;
    }

    private string ChooseFile(FileDialog dialog, string filter)
    {
      // The using block disposes the dialog whether or not the user confirms it. A cancelled
      // dialog gives null, which every caller checks for.
      using (dialog)
      {
        dialog.Filter = filter;
        return dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : null;
      }
    }

    private void mnuOpen_Click(object sender, EventArgs e)
    {
      var filePath = ChooseFile(new OpenFileDialog(), "Project files (*.mpr)|*.mpr");
      if (filePath != null)
        OpenMpr(filePath);
    }

    private void mnuImportXml_Click(object sender, EventArgs e)
    {
      var filePath = ChooseFile(new OpenFileDialog(), "XML files (*.xml)|*.xml");
      if (filePath != null)
        ImportXml(filePath);
    }

    private void mnuExportXml_Click(object sender, EventArgs e)
    {
      var filePath = ChooseFile(new SaveFileDialog(), "XML files (*.xml)|*.xml");
      if (filePath != null)
        ExportXml(filePath);
    }

    private void mnuFindUnitByID_Click(object sender, EventArgs e)
    {
      findCommands.FindUnitByID();
    }

    private void InitializeComponent()
    {
      this.menuStrip = new System.Windows.Forms.MenuStrip();
      this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuOpen = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuImportXml = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuExportXml = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuFind = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuFindUnitByID = new System.Windows.Forms.ToolStripMenuItem();
      this.statusStrip = new System.Windows.Forms.StatusStrip();
      this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
      this.prgStatus = new System.Windows.Forms.ToolStripProgressBar();
      this.splitUnits = new System.Windows.Forms.SplitContainer();
      this.splitObjects = new System.Windows.Forms.SplitContainer();
      this.unitExplorer = new Zenranix.MprTool.UnitExplorer();
      this.objectExplorer = new Zenranix.MprTool.ObjectExplorer();
      this.propertyExplorer = new Zenranix.MprTool.PropertyExplorer();
      this.SuspendLayout();
      // 
      // menuStrip
      // 
      this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuFile, this.mnuFind });
      this.mnuFile.Text = "&File";
      this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuOpen, this.mnuImportXml, this.mnuExportXml });
      this.mnuOpen.Text = "&Open...";
      this.mnuOpen.Click += new System.EventHandler(this.mnuOpen_Click);
      this.mnuImportXml.Text = "&Import XML...";
      this.mnuImportXml.Click += new System.EventHandler(this.mnuImportXml_Click);
      this.mnuExportXml.Enabled = false;
      this.mnuExportXml.Text = "&Export XML...";
      this.mnuExportXml.Click += new System.EventHandler(this.mnuExportXml_Click);
      this.mnuFind.Enabled = false;
      this.mnuFind.Text = "F&ind";
      this.mnuFind.DropDownItems.Add(this.mnuFindUnitByID);
      this.mnuFindUnitByID.Text = "Find &Unit By ID...";
      this.mnuFindUnitByID.Click += new System.EventHandler(this.mnuFindUnitByID_Click);
      // 
      // statusStrip
      // 
      this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.lblStatus, this.prgStatus });
      this.lblStatus.Spring = true;
      this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // splitUnits: the unit tree, then the object tree and the property grid
      // 
      this.splitUnits.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitUnits.Size = new System.Drawing.Size(1000, 594);
      this.splitUnits.SplitterDistance = 300;
      this.splitUnits.Panel1.Controls.Add(this.unitExplorer);
      this.splitUnits.Panel2.Controls.Add(this.splitObjects);
      this.splitObjects.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitObjects.Size = new System.Drawing.Size(696, 594);
      this.splitObjects.SplitterDistance = 380;
      this.splitObjects.Panel1.Controls.Add(this.objectExplorer);
      this.splitObjects.Panel2.Controls.Add(this.propertyExplorer);
      this.unitExplorer.Dock = System.Windows.Forms.DockStyle.Fill;
      this.unitExplorer.SelectionChanged += this.objectExplorer.Init;
      this.objectExplorer.Dock = System.Windows.Forms.DockStyle.Fill;
      this.objectExplorer.SelectionChanged += this.propertyExplorer.Init;
      this.propertyExplorer.Dock = System.Windows.Forms.DockStyle.Fill;
      // 
      // MainForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(1000, 640);
      this.Controls.Add(this.splitUnits);
      this.Controls.Add(this.statusStrip);
      this.Controls.Add(this.menuStrip);
      this.MainMenuStrip = this.menuStrip;
      this.Name = "MainForm";
      this.Text = "MprTool";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.MenuStrip menuStrip;
    private System.Windows.Forms.ToolStripMenuItem mnuFile;
    private System.Windows.Forms.ToolStripMenuItem mnuOpen;
    private System.Windows.Forms.ToolStripMenuItem mnuImportXml;
    private System.Windows.Forms.ToolStripMenuItem mnuExportXml;
    private System.Windows.Forms.ToolStripMenuItem mnuFind;
    private System.Windows.Forms.ToolStripMenuItem mnuFindUnitByID;
    private System.Windows.Forms.StatusStrip statusStrip;
    private System.Windows.Forms.ToolStripStatusLabel lblStatus;
    private System.Windows.Forms.ToolStripProgressBar prgStatus;
    private System.Windows.Forms.SplitContainer splitUnits;
    private System.Windows.Forms.SplitContainer splitObjects;
    private Zenranix.MprTool.UnitExplorer unitExplorer;
    private Zenranix.MprTool.ObjectExplorer objectExplorer;
    private Zenranix.MprTool.PropertyExplorer propertyExplorer;
  }
}
