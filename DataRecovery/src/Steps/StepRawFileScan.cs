/*
 * Runs a full signature scan of the drive on demand and lets the user change the full-scan mode
 * first. ShowStep shows the mode and calls ScanDone, so a drive that was already fully scanned
 * enables Next at once. Start disables both buttons and hands RunScan a job that opens the drive's
 * file system if needed and runs FullScan. ScanDone then re-enables the buttons and sets Next from
 * whether fullScan exists. The settings dialog saves on OK and reloads the settings otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonLibrary.Forms;
using Extractor.HardDrive;

namespace DataRecovery.Steps
{
    /// <summary>
    /// Runs the full scan of drive, by the mode of the full-scan settings.
    /// </summary>
    public class StepRawFileScan : DriveScanStep
    {
        private readonly Label lblMode = new Label { Location = new Point(40, 40), AutoSize = true };
        private readonly Button btnStart = new Button { Location = new Point(470, 80), Size = new Size(90, 23), Text = Strings.STEPRAWFILES_BTNSTART };
        private readonly Button btnSettings = new Button { Location = new Point(470, 35), Size = new Size(90, 23), Text = Strings.STEPRAWFILES_BTNSETTINGS };

        public StepRawFileScan()
        {
            pbScan.Location = new Point(40, 80);
            pbScan.Size = new Size(420, 23);
            lblScan.Location = new Point(40, 110);
            lblScan.AutoSize = true;
            Controls.AddRange(new Control[] { lblMode, pbScan, btnStart, btnSettings, lblScan });
            btnStart.Click += (s, e) => StartScan();
            btnSettings.Click += btnSettings_Click;
        }

        public override void ShowStep()
        {
            ShowMode();
            // Called here as well as after a scan, so the page reflects an earlier full scan.
            ScanDone();
            base.ShowStep();
        }

        /// <summary>
        /// Next is enabled once the drive has a full scan.
        /// </summary>
        protected override void ScanDone()
        {
            var done = drive != null && drive.fileSystem != null && drive.fileSystem.fullScan != null;
            pbScan.Value = done ? 100 : 0;
            lblScan.Text = done ? String.Format(Strings.STEPRAWFILES_DONE, drive.fileSystem.Files) : "";
            // Undoes the disabling done in StartScan.
            btnStart.Enabled = btnSettings.Enabled = true;
            GetWizard().wizardControl.btnNext.Enabled = done;
        }

        private void ShowMode()
        {
            // When FullScanSectors is true the label shows the sector-by-sector mode; when false,
            // the cluster mode.
            lblMode.Text = Settings.GetSettings().FullScanSectors ? Strings.STEPRAWFILES_SETTINGS_RB1 : Strings.STEPRAWFILES_SETTINGS_RB2;
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            using (var form = new SettingsForm(new ucFullsScanSettings()))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    Settings.GetSettings().Save();
                }
                else
                {
                    // The settings page writes the choice as it is made; Cancel reads the file again.
                    Settings.Reload();
                }
            }
            // Runs after both OK and Cancel, so the label always matches the settings now in
            // memory.
            ShowMode();
        }

        private void StartScan()
        {
            // Both buttons stay disabled until ScanDone, so a second scan or a mode change cannot
            // start while a scan runs.
            btnStart.Enabled = btnSettings.Enabled = false;
            lblScan.Text = Strings.STEPLOSTFILES_STEP2_BOTTOMTEXT;
            RunScan(() =>
            {
                // A drive that was never fast-scanned has no file system yet. It is opened over
                // the drive's own offset and size.
                if (drive.fileSystem == null)
                {
                    drive.fileSystem = FileSystem.GetFileSystem(drive.GetPath(), (long)drive.StartingOffset, (long)drive.Size, false);
                }
                drive.fileSystem.FullScan();
            });
        }
    }
}
