/*
 * Shows the loaded MPR's units as a read-only tree and reports the selected unit through the
 * SelectionChanged event. Init must be given an MprView before SetLocation can find anything. Init
 * installs a TreeModel that serves the root and the orphans at the top level and each unit's
 * ChildUnits below them, then expands and selects the first node. SetLocation searches the tree's
 * nodes for the unit with a matching ID. WindowsFormsDispatcher lets the tree control marshal work
 * onto the UI thread through a hidden control.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Zenranix.Common;
using Zenranix.MprTool.Views;

namespace Zenranix.MprTool
{
    public class UnitExplorer : UserControl
    {
        private MprView mprView;
        private IContainer components;
        private TreeViewAdv trvUnits;
        private NodeTextBox nodeCaption;

        public event Action<MprUnitView> SelectionChanged;

        public UnitExplorer()
        {
            InitializeComponent();
        }

        public void Clear()
        {
            trvUnits.Model = null;
        }

        public void Init(MprView mprView)
        {
            this.mprView = mprView;
            FillTree(mprView);
            // Starts the explorer on the first top-level node, which is the root unit.
            trvUnits.SelectedNode = trvUnits.AllNodes.First();
        }

        public void SetLocation(Location location)
        {
            foreach (TreeNodeAdv n in trvUnits.AllNodes)
            {
                // The pattern match skips any node whose Tag is not a unit view.
                if (!(n.Tag is MprUnitView mprUnitView))
                    continue;

                if (mprUnitView.Unit.UnitID != location.UnitID)
                    continue;

                // Stops at the first match; if no node matches, the current selection is left as
                // it is.
                trvUnits.SelectedNode = n;
                return;
            }
        }

        private void FillTree(MprView mprView)
        {
            trvUnits.Model = new TreeModel(mprView);
            trvUnits.AllNodes.First().Expand();
        }

        private class TreeModel : TreeModelBase
        {
            private readonly MprView mprView;

            public TreeModel(MprView mprView)
            {
                this.mprView = mprView;
            }

            public override IEnumerable GetChildren(TreePath treePath)
            {
                // The empty path is the invisible top level: the root unit followed by every
                // orphan, so units outside the root's containment chain still appear.
                if (treePath.IsEmpty())
                {
                    var all = new List<MprUnitView>() { mprView.Root };
                    all.AddRange(mprView.Orphans);
                    return all;
                }
                // Below the top level every node object is one of the MprUnitView items returned
                // above, so this cast holds.
                var mprUnitView = (MprUnitView) treePath.LastNode;
                return mprUnitView.ChildUnits;
            }

            public override bool IsLeaf(TreePath treePath)
            {
                var mprUnitView = (MprUnitView)treePath.LastNode;
                // A unit is a leaf only when it has no child units, so the tree draws no expander
                // for it.
                return mprUnitView.ChildUnits.Count == 0;
            }
        }

        private void trvUnits_SelectionChanged(object sender, EventArgs e)
        {
            var selectedNode = trvUnits.SelectedNode;

            // A cleared selection gives a null SelectedNode, which is not reported to listeners.
            if (SelectionChanged != null && selectedNode != null && selectedNode.Tag is MprUnitView)
            {
                SelectionChanged((MprUnitView) selectedNode.Tag);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            trvUnits = new Aga.Controls.Tree.TreeViewAdv(new WindowsFormsDispatcher());
            nodeCaption = new Aga.Controls.Tree.NodeControls.NodeTextBox();
            SuspendLayout();
            trvUnits.BackColor = SystemColors.Window;
            trvUnits.BorderStyle = BorderStyle.None;
            trvUnits.DefaultToolTipProvider = null;
            trvUnits.Dock = DockStyle.Fill;
            trvUnits.DragDropMarkColor = Color.Black;
            trvUnits.LineColor = SystemColors.ControlDark;
            trvUnits.Location = new Point(0, 0);
            trvUnits.Model = null;
            trvUnits.Name = "trvUnits";
            trvUnits.NodeControls.Add(nodeCaption);
            trvUnits.SelectedNode = null;
            trvUnits.Size = new Size(537, 466);
            trvUnits.TabIndex = 2;
            trvUnits.Text = "trvUnits";
            trvUnits.SelectionChanged += trvUnits_SelectionChanged;
            nodeCaption.DataPropertyName = "Caption";
            nodeCaption.EditEnabled = false;
            nodeCaption.IncrementalSearchEnabled = true;
            nodeCaption.LeftMargin = 3;
            nodeCaption.ParentColumn = null;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(trvUnits);
            Name = "UnitExplorer";
            Size = new Size(537, 466);
            ResumeLayout(false);
        }
    }

    internal class WindowsFormsDispatcher : IDispatcher
    {
        private readonly Control control;

        public WindowsFormsDispatcher()
        {
            // CreateControl creates the handle on the constructing thread, so InvokeRequired and
            // BeginInvoke refer to that thread.
            control = new Control();
            control.CreateControl();
        }

        public bool InvokeRequired() { return control.InvokeRequired; }
        public void BeginInvoke(Action action) { control.BeginInvoke(action);}
    }
}
