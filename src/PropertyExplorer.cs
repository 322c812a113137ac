/*
 * Shows the primitive properties of one object view in a PropertyGrid. Init wraps them in an
 * MprPropertiesDescriptor, and Clear or a null view empties the grid.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zenranix.MprTool.Views;
using Zenranix.Modeler.UIFramework;

namespace Zenranix.MprTool
{
  public class PropertyExplorer : UserControl
  {
    private MprObjectView objectView;

    public PropertyExplorer()
    {
      InitializeComponent();
    }

    public void Clear()
    {
      objectView = null;
      propertyGrid.SelectedObject = null;
    }

    public void Init(MprObjectView objectView)
    {
      // The same view is not wrapped again, so the grid keeps its state.
      if (this.objectView == objectView)
        return;

      this.objectView = objectView;

      // A new descriptor is built on every change of view, and the grid reads properties from it.
      this.propertyGrid.SelectedObject = objectView == null ? null : new MprPropertiesDescriptor(objectView.PrimitiveProperties);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.propertyGrid = new System.Windows.Forms.PropertyGrid();
      this.SuspendLayout();
      // 
      // propertyGrid
      // 
      this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this.propertyGrid.Location = new System.Drawing.Point(0, 0);
      this.propertyGrid.Name = "propertyGrid";
      this.propertyGrid.Size = new System.Drawing.Size(375, 501);
      this.propertyGrid.TabIndex = 0;
      // 
      // PropertyExplorer
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.propertyGrid);
      this.Name = "PropertyExplorer";
      this.Size = new System.Drawing.Size(375, 501);
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.PropertyGrid propertyGrid;
    private System.ComponentModel.IContainer components;
  }
}
