/*
 * Shows per-extension file statistics in an owner-drawn virtual list view: one row per extension,
 * with counts and total sizes of existing and deleted files drawn as proportional bars. Update
 * takes a Statistic, pulls its per-extension list and sets the virtual row count. The list view
 * then asks statView_RetrieveVirtualItem for each visible row, which tags the row with its list
 * entry. statView_DrawItem paints the row stripes, and statView_DrawSubItem paints the icon, name
 * and bars from that tag, scaled by the maxima held on the Statistic. Clicking a header re-sorts
 * the shared list in place and repaints. Until Update runs, the virtual size stays at zero, so no
 * rows are requested or drawn.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using DataRecovery.Classes;
using CommonLibrary.Helpers;

namespace DataRecovery.Components.Statistic
{
    public partial class ucStatistic : UserControl
    {
        /// <summary>
        /// Source of the column maxima that scale every bar; set only by Update.
        /// </summary>
        Classes.Statistic statistic;
        /// <summary>
        /// Rows in display order: virtual row i shows element i, so sorting this list reorders the
        /// view.
        /// </summary>
        List<Classes.Statistic.StatisticExt> statisticList;
        Image ico = Properties.Resources.blue_document;
        /// <summary>
        /// One brush shared by all cell text, created once rather than on each paint.
        /// </summary>
        SolidBrush textBrush = new SolidBrush(Color.Black);

        public ucStatistic()
        {
            InitializeComponent();
            // The designer's header captions are replaced with localized strings.
            statView.Columns[0].Text = DataRecovery.Strings.STATISTIC_CLM0;
            statView.Columns[1].Text = DataRecovery.Strings.STATISTIC_CLM1;
            statView.Columns[2].Text = DataRecovery.Strings.STATISTIC_CLM2;
            statView.ColumnClick += new ColumnClickEventHandler(statView_ColumnClick);
        }
        void statView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Before the first Update there is nothing to sort, but the view is still invalidated.
            if (statisticList != null)
                switch (e.Column)
                {
                    // The extension column sorts A to Z, and the two count columns sort largest
                    // first. Clicking the same header again applies the same order; it does not
                    // reverse it.
                    case 0:
                        statisticList.Sort(delegate(Classes.Statistic.StatisticExt a, Classes.Statistic.StatisticExt b)
                        {
                            return a.ext.CompareTo(b.ext);
                        });
                        break;
                    case 1:
                        statisticList.Sort(delegate(Classes.Statistic.StatisticExt a, Classes.Statistic.StatisticExt b)
                        {
                            return b.countExists.CompareTo(a.countExists);
                        });
                        break;
                    case 2:
                        statisticList.Sort(delegate(Classes.Statistic.StatisticExt a, Classes.Statistic.StatisticExt b)
                        {
                            return b.countDeleted.CompareTo(a.countDeleted);
                        });
                        break;
                }
            // Rows are fetched by index, so a repaint is enough to show the new order; the row
            // count does not change.
            statView.Invalidate();
        }

        public void Update(Classes.Statistic _statistic)
        {
            statistic = _statistic; 
            statisticList =  statistic.GetStatistic();
            // The row count must match the list length, or statView_RetrieveVirtualItem would
            // index past its end.
            statView.VirtualListSize = statisticList.Count;
            statView.Refresh();
        }

        private void statView_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // A new item is built for each request. The entry goes in Tag for the draw handlers.
            // The two empty sub-items give the row cells under the Exists and Deleted columns,
            // which statView_DrawSubItem paints.
            e.Item = new ListViewItem();
            e.Item.Tag = statisticList[e.ItemIndex];
            e.Item.Text = statisticList[e.ItemIndex].ext;
            e.Item.SubItems.Add("");
            e.Item.SubItems.Add("");
            e.Item.ForeColor = SystemColors.ControlText;
        }
        private void statView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            // Headers keep the system look; only the rows are custom-painted.
            e.DrawDefault = true;
        }

        private void statView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            // A 7-point font for the bar labels, created on every paint and disposed at the end of
            // the method.
            Font smallFont = new Font(Font.FontFamily, 7);
            // The height of a capital letter sets the bar thickness (small font) and the vertical
            // centring of the name (regular font).
            SizeF extSmallFontSize = e.Graphics.MeasureString("A", smallFont);
            SizeF extFontSize = e.Graphics.MeasureString("A", Font);
            // The entry that statView_RetrieveVirtualItem placed in Tag.
            Classes.Statistic.StatisticExt ext = e.Item.Tag as Classes.Statistic.StatisticExt;
            e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
            e.Graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
            switch (e.ColumnIndex)
            {
                case 0:
                    // Centres a 16-pixel icon vertically. imageList1's 1x28 images make rows 28
                    // high, so iconTop = Top + 14 - 8 = Top + 6.
                    int iconTop = e.Bounds.Height / 2 - 8 + e.Bounds.Top;
                    int textTop = e.Bounds.Height / 2 - (int)extFontSize.Height / 2 + e.Bounds.Top;
                    int textInset = e.Bounds.Height / 2 - (int)extFontSize.Height / 2;
                    e.Graphics.DrawImage(ExtensionsHelper.GetDescription(ext.ext).ico, 5, iconTop);
                    // Text starts at x 26, to the right of the icon drawn at x 5. The height is
                    // cut by textInset at top and bottom, which centres the text.
                    Rectangle textRect = new Rectangle(26, textTop, e.Bounds.Width - 27, e.Bounds.Height - textInset * 2);
                    // When the cell is 27 pixels wide or less, no text is drawn.
                    if (textRect.Width > 0)
                    {
                        string text = ext.ext;
                        // Each pass keeps the first (length − 3) characters of the name until it
                        // fits; once three or fewer remain, the text becomes empty. For a
                        // 10-character name that is too wide at 10 and 7 characters but fits at 4,
                        // the first 4 characters are drawn followed by "...". An empty result is
                        // drawn as "..." alone.
                        while (e.Graphics.MeasureString(text, Font).Width > textRect.Width)
                        {
                            if (text.Length > 3) text = ext.ext.Remove(text.Length - 3);
                            else { text = ""; break; }
                            if (text.Length == 0) break;
                        }
                        if (text.Length < ext.ext.Length) text += "...";
                        e.Graphics.DrawString(text, Font, textBrush, textRect);
                    }
                    break;
                case 1:
                    string maxExistsCount = statistic.maxExistsCount.ToString();
                    int strMaxExistWidth = (int)e.Graphics.MeasureString(maxExistsCount, Font).Width;
                    // The width left for a bar is the cell width minus 12 pixels minus the width
                    // of the largest count as text, so the label beside the longest bar still
                    // fits. It is never less than 20. Example: a 300-pixel cell with a 28-pixel
                    // label leaves 260.
                    int barMaxExistWidth = e.Bounds.Width - 12 - strMaxExistWidth;
                    if (barMaxExistWidth <= 20) barMaxExistWidth = 20;

                    // The bar length is this row's count in proportion to the column's largest
                    // count; Math.Max keeps the divisor at least 1 when every count is zero.
                    // Example: 50 out of a maximum of 200, with 260 pixels available, gives 50 *
                    // 260 / 200 = 65 pixels.
                    int barExistWidth = ext.countExists * barMaxExistWidth / Math.Max(1, statistic.maxExistsCount);

                    // The count bar runs along the top of the cell and is as tall as the small
                    // font; its label starts 5 pixels past the bar's end.
                    Rectangle existCountRect = new Rectangle(e.Bounds.Left + 5, e.Bounds.Top + 2, barExistWidth, (int)extSmallFontSize.Height);
                    // A zero-size rectangle is widened or heightened to 1 pixel before the
                    // gradient brush is built, because that brush needs a non-empty rectangle.
                    if (existCountRect.Width == 0) existCountRect.Width = 1;
                    if (existCountRect.Height == 0) existCountRect.Height = 1;
                    using (System.Drawing.Drawing2D.LinearGradientBrush countBrush = new System.Drawing.Drawing2D.LinearGradientBrush(existCountRect, Color.FromArgb(102, 161, 204), Color.FromArgb(127, 201, 255), 0, false))
                        e.Graphics.FillRectangle(countBrush, existCountRect);
                    e.Graphics.DrawString(ext.countExists.ToString(), smallFont, textBrush, new Point(e.Bounds.Left + 10 + barExistWidth, e.Bounds.Top + 2));
                    // Size bars use the same scaling: the widest size label is formatted by
                    // Utils.SizeToStr, and the division happens before the cast to int.
                    string maxExistsSize = Utils.SizeToStr(statistic.maxExistsSize);
                    int strMaxExistSizeWidth = (int)e.Graphics.MeasureString(maxExistsSize, Font).Width;
                    int barMaxExistSizeWidth = e.Bounds.Width - 12 - strMaxExistSizeWidth;
                    if (barMaxExistSizeWidth <= 20) barMaxExistSizeWidth = 20;
                    int barExistSizeWidth = (int)(ext.sizeExists * barMaxExistSizeWidth / Math.Max(1, statistic.maxExistsSize));
                    // The size bar sits 1 pixel below the count bar: the count bar ends at Top + 2
                    // + height, and this bar starts at Top + 3 + height.
                    Rectangle existSizeRect = new Rectangle(e.Bounds.Left + 5, e.Bounds.Top + 3 + (int)extSmallFontSize.Height, barExistSizeWidth, (int)extSmallFontSize.Height);
                    if (existSizeRect.Width <= 0) existSizeRect.Width = 1;
                    using (SolidBrush sizeBrush = new SolidBrush(Color.FromArgb(0, 127, 127)))
                        e.Graphics.FillRectangle(sizeBrush, existSizeRect);
                    e.Graphics.DrawString(Utils.SizeToStr(ext.sizeExists), smallFont, textBrush, new Point(e.Bounds.Left + 10 + barExistSizeWidth, e.Bounds.Top + 3 + (int)extSmallFontSize.Height));
                    break;
                case 2:
                    // Repeats the Exists layout using the deleted counts, sizes and maxima.
                    string maxDeletedCount = statistic.maxDeletedCount.ToString();
                    int strMaxDeletedWidth = (int)e.Graphics.MeasureString(maxDeletedCount, Font).Width;
                    int barMaxDeletedWidth = e.Bounds.Width - 12 - strMaxDeletedWidth;
                    if (barMaxDeletedWidth <= 20) barMaxDeletedWidth = 20;
                    int barDeletedWidth = ext.countDeleted * barMaxDeletedWidth / Math.Max(1, statistic.maxDeletedCount);
                    Rectangle deletedCountRect = new Rectangle(e.Bounds.Left + 5, e.Bounds.Top + 2, barDeletedWidth, (int)extSmallFontSize.Height);
                    if (deletedCountRect.Width == 0) deletedCountRect.Width = 1;
                    if (deletedCountRect.Height == 0) deletedCountRect.Height = 1;
                    using (System.Drawing.Drawing2D.LinearGradientBrush countBrush = new System.Drawing.Drawing2D.LinearGradientBrush(deletedCountRect, Color.FromArgb(102, 161, 204), Color.FromArgb(127, 201, 255), 0, false))
                        e.Graphics.FillRectangle(countBrush, deletedCountRect);
                    e.Graphics.DrawString(ext.countDeleted.ToString(), smallFont, textBrush, new Point(e.Bounds.Left + 10 + barDeletedWidth, e.Bounds.Top + 2));
                    string maxDeletedSize = Utils.SizeToStr(statistic.maxDeletedSize);
                    int strMaxDeletedSizeWidth = (int)e.Graphics.MeasureString(maxDeletedSize, Font).Width;
                    int barMaxDeletedSizeWidth = e.Bounds.Width - 12 - strMaxDeletedSizeWidth;
                    if (barMaxDeletedSizeWidth <= 20) barMaxDeletedSizeWidth = 20;
                    int barDeletedSizeWidth = (int)(ext.sizeDeleted * barMaxDeletedSizeWidth / Math.Max(1, statistic.maxDeletedSize));
                    Rectangle deletedRect = new Rectangle(e.Bounds.Left + 5, e.Bounds.Top + 3 + (int)extSmallFontSize.Height, barDeletedSizeWidth, (int)extSmallFontSize.Height);
                    if (deletedRect.Width <= 0) deletedRect.Width = 1;
                    using (SolidBrush sizeBrush = new SolidBrush(Color.FromArgb(0, 127, 127)))
                        e.Graphics.FillRectangle(sizeBrush, deletedRect);
                    e.Graphics.DrawString(Utils.SizeToStr(ext.sizeDeleted), smallFont, textBrush, new Point(e.Bounds.Left + 10 + barDeletedSizeWidth, e.Bounds.Top + 3 + (int)extSmallFontSize.Height));
                    break;
            }
            smallFont.Dispose();
        }

        private void statView_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            // Even rows get ButtonHighlight and odd rows get ButtonFace, filled across the full
            // control width so the stripe continues past the last column. DrawDefault is left
            // unset, so the cell content comes only from statView_DrawSubItem.
            if ((e.ItemIndex % 2) == 0)
                e.Graphics.FillRectangle(SystemBrushes.ButtonHighlight, new Rectangle(e.Bounds.X, e.Bounds.Y, statView.Width, e.Bounds.Height));
            else
                e.Graphics.FillRectangle(SystemBrushes.ButtonFace, new Rectangle(e.Bounds.X, e.Bounds.Y, statView.Width, e.Bounds.Height));
        }

        private void ucStatistic_Load(object sender, EventArgs e)
        {

        }

    }
}
