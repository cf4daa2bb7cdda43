/*
 * Defines how the explorer reads a model: through paths of model objects from the top level down.
 * It also supplies an in-memory model built of Node objects. NodeCollection keeps a Node's parent
 * link in step with its place in the parent's Nodes, whichever side is changed. TreeModel answers
 * GetChildren and IsLeaf from the path's last object, and the empty path means its own root list.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace CommonLibrary.Components.Explorer.Tree
{
    public interface ITreeModel
    {
        IEnumerable GetChildren(TreePath treePath);
        bool IsLeaf(TreePath treePath);

        event EventHandler<TreeModelEventArgs> NodesChanged;
        event EventHandler<TreeModelEventArgs> NodesInserted;
        event EventHandler<TreeModelEventArgs> NodesRemoved;
        event EventHandler<TreePathEventArgs> StructureChanged;
    }

    /// <summary>
    /// Horizontal and Vertical are single bits and HorizontalAndVertical is both, so a style is
    /// tested with a bitwise and.
    /// </summary>
    public enum GridLineStyle
    {
        None,
        Horizontal,
        Vertical,
        HorizontalAndVertical
    }

    public enum ImageScaleMode
    {
        Clip,
        Fit,
        ScaleDown,
        ScaleUp,
        AlwaysScale
    }

    /// <summary>
    /// The nodes from the root to a node of the model; an empty path stands for the root.
    /// </summary>
    public class TreePath
    {
        public object[] FullPath { get; private set; }

        public object LastNode
        {
            // Null for the empty path.
            get { return FullPath.Length > 0 ? FullPath[FullPath.Length - 1] : null; }
        }

        public TreePath()
        {
            FullPath = new object[0];
        }

        public TreePath(object[] path)
        {
            // The given array itself is kept, not a copy.
            FullPath = path;
        }
    }

    public class TreePathEventArgs : EventArgs
    {
        public TreePath Path { get; private set; }

        public TreePathEventArgs(TreePath path)
        {
            Path = path;
        }
    }

    public class TreeModelEventArgs : TreePathEventArgs
    {
        /// <summary>
        /// The affected child objects, under the parent given by Path.
        /// </summary>
        public object[] Children { get; private set; }

        public TreeModelEventArgs(TreePath parent, object[] children) : base(parent)
        {
            Children = children;
        }
    }

    /// <summary>
    /// A node of the in-memory model. Setting Parent adds the node to the parent's Nodes, and
    /// adding it to Nodes sets its Parent.
    /// </summary>
    public class Node
    {
        /// <summary>
        /// Written only by NodeCollection, which sets it to the collection's owner.
        /// </summary>
        private Node parent;

        public Node()
        {
            Text = "";
            Nodes = new NodeCollection(this);
        }

        public Node(string text) : this()
        {
            Text = text;
        }

        public string Text { get; set; }
        public Image Image { get; set; }
        public CheckState CheckState { get; set; }
        public object Tag { get; set; }
        public Collection<Node> Nodes { get; private set; }

        public Node Parent
        {
            get { return parent; }
            set
            {
                if (value == parent) return;
                // Removing from the old parent clears the link, and adding to the new one sets it
                // through InsertItem, so the setter never writes the field itself.
                if (parent != null) parent.Nodes.Remove(this);
                if (value != null) value.Nodes.Add(this);
            }
        }

        internal class NodeCollection : Collection<Node>
        {
            private readonly Node owner;

            public NodeCollection(Node owner)
            {
                this.owner = owner;
            }

            protected override void InsertItem(int index, Node item)
            {
                // A node added here is first taken out of another Node's collection, so it leaves
                // its previous Node parent.
                if (item.parent != null && item.parent != owner) item.parent.Nodes.Remove(item);
                item.parent = owner;
                base.InsertItem(index, item);
            }

            protected override void RemoveItem(int index)
            {
                // Collection.Remove and RemoveAt both come through here, so any removal detaches
                // the node.
                this[index].parent = null;
                base.RemoveItem(index);
            }

            protected override void ClearItems()
            {
                foreach (Node node in this) node.parent = null;
                base.ClearItems();
            }
        }
    }

    /// <summary>
    /// The in-memory model: Nodes are its roots.
    /// </summary>
    public class TreeModel : ITreeModel
    {
        public Collection<Node> Nodes { get; private set; }

        public TreeModel()
        {
            // The root list has a null owner, so top-level nodes report a null Parent.
            Nodes = new Node.NodeCollection(null);
        }

        public IEnumerable GetChildren(TreePath treePath)
        {
            // Any non-empty path must end in a Node, since its last object is cast.
            return treePath.FullPath.Length == 0 ? Nodes : ((Node)treePath.LastNode).Nodes;
        }

        public bool IsLeaf(TreePath treePath)
        {
            // A node with no children counts as a leaf, so the explorer gives it no glyph and
            // never asks for its children.
            return ((Node)treePath.LastNode).Nodes.Count == 0;
        }

        public event EventHandler<TreeModelEventArgs> NodesChanged;
        public event EventHandler<TreeModelEventArgs> NodesInserted;
        public event EventHandler<TreeModelEventArgs> NodesRemoved;
        public event EventHandler<TreePathEventArgs> StructureChanged;
    }
}
