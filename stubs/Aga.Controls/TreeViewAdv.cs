// Stand-in for the Aga.Controls.Tree tree control in the form that takes an IDispatcher, which no
// registry serves: a Windows Forms TreeView filled from a TreeModelBase, with only the members
// MprTool uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;
using Zenranix.Common;

namespace Aga.Controls.Tree
{
  public class TreeViewAdv : UserControl
  {
    private readonly IDispatcher dispatcher;
    private readonly TreeView treeView;
    private TreeModelBase model;

    public event EventHandler SelectionChanged;

    public TreeViewAdv(IDispatcher dispatcher)
    {
      this.dispatcher = dispatcher;
      NodeControls = new List<NodeTextBox>();
      treeView = new TreeView() { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None, HideSelection = false };
      treeView.AfterSelect += (sender, e) => SelectionChanged?.Invoke(this, EventArgs.Empty);
      Controls.Add(treeView);
    }

    public List<NodeTextBox> NodeControls { get; private set; }
    public object DefaultToolTipProvider { get; set; }
    public Color DragDropMarkColor { get; set; }

    public Color LineColor
    {
      get { return treeView.LineColor; }
      set { treeView.LineColor = value; }
    }

    /// <summary>
    /// Setting the model builds every node at once, each caption read from the first node
    /// control's DataPropertyName.
    /// </summary>
    public TreeModelBase Model
    {
      get { return model; }
      set
      {
        model = value;
        if (dispatcher.InvokeRequired())
          dispatcher.BeginInvoke(Fill);
        else
          Fill();
      }
    }

    public TreeNodeAdv SelectedNode
    {
      get { return treeView.SelectedNode as TreeNodeAdv; }
      set { treeView.SelectedNode = value; }
    }

    /// <summary>
    /// Every node, depth first, expanded or not.
    /// </summary>
    public IEnumerable<TreeNodeAdv> AllNodes => Descendants(treeView.Nodes);

    private static IEnumerable<TreeNodeAdv> Descendants(TreeNodeCollection nodes)
    {
      return nodes.Cast<TreeNodeAdv>().SelectMany(n => new[] { n }.Concat(Descendants(n.Nodes)));
    }

    private void Fill()
    {
      treeView.BeginUpdate();
      treeView.Nodes.Clear();
      if (model != null)
        AddChildren(treeView.Nodes, new object[0]);
      treeView.EndUpdate();
    }

    private void AddChildren(TreeNodeCollection nodes, object[] path)
    {
      foreach (var item in model.GetChildren(new TreePath(path)))
      {
        var node = new TreeNodeAdv(item, Caption(item));
        nodes.Add(node);
        var itemPath = path.Concat(new[] { item }).ToArray();
        if (!model.IsLeaf(new TreePath(itemPath)))
          AddChildren(node.Nodes, itemPath);
      }
    }

    private string Caption(object item)
    {
      var propertyName = NodeControls.FirstOrDefault()?.DataPropertyName;
      return propertyName == null ? item.ToString() : Convert.ToString(item.GetType().GetProperty(propertyName).GetValue(item));
    }
  }

  public class TreeNodeAdv : TreeNode
  {
    internal TreeNodeAdv(object tag, string text) : base(text)
    {
      Tag = tag;
    }
  }

  public abstract class TreeModelBase
  {
    public abstract IEnumerable GetChildren(TreePath treePath);
    public abstract bool IsLeaf(TreePath treePath);
  }

  /// <summary>
  /// The items from the top level down to a node; empty for the top level itself.
  /// </summary>
  public class TreePath
  {
    private readonly object[] path;

    internal TreePath(object[] path)
    {
      this.path = path;
    }

    public object LastNode => path.LastOrDefault();

    public bool IsEmpty()
    {
      return path.Length == 0;
    }
  }
}

namespace Aga.Controls.Tree.NodeControls
{
  /// <summary>
  /// Shows the DataPropertyName property of each node's item; the rest are layout settings.
  /// </summary>
  public class NodeTextBox
  {
    public string DataPropertyName { get; set; }
    public bool EditEnabled { get; set; }
    public bool IncrementalSearchEnabled { get; set; }
    public int LeftMargin { get; set; }
    public StringTrimming Trimming { get; set; }
    public object ParentColumn { get; set; }
  }
}
