/*
 * Shows raw bytes as a hex dump. frmHexViewer fills a HexBox with the bytes of a file, which are
 * recovered into memory through the drive's file system and capped at MaxSize. With no element, it
 * shows the drive's first 64 sectors, read from its starting offset. HexBox draws only the lines
 * that the scroll position makes visible, 16 bytes each, and recomputes the scroll range whenever
 * its data or size changes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Extractor.HardDrive;
using hexplorer.UI;

namespace DataRecovery.HexViewer
{
    /// <summary>
    /// Shows the bytes of an element, or of the drive's first sectors when element is null.
    /// </summary>
    public class frmHexViewer : Form
    {
        /// <summary>
        /// At most this many bytes are read.
        /// </summary>
        private const int MaxSize = 4 * 1024 * 1024;
        public HexBox hexBox;

        public frmHexViewer(Drive drive, FileSystemElement element)
        {
            ClientSize = new Size(620, 480);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            // Lets Escape reach the form's KeyDown even while the hex box has focus.
            KeyPreview = true;
            KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Escape)
                {
                    Close();
                }
            };
            hexBox = new HexBox { Dock = DockStyle.Fill };
            Controls.Add(hexBox);
            if (element != null)
            {
                Text = element.Name;
                MemoryStream data;
                // No output path is given, and the bytes come back in data; at most MaxSize is
                // asked for, so a 10 MB file shows its first 4 MB.
                drive.fileSystem.RecoverFile(element, null, out data, Math.Min(element.Size, MaxSize));
                hexBox.Data = data.ToArray();
            }
            else
            {
                Text = drive.GetDriveName();
                // Reads 64 sectors, or the whole drive if that is smaller; with 512-byte sectors
                // this is 32768 bytes.
                hexBox.Data = FileSystem.ReadAt(drive.GetPath(), (long)drive.StartingOffset, (int)Math.Min(drive.BytesPerSector * 64, (long)drive.Size));
            }
        }
    }
}

namespace hexplorer.UI
{
    /// <summary>
    /// Offset, hex bytes and characters of a block of data, 16 bytes a line, with a scroll bar.
    /// </summary>
    public class HexBox : Control
    {
        /// <summary>
        /// Never null, because the setter replaces null with an empty array, so painting needs no
        /// check.
        /// </summary>
        private byte[] data = new byte[0];
        private readonly VScrollBar scroll = new VScrollBar { Dock = DockStyle.Right };

        public HexBox()
        {
            Font = new Font(FontFamily.GenericMonospace, 9);
            BackColor = SystemColors.Window;
            DoubleBuffered = true;
            Controls.Add(scroll);
            scroll.ValueChanged += (s, e) => Invalidate();
        }

        public byte[] Data
        {
            get { return data; }
            set
            {
                data = value ?? new byte[0];
                // New data always starts at the top line.
                scroll.Value = 0;
                UpdateScroll();
                Invalidate();
            }
        }

        /// <summary>
        /// One text line per font height; line i is drawn at i times this.
        /// </summary>
        private int LineHeight
        {
            get { return Font.Height; }
        }

        private int VisibleLines
        {
            // At least 1, so LargeChange stays valid when the control is very short.
            get { return Math.Max(1, ClientSize.Height / LineHeight); }
        }

        private void UpdateScroll()
        {
            // The scroll value is the first visible line, so Maximum is the last line's index: 33
            // bytes make 3 lines and Maximum 2; empty data gives 0.
            scroll.Maximum = Math.Max(0, (data.Length + 15) / 16 - 1);
            // With LargeChange set to one page, dragging the bar reaches at most Maximum -
            // LargeChange + 1.
            scroll.LargeChange = VisibleLines;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // A new height changes the page size and therefore the scroll range.
            UpdateScroll();
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Caps the wheel at the same top value the bar itself can reach; one notch of 120
            // moves 3 lines.
            var max = Math.Max(0, scroll.Maximum - scroll.LargeChange + 1);
            scroll.Value = Math.Max(0, Math.Min(max, scroll.Value - e.Delta / 40));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Takes focus on a click so that wheel events come to this control.
            Focus();
            base.OnMouseDown(e);
        }

        /// <summary>
        /// A line as shown: the offset, the bytes in hex, and the bytes as characters.
        /// </summary>
        private string GetLine(int line)
        {
            var hex = new System.Text.StringBuilder();
            var chars = new System.Text.StringBuilder();
            // Bytes past the end pad the hex column with three spaces and the character column
            // with one, so a short last line stays aligned.
            for (int i = line * 16; i < line * 16 + 16; i++)
            {
                hex.Append(i < data.Length ? data[i].ToString("X2") + " " : "   ");
                // Bytes outside printable ASCII 32 to 126 show as '.'.
                chars.Append(i >= data.Length ? ' ' : data[i] < 32 || data[i] > 126 ? '.' : (char)data[i]);
            }
            return String.Format("{0:X8}  {1} {2}", line * 16, hex, chars);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var lines = (data.Length + 15) / 16;
            using (var brush = new SolidBrush(ForeColor))
            {
                // Draws one line more than fits, so a partly shown bottom line still appears, and
                // stops at the end of the data.
                for (int i = 0; i <= VisibleLines && scroll.Value + i < lines; i++)
                {
                    e.Graphics.DrawString(GetLine(scroll.Value + i), Font, brush, 2, i * LineHeight);
                }
            }
        }
    }
}
