using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CommonLibrary.Components.Steps;
using CommonLibrary.Forms;
using Extractor.HardDrive;
using LogLibrary;

namespace DataRecovery.Steps
{
    /// <summary>
    /// Runs the full scan of drive, by the mode of the full-scan settings.
    /// </summary>
    public class StepRawFileScan : ucStep
    {
        public Drive drive;
        private readonly Label lblMode = new Label { Location = new Point(40, 40), AutoSize = true };
        private readonly Label lblState = new Label { Location = new Point(40, 110), AutoSize = true };
        private readonly ProgressBar pbScan = new ProgressBar { Location = new Point(40, 80), Size = new Size(420, 23) };
        private readonly Button btnStart = new Button { Location = new Point(470, 80), Size = new Size(90, 23), Text = Strings.STEPRAWFILES_BTNSTART };
        private readonly Button btnSettings = new Button { Location = new Point(470, 35), Size = new Size(90, 23), Text = Strings.STEPRAWFILES_BTNSETTINGS };
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
        private Thread thread;

        public StepRawFileScan()
        {
            Controls.AddRange(new Control[] { lblMode, pbScan, btnStart, btnSettings, lblState });
            btnStart.Click += (s, e) => StartScan();
            btnSettings.Click += btnSettings_Click;
            timer.Tick += (s, e) => pbScan.Value = Math.Max(0, Math.Min(100, drive.fileSystem == null ? 0 : drive.fileSystem.Progress));
            BeforeStepChange += StepRawFileScan_BeforeStepChange;
        }

        public override void ShowStep()
        {
            ShowMode();
            ShowState();
            base.ShowStep();
        }

        /// <summary>
        /// Next is enabled once the drive has a full scan.
        /// </summary>
        private void ShowState()
        {
            var done = drive != null && drive.fileSystem != null && drive.fileSystem.fullScan != null;
            pbScan.Value = done ? 100 : 0;
            lblState.Text = done ? String.Format(Strings.STEPRAWFILES_DONE, drive.fileSystem.Files) : "";
            btnStart.Enabled = btnSettings.Enabled = true;
            GetWizard().wizardControl.btnNext.Enabled = done;
        }

        private void ShowMode()
        {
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
            ShowMode();
        }

        private void StartScan()
        {
            btnStart.Enabled = btnSettings.Enabled = false;
            GetWizard().wizardControl.btnNext.Enabled = false;
            lblState.Text = Strings.STEPLOSTFILES_STEP2_BOTTOMTEXT;
            timer.Start();
            thread = new Thread(() =>
            {
                try
                {
                    if (drive.fileSystem == null)
                    {
                        drive.fileSystem = FileSystem.GetFileSystem(drive.GetPath(), (long)drive.StartingOffset, (long)drive.Size, false);
                    }
                    drive.fileSystem.FullScan();
                }
                catch (Exception exc) { Log.Write(exc); }
                BeginInvoke((MethodInvoker)delegate
                {
                    timer.Stop();
                    ShowState();
                });
            }) { IsBackground = true };
            thread.Start();
        }

        private void StepRawFileScan_BeforeStepChange(ucStep step, bool next, ref bool cancel)
        {
            if (!next && thread != null && thread.IsAlive && drive.fileSystem != null)
            {
                drive.fileSystem.Cancel();
            }
        }
    }
}
