/*
 * Each node control draws one column of a tree row from a public property of the row's Tag, found
 * by reflection through DataPropertyName. Draw both paints and measures: with a null Graphics it
 * only returns the width, and the tree uses that width to find which control a click hit before
 * calling its MouseDown. The check box cycles a CheckState property on click, the icon scales an
 * Image to the row height, and the text box draws the value as a string.
 */
using System;
using System.Drawing;
using System.Reflection;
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

        /// <summary>
        /// Draws the value at x in the row at y (only measures when g is null); returns the width.
        /// </summary>
        internal abstract int Draw(Graphics g, TreeNodeAdv node, int x, int y, Color fore);

        internal virtual void MouseDown(TreeNodeAdv node)
        {
        }

        internal PropertyInfo Property(TreeNodeAdv node)
        {
            // Null when the row has no Tag or no name is set; GetProperty also yields null when
            // the Tag's type has no such public property.
            return node.Tag == null || DataPropertyName == null ? null : node.Tag.GetType().GetProperty(DataPropertyName);
        }

        internal object GetValue(TreeNodeAdv node)
        {
            PropertyInfo property = Property(node);
            return property == null ? null : property.GetValue(node.Tag, null);
        }
    }

    public class NodeCheckBox : NodeControl
    {
        public bool EditEnabled { get; set; }
        public bool ThreeState { get; set; }

        /// <summary>
        /// Raised after a click has moved the node's CheckState on.
        /// </summary>
        public event EventHandler<TreePathEventArgs> CheckStateChanged;

        internal override int Draw(Graphics g, TreeNodeAdv node, int x, int y, Color fore)
        {
            if (g != null)
            {
                object value = GetValue(node);
                // The 13-pixel box is centred in the row: with RowHeight 16 it starts one pixel
                // below y.
                Rectangle box = new Rectangle(x, y + (node.Tree.RowHeight - 13) / 2, 13, 13);
                if (CheckState.Indeterminate.Equals(value)) ControlPaint.DrawMixedCheckBox(g, box, ButtonState.Checked | ButtonState.Flat);
                else ControlPaint.DrawCheckBox(g, box, CheckState.Checked.Equals(value) ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
            }
            // The width is 13 even when only measuring, so the hit test can find a click on the
            // box.
            return 13;
        }

        /// <summary>
        /// Unchecked becomes Checked, Checked becomes Indeterminate (ThreeState) or Unchecked, and
        /// Indeterminate becomes Unchecked.
        /// </summary>
        internal override void MouseDown(TreeNodeAdv node)
        {
            PropertyInfo property = Property(node);
            if (!EditEnabled || property == null) return;
            // The property must hold a CheckState for this cast.
            CheckState state = (CheckState)property.GetValue(node.Tag, null);
            state = state == CheckState.Unchecked ? CheckState.Checked : state == CheckState.Checked && ThreeState ? CheckState.Indeterminate : CheckState.Unchecked;
            property.SetValue(node.Tag, state, null);
            // Raised before the redraw, with the node's path from the top level down.
            if (CheckStateChanged != null) CheckStateChanged(this, new TreePathEventArgs(node.Path));
            node.Tree.Redraw();
        }
    }

    public class NodeIcon : NodeControl
    {
        public ImageScaleMode ScaleMode { get; set; }

        internal override int Draw(Graphics g, TreeNodeAdv node, int x, int y, Color fore)
        {
            Image image = GetValue(node) as Image;
            if (image == null) return 0;
            // A taller image is shrunk to the row height and its width scaled to match: a 32 by 24
            // image in a 16-pixel row draws 21 by 16, because integer division drops the fraction.
            int height = Math.Min(image.Height, node.Tree.RowHeight), width = image.Width * height / image.Height;
            if (g != null) g.DrawImage(image, x, y + (node.Tree.RowHeight - height) / 2, width, height);
            return width;
        }
    }

    public class NodeTextBox : NodeControl
    {
        public bool IncrementalSearchEnabled { get; set; }

        internal override int Draw(Graphics g, TreeNodeAdv node, int x, int y, Color fore)
        {
            string text = Convert.ToString(GetValue(node));
            // Measured even when g is null, since the width is the hit-test result; a null value
            // becomes an empty string through Convert.ToString.
            Size size = TextRenderer.MeasureText(text, node.Tree.Font);
            if (g != null) TextRenderer.DrawText(g, text, node.Tree.Font, new Point(x, y + (node.Tree.RowHeight - size.Height) / 2), fore);
            return size.Width;
        }
    }
}
