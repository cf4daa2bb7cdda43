using System;
using System.IO;
using System.Windows.Forms;
using CommonLibrary.BaseClasses;

namespace CommonLibrary.Components.Steps
{
    public class TargetFolderSettings : BaseSettings<TargetFolderSettings>
    {
        public string TargetFolder { get; set; }
    }

    /// <summary>
    /// A page asking for the folder to write into; Next stores it in TargetFolderSettings.
    /// </summary>
    public class ucTargetFolderStep : ucStep
    {
        public readonly TextBox tbFolder;
        public readonly Button btnBrowse;
        private readonly bool allowEmpty, createMissing;

        public ucTargetFolderStep(bool allowEmpty, bool createMissing)
        {
            this.allowEmpty = allowEmpty;
            this.createMissing = createMissing;
            Padding = new Padding(20, 40, 20, 10);
            tbFolder = new TextBox { Dock = DockStyle.Fill };
            btnBrowse = new Button { Text = Strings.BUTTON_BROWSE, Dock = DockStyle.Right, Width = 80 };
            btnBrowse.Click += btnBrowse_Click;
            var row = new Panel { Dock = DockStyle.Top, Height = 24 };
            row.Controls.Add(tbFolder);
            row.Controls.Add(btnBrowse);
            Controls.Add(row);
            BeforeStepChange += ucTargetFolderStep_BeforeStepChange;
        }

        public override void ShowStep()
        {
            // The stored folder replaces whatever was typed each time the page is shown.
            tbFolder.Text = BaseSettings<TargetFolderSettings>.GetSettings().TargetFolder ?? "";
            base.ShowStep();
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (var dlg = new FolderBrowserDialog { SelectedPath = tbFolder.Text })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    tbFolder.Text = dlg.SelectedPath;
                }
            }
        }

        private void ucTargetFolderStep_BeforeStepChange(ucStep step, bool next, ref bool cancel)
        {
            // Going back neither checks nor saves the folder.
            if (!next)
            {
                return;
            }
            // The trimmed text is what gets checked and stored.
            var folder = tbFolder.Text.Trim();
            string error = null;
            if (folder.Length == 0)
            {
                // If empty text is allowed, it is stored as is, and no folder is created.
                error = allowEmpty ? null : Strings.MESSAGE_FOLDEREMPTY;
            }
            else if (!Directory.Exists(folder) && !createMissing)
            {
                error = Strings.MESSAGE_FOLDERNOTFOUND;
            }
            else
            {
                try
                {
                    // Does nothing for an existing folder and creates a missing one, with its
                    // parents. A bad path or denied access becomes the message shown.
                    Directory.CreateDirectory(folder);
                }
                catch (Exception exc)
                {
                    error = exc.Message;
                }
            }
            if (error != null)
            {
                MessageBox.Show(error, Strings.MESSAGE_TITLE_ERROR);
                // Keeps the wizard on this page.
                cancel = true;
                return;
            }
            // Saved only after the checks pass.
            var settings = BaseSettings<TargetFolderSettings>.GetSettings();
            settings.TargetFolder = folder;
            settings.Save();
        }
    }
}
