using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using CommonLibrary.Classes;
using CommonLibrary.Helpers;
using LogLibrary;

namespace CommonLibrary.Forms
{
    /// <summary>
    /// Tells of a new version; Skip stores it in VersionSettings.SkipVersion.
    /// </summary>
    public class NewVersionForm : Form
    {
        /// <summary>
        /// The form sets no DialogResult, so ShowDialog returns Cancel whichever button closes it;
        /// a skip shows only in VersionSettings.
        /// </summary>
        public NewVersionForm(string version)
        {
            Text = Strings.NEWVERSION_TITLE;
            ClientSize = new Size(384, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            var btnDownload = new Button { Name = "btnDownload", Text = Strings.NEWVERSION_DOWNLOAD, Location = new Point(12, 62), Size = new Size(100, 26) };
            var btnSkip = new Button { Name = "btnSkip", Text = Strings.NEWVERSION_SKIP, Location = new Point(118, 62), Size = new Size(130, 26) };
            var btnClose = new Button { Text = Strings.BUTTON_CLOSE, Location = new Point(297, 62), Size = new Size(75, 26) };
            Controls.AddRange(new Control[] { new Label { Text = String.Format(Strings.NEWVERSION_TEXT, version), Location = new Point(12, 12), Size = new Size(360, 40) }, btnDownload, btnSkip, btnClose });
            // Escape clicks Close.
            CancelButton = btnClose;
            btnDownload.Click += (s, e) =>
            {
                try
                {
                    // The form stays open after a download starts; failures are only logged.
                    Process.Start(UrlHelper.GetUrl(UrlHelper.UrlType.DataRecovery));
                }
                catch (Exception exc) { Log.Write(exc); }
            };
            btnSkip.Click += (s, e) =>
            {
                VersionSettings.GetSettings().SkipVersion = version;
                // Saved at once rather than left for a later save.
                VersionSettings.GetSettings().Save();
                Close();
            };
            btnClose.Click += (s, e) => Close();
        }
    }
}
