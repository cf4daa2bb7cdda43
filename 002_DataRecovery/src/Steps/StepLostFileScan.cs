using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CommonLibrary.Components.Steps;
using DataRecovery.Classes;
using Extractor.HardDrive;
using LogLibrary;

namespace DataRecovery.Steps
{
    /// <summary>
    /// Runs the fast scan of drive off the UI thread; Next once it is done, Back cancels it.
    /// </summary>
    public class StepLostFileScan : ucStep
    {
        public Drive drive;
        private ProgressBar pbScan;
        private Label lblScan;
        private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
        private Thread thread;

        public StepLostFileScan()
        {
            pbScan = new ProgressBar { Dock = DockStyle.Top, Height = 24 };
            lblScan = new Label { Dock = DockStyle.Top, Height = 30, TextAlign = ContentAlignment.MiddleLeft };
            Controls.Add(pbScan);
            Controls.Add(lblScan);
            timer.Tick += timer_Tick;
            BeforeStepChange += (ucStep step, bool next, ref bool cancel) =>
            {
                if (!next && thread != null && thread.IsAlive)
                {
                    drive.fileSystem.Cancel();
                }
            };
            Disposed += (s, e) => timer.Dispose();
        }

        public override void ShowStep()
        {
            GetWizard().wizardControl.btnNext.Enabled = false;
            base.ShowStep();
            var fileSystem = drive.fileSystem;
            pbScan.Value = 0;
            lblScan.Text = "Scanning " + drive.GetDriveName() + "...";
            thread = new Thread(() =>
            {
                try
                {
                    fileSystem.FastScan();
                }
                catch (Exception exc)
                {
                    Log.Write(exc);
                }
            });
            thread.IsBackground = true;
            thread.Start();
            timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            pbScan.Value = Math.Max(0, Math.Min(100, drive.fileSystem.Progress));
            if (!thread.IsAlive)
            {
                timer.Stop();
                if (!Visible)
                {
                    return;
                }
                pbScan.Value = 100;
                lblScan.Text = String.Format("Done: {0} files found.", drive.fileSystem.Files);
                GetWizard().wizardControl.btnNext.Enabled = true;
            }
        }
    }
}
