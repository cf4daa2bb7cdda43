using System;
using System.Windows.Forms;

namespace CommonLibrary.Components.Explorer.Tree.NodeControls
{
    /// <summary>
    /// Draws, after LeftMargin, the node's property named by DataPropertyName.
    /// </summary>
    public abstract class NodeControl
    {
        public string DataPropertyName { get; set; }
        public int LeftMargin { get; set; }
        public object ParentColumn { get; set; }
    }

    public class NodeCheckBox : NodeControl
    {
        public bool EditEnabled { get; set; }
        public bool ThreeState { get; set; }
        public event EventHandler<TreePathEventArgs> CheckStateChanged;
    }

    public class NodeIcon : NodeControl
    {
        public ImageScaleMode ScaleMode { get; set; }
    }

    public class NodeTextBox : NodeControl
    {
        public bool IncrementalSearchEnabled { get; set; }
    }
}
