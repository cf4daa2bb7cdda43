using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using CommonLibrary.Components.Explorer.Tree.NodeControls;

namespace CommonLibrary.Components.Explorer.Tree
{
    /// <summary>
    /// A row of the tree view: Tag is the model's node.
    /// </summary>
    public class TreeNodeAdv
    {
        public object Tag { get; private set; }

        public void Expand()
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// A tree view over an ITreeModel, drawing each row with its node controls.
    /// </summary>
    public class TreeExplorer : UserControl
    {
        public ITreeModel Model { get; set; }
        public Collection<NodeControl> NodeControls { get; private set; }
        public TreeNodeAdv SelectedNode { get; set; }
        public event EventHandler SelectionChanged;
        public object DefaultToolTipProvider { get; set; }
        public Color DragDropMarkColor { get; set; }
        public bool FullRowSelect { get; set; }
        public GridLineStyle GridLineStyle { get; set; }
        public Color LineColor { get; set; }
        public int RowHeight { get; set; }
        public bool ShowNodeToolTips { get; set; }

        public IEnumerable<TreeNodeAdv> AllNodes
        {
            get { throw new NotImplementedException(); }
        }

        public void BeginUpdate()
        {
            throw new NotImplementedException();
        }

        public void EndUpdate()
        {
            throw new NotImplementedException();
        }

        public TreeNodeAdv FindNode(TreePath path)
        {
            throw new NotImplementedException();
        }

        public TreeNodeAdv FindNodeByTag(object tag)
        {
            throw new NotImplementedException();
        }
    }
}
