/*
 * Shows one unit's contents as a read-only tree and tells listeners which object node is selected.
 * Init puts a private TreeModel on the tree view. The model builds the tree on demand: the unit's
 * ContentsView is the root, each object view lists its ObjectProperties, and each property view
 * lists its Values. GetLocation and SetLocation turn the current selection into a Location value
 * and back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Zenranix.MprTool.Views;

namespace Zenranix.MprTool
{
  public class ObjectExplorer : UserControl
  {
    /// <summary>
    /// The unit now shown. Init compares against it to skip a rebuild, and GetLocation reads its
    /// UnitID.
    /// </summary>
    private MprUnitView unitView;

    /// <summary>
    /// Raised with the selected node's tag as an MprObjectView, which is null when a property node
    /// is selected.
    /// </summary>
    public event Action<MprObjectView> SelectionChanged;

    public ObjectExplorer()
    {
      InitializeComponent();
    }

    public void Clear()
    {
      // Resetting the unit lets a later Init with any non-null unit rebuild the tree.
      unitView = null;
      trvObjects.Model = null;
    }

    public void Init(MprUnitView unitView)
    {
      // Passing the unit already shown keeps the tree, its expansion and its selection as they
      // are.
      if (this.unitView == unitView)
        return;

      this.unitView = unitView;
      FillTree();

      // The model always yields the ContentsView root, so First finds a node and selecting it
      // raises SelectionChanged.
      trvObjects.SelectedNode = trvObjects.AllNodes.First();
    }

    public Location GetLocation()
    {
      var location = new Location();

      // With no unit loaded, UnitID is Guid.Empty and the object fields keep Location's defaults.
      location.UnitID = unitView == null ? Guid.Empty : unitView.Unit.UnitID;

      var selectedNode = trvObjects.SelectedNode;
      if (selectedNode != null)
      {
        if (selectedNode.Tag is MprObjectView)
        {
          location.ObjectID = ((MprObjectView)selectedNode.Tag).Object.ID;
        }
        else if (selectedNode.Tag is MprObjectPropertyView)
        {
          location.ObjectID = ((MprObjectPropertyView)selectedNode.Tag).Container.Object.ID;
          location.PropertyName = ((MprObjectPropertyView)selectedNode.Tag).Property.Name;
        }
      }

      return location;
    }

    public void SetLocation(Location location)
    {
      foreach (var node in trvObjects.AllNodes)
      {
        // An object node matches only when the location names no property. UnitID is not compared.
        // If no node matches, the selection stays unchanged.
        if (location.PropertyName == "" && node.Tag is MprObjectView && ((MprObjectView)node.Tag).Object.ID == location.ObjectID)
        {
          trvObjects.SelectedNode = node;
          return;
        }
        else if (node.Tag is MprObjectPropertyView && ((MprObjectPropertyView)node.Tag).Container.Object.ID == location.ObjectID && ((MprObjectPropertyView)node.Tag).Property.Name == location.PropertyName)
        {
          trvObjects.SelectedNode = node;
          return;
        }
      }
    }

    private void FillTree()
    {
      trvObjects.Model = new TreeModel(unitView);
      // Expanding the root shows the contents object's properties at once.
      trvObjects.AllNodes.First().Expand();
    }

    private void trvObjects_SelectionChanged(object sender, EventArgs e)
    {
      var selectedNode = trvObjects.SelectedNode;
      // A cleared selection raises nothing, so listeners never receive a null node.
      if (SelectionChanged != null && selectedNode != null)
        SelectionChanged(selectedNode.Tag as MprObjectView);
    }

    /// <summary>
    /// Answers the tree view's requests for children and leaf status by the type of the last node
    /// in the path. Any node that is not an object view is cast to a property view.
    /// </summary>
    private class TreeModel : TreeModelBase
    {
      private readonly MprUnitView unitView;

      public TreeModel(MprUnitView unitView)
      {
        this.unitView = unitView;
      }

      public override IEnumerable GetChildren(TreePath treePath)
      {
        // The empty path is the tree's root level, and it holds the unit's contents object alone.
        if (treePath.IsEmpty())
        {
          var resultList = new List<MprObjectView>();
          resultList.Add(unitView.ContentsView);

          return resultList;
        }
        else if (treePath.LastNode is MprObjectView)
        {
          return ((MprObjectView)treePath.LastNode).ObjectProperties;
        }
        else
        {
          return ((MprObjectPropertyView)treePath.LastNode).Values;
        }
      }

      /// <summary>
      /// A node counts as a leaf when it has no properties or no values, so no expand sign is drawn
      /// for it.
      /// </summary>
      public override bool IsLeaf(TreePath treePath)
      {
        if (treePath.LastNode is MprObjectView)
        {
          return ((MprObjectView)treePath.LastNode).ObjectProperties.Count == 0;
        }
        else
        {
          return ((MprObjectPropertyView)treePath.LastNode).Values.Count == 0;
        }
      }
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
      this.trvObjects = new Aga.Controls.Tree.TreeViewAdv(new WindowsFormsDispatcher());
      this.nodeCaption = new Aga.Controls.Tree.NodeControls.NodeTextBox();
      this.SuspendLayout();
      // 
      // trvObjects
      // 
      this.trvObjects.BackColor = System.Drawing.SystemColors.Window;
      this.trvObjects.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.trvObjects.DefaultToolTipProvider = null;
      this.trvObjects.Dock = System.Windows.Forms.DockStyle.Fill;
      this.trvObjects.DragDropMarkColor = System.Drawing.Color.Black;
      this.trvObjects.LineColor = System.Drawing.SystemColors.ControlDark;
      this.trvObjects.Location = new System.Drawing.Point(0, 0);
      this.trvObjects.Model = null;
      this.trvObjects.Name = "trvObjects";
      this.trvObjects.NodeControls.Add(this.nodeCaption);
      this.trvObjects.SelectedNode = null;
      this.trvObjects.Size = new System.Drawing.Size(572, 467);
      this.trvObjects.TabIndex = 3;
      this.trvObjects.Text = "trvUnits";
      this.trvObjects.SelectionChanged += new System.EventHandler(this.trvObjects_SelectionChanged);
      // 
      // nodeCaption
      // 
      this.nodeCaption.DataPropertyName = "Caption";
      this.nodeCaption.EditEnabled = false;
      this.nodeCaption.IncrementalSearchEnabled = true;
      this.nodeCaption.LeftMargin = 3;
      this.nodeCaption.Trimming = System.Drawing.StringTrimming.EllipsisCharacter;
      // 
      // ObjectExplorer
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.trvObjects);
      this.Name = "ObjectExplorer";
      this.Size = new System.Drawing.Size(572, 467);
      this.ResumeLayout(false);
    }

    private Aga.Controls.Tree.TreeViewAdv trvObjects;
    private Aga.Controls.Tree.NodeControls.NodeTextBox nodeCaption;
    private System.ComponentModel.IContainer components;
  }
}
