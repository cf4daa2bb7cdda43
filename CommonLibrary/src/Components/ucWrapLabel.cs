using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using LogLibrary;

namespace CommonLibrary.Components
{
    /// <summary>
    /// A label that wraps its text at its width and grows in height to fit it.
    /// </summary>
    public class ucWrapLabel : Label
    {
        public ucWrapLabel()
        {
            // Off, or Label's own sizing would undo the height set here.
            AutoSize = false;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            FitHeight();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            FitHeight();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            FitHeight();
        }

        private void FitHeight()
        {
            // Nothing to wrap against yet.
            if (Width <= 0)
            {
                return;
            }
            // Wraps at the inner width only, e.g. at 192 for a Width of 200 with padding 4 a side.
            var size = TextRenderer.MeasureText(Text, Font, new Size(Width - Padding.Horizontal, int.MaxValue), TextFormatFlags.WordBreak);
            var height = size.Height + Padding.Vertical;
            // Setting Height re-enters through OnResize; this guard ends that round.
            if (Height != height)
            {
                Height = height;
            }
        }
    }

    /// <summary>
    /// A link that opens its Url in the browser when clicked.
    /// </summary>
    public class ucLinkLabel : LinkLabel
    {
        public string Url { get; set; }

        protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
        {
            base.OnLinkClicked(e);
            try
            {
                // An empty Url does nothing; a failure to start it is only logged.
                if (!String.IsNullOrEmpty(Url))
                {
                    Process.Start(Url);
                }
            }
            catch (Exception exc) { Log.Write(exc); }
        }
    }
}
