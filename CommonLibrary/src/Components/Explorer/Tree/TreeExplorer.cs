/*
 * A tree view draws an ITreeModel lazily. Each TreeNodeAdv wraps one model object and asks the
 * model for its children only when they are first needed. An invisible root with a null Tag and
 * Level -1 stands for the model, so top-level objects sit at Level 0. The control caches a flat
 * list of visible rows, which is the preorder of the expanded nodes, and Changed discards it.
 * Painting and clicks turn a y coordinate into an index into that list.
 */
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
        internal readonly TreeExplorer Tree;
        internal readonly TreeNodeAdv Parent;
        internal readonly int Level;
        internal readonly bool IsLeaf;
        /// <summary>
        /// Null until Nodes first reads the model; Walk without reading and HasGlyph use this to
        /// tell loaded children from unloaded ones.
        /// </summary>
        internal List<TreeNodeAdv> children;
        internal bool IsExpanded;

        internal TreeNodeAdv(TreeExplorer tree, TreeNodeAdv parent, object tag)
        {
            Tree = tree;
            Parent = parent;
            Tag = tag;
            // A child of a top-level node has Level 1, so its glyph column starts 16 pixels in and
            // its controls start at 32.
            Level = parent == null ? -1 : parent.Level + 1;
            // Only the root starts expanded, and that is what makes the top-level rows visible.
            IsExpanded = parent == null;
            // The root is never a leaf, so the model is not asked about the empty path; Path works
            // here because Parent is already assigned.
            IsLeaf = parent != null && tree.Model.IsLeaf(Path);
        }

        public object Tag { get; private set; }

        internal TreePath Path
        {
            get
            {
                List<object> path = new List<object>();
                // The root's null Tag is left out: a top-level node A gives [A], and its child B
                // gives [A, B].
                for (TreeNodeAdv node = this; node.Parent != null; node = node.Parent) path.Insert(0, node.Tag);
                return new TreePath(path.ToArray());
            }
        }

        /// <summary>
        /// The children, read from the model the first time they are asked for.
        /// </summary>
        internal List<TreeNodeAdv> Nodes
        {
            get
            {
                if (children == null)
                {
                    children = new List<TreeNodeAdv>();
                    if (!IsLeaf)
                    {
                        foreach (object child in Tree.Model.GetChildren(Path)) children.Add(new TreeNodeAdv(Tree, this, child));
                    }
                }
                return children;
            }
        }

        public void Expand()
        {
            IsExpanded = true;
            // The new rows show only when every ancestor is expanded too, because AddRows stops at
            // a collapsed node.
            Tree.Changed();
        }
    }

    /// <summary>
    /// A tree view over an ITreeModel, drawing each row with its node controls.
    /// </summary>
    public class TreeExplorer : UserControl
    {
        private const int Indent = 16;
        private ITreeModel model;
        private TreeNodeAdv root, selected;
        private List<TreeNodeAdv> rows;
        /// <summary>
        /// Nesting depth of BeginUpdate calls; painting and invalidation wait while it is above
        /// zero.
        /// </summary>
        private int updating;

        public TreeExplorer()
        {
            NodeControls = new Collection<NodeControl>();
            RowHeight = 16;
            LineColor = SystemColors.ControlDark;
            BackColor = SystemColors.Window;
            AutoScroll = true;
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        /// <summary>
        /// Setting the model resets the view: the roots are read, nothing is expanded or selected.
        /// </summary>
        public ITreeModel Model
        {
            get { return model; }
            set
            {
                model = value;
                // A fresh root means every child list is read again from the new model.
                root = value == null ? null : new TreeNodeAdv(this, null, null);
                SelectedNode = null;
                AutoScrollPosition = Point.Empty;
                Changed();
            }
        }

        public Collection<NodeControl> NodeControls { get; private set; }

        public TreeNodeAdv SelectedNode
        {
            get { return selected; }
            set
            {
                if (selected == value) return;
                selected = value;
                Redraw();
                if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler SelectionChanged;
        public object DefaultToolTipProvider { get; set; }
        public Color DragDropMarkColor { get; set; }
        public bool FullRowSelect { get; set; }
        public GridLineStyle GridLineStyle { get; set; }
        public Color LineColor { get; set; }
        public int RowHeight { get; set; }
        public bool ShowNodeToolTips { get; set; }

        /// <summary>
        /// Every node of the model, reading the children not read yet.
        /// </summary>
        public IEnumerable<TreeNodeAdv> AllNodes
        {
            // Preorder walk that forces every child list to be read, so it loads the whole model.
            get { return Walk(root, true); }
        }

        private static IEnumerable<TreeNodeAdv> Walk(TreeNodeAdv node, bool read)
        {
            // When read is false, a node whose children were never loaded ends its branch, so only
            // nodes already created are visited.
            if (node == null || (!read && node.children == null)) yield break;
            foreach (TreeNodeAdv child in read ? node.Nodes : node.children)
            {
                yield return child;
                foreach (TreeNodeAdv below in Walk(child, read)) yield return below;
            }
        }

        private List<TreeNodeAdv> Rows
        {
            get
            {
                if (rows == null)
                {
                    rows = new List<TreeNodeAdv>();
                    AddRows(root);
                }
                return rows;
            }
        }

        private void AddRows(TreeNodeAdv node)
        {
            // The children of a collapsed node are neither listed nor read from the model.
            if (node == null || !node.IsExpanded) return;
            foreach (TreeNodeAdv child in node.Nodes)
            {
                rows.Add(child);
                AddRows(child);
            }
        }

        public void BeginUpdate()
        {
            updating++;
        }

        public void EndUpdate()
        {
            if (updating > 0) updating--;
            // Each EndUpdate rebuilds the rows and scroll size, but Redraw invalidates only once
            // the count is back to zero.
            Changed();
        }

        internal void Changed()
        {
            rows = null;
            // The scroll height is rows times RowHeight: 25 visible rows of 16 pixels give 400.
            AutoScrollMinSize = new Size(0, Rows.Count * RowHeight);
            Redraw();
        }

        internal void Redraw()
        {
            if (updating == 0) Invalidate();
        }

        public TreeNodeAdv FindNode(TreePath path)
        {
            TreeNodeAdv node = root;
            // Each step matches a child's Tag with Equals and reads children as needed. A step
            // with no match gives null, and an empty path returns the invisible root.
            foreach (object tag in path.FullPath)
            {
                if (node == null) break;
                node = node.Nodes.Find(n => Equals(n.Tag, tag));
            }
            return node;
        }

        /// <summary>
        /// Looks among the nodes read so far.
        /// </summary>
        public TreeNodeAdv FindNodeByTag(object tag)
        {
            foreach (TreeNodeAdv node in Walk(root, false))
            {
                if (Equals(node.Tag, tag)) return node;
            }
            return null;
        }

        /// <summary>
        /// Lays the node controls of a row out from left to right; draws them when g is set, and
        /// returns the one under x.
        /// </summary>
        private NodeControl Layout(Graphics g, TreeNodeAdv node, int y, int hitX, Color fore)
        {
            // Controls start after the glyph column: at Level 1, x begins at 32, and a LeftMargin
            // of 2 plus a 13-pixel check box puts the next control at 47.
            int x = (node.Level + 1) * Indent;
            foreach (NodeControl control in NodeControls)
            {
                x += control.LeftMargin;
                int width = control.Draw(g, node, x, y, fore);
                // The hit range runs from x up to, but not including, x plus width; painting
                // passes -1 so that no control is hit and each one is drawn.
                if (hitX >= x && hitX < x + width) return control;
                x += width;
            }
            return null;
        }

        private bool HasGlyph(TreeNodeAdv node)
        {
            // A node that the model does not call a leaf keeps its glyph until its children are
            // read and turn out to be none.
            return !node.IsLeaf && (node.children == null || node.children.Count > 0);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (updating > 0) return;
            Graphics g = e.Graphics;
            // AutoScrollPosition.Y is zero or negative, so top is how far the content has scrolled
            // down.
            int top = -AutoScrollPosition.Y, width = ClientSize.Width;
            using (Pen line = new Pen(LineColor), glyph = new Pen(ForeColor))
            {
                // Only rows that meet the client area are painted: scrolled 40 pixels with
                // RowHeight 16, the loop starts at row 2, drawn at y = -8.
                for (int i = top / RowHeight; i < Rows.Count && i * RowHeight < top + ClientSize.Height; i++)
                {
                    TreeNodeAdv node = Rows[i];
                    int y = i * RowHeight - top, x = node.Level * Indent;
                    Color fore = ForeColor;
                    if (node == selected)
                    {
                        g.FillRectangle(SystemBrushes.Highlight, FullRowSelect ? 0 : x + Indent, y, width, RowHeight);
                        fore = SystemColors.HighlightText;
                    }
                    // Horizontal is 1 and HorizontalAndVertical is 3, so both share the bit that
                    // draws a line along the bottom of each row.
                    if (((int)GridLineStyle & (int)GridLineStyle.Horizontal) != 0) g.DrawLine(line, 0, y + RowHeight - 1, width, y + RowHeight - 1);
                    if (HasGlyph(node))
                    {
                        // An 8-pixel box sits 4 pixels into the glyph column, centred on the row;
                        // the vertical bar turns the minus into a plus while the node is
                        // collapsed.
                        Rectangle box = new Rectangle(x + 4, y + RowHeight / 2 - 4, 8, 8);
                        g.FillRectangle(SystemBrushes.Window, box);
                        g.DrawRectangle(line, box);
                        g.DrawLine(glyph, box.X + 2, box.Y + 4, box.Right - 2, box.Y + 4);
                        if (!node.IsExpanded) g.DrawLine(glyph, box.X + 4, box.Y + 2, box.X + 4, box.Bottom - 2);
                    }
                    Layout(g, node, y, -1, fore);
                }
            }
        }

        /// <summary>
        /// A click selects the row; on the glyph it expands or collapses the node, on a node
        /// control it hands the click to the control (a check box changes its state).
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Undoes the scroll offset: a click at y 10 while scrolled 40 pixels with RowHeight 16
            // gives (10 + 40) / 16, which is row 3.
            int i = (e.Y - AutoScrollPosition.Y) / RowHeight;
            if (e.Y < 0 || i >= Rows.Count) return;
            TreeNodeAdv node = Rows[i];
            SelectedNode = node;
            // Any button on the glyph column toggles expansion; node controls get only left
            // clicks.
            if (e.X >= node.Level * Indent && e.X < (node.Level + 1) * Indent && HasGlyph(node))
            {
                node.IsExpanded = !node.IsExpanded;
                Changed();
            }
            else if (e.Button == MouseButtons.Left)
            {
                // A null Graphics makes Layout only measure, and y 0 is enough because the hit
                // test uses x alone.
                NodeControl control = Layout(null, node, 0, e.X, ForeColor);
                if (control != null) control.MouseDown(node);
            }
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            Invalidate();
        }
    }
}
