using System;
using System.Threading;
using System.Windows.Forms;
using CommonLibrary.Components.Steps;
using Extractor.HardDrive;
using LogLibrary;

namespace DataRecovery.Steps
{
    /// <summary>
    /// A page that scans drive off the UI thread, with a progress bar fed by the file system's
    /// Progress; Back cancels the scan.
    /// </summary>
    public abstract class DriveScanStep : ucStep
    {
        public Drive drive;
        protected readonly ProgressBar pbScan = new ProgressBar();
        protected readonly Label lblScan = new Label();
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
        private Thread thread;

        protected DriveScanStep()
        {
            timer.Tick += timer_Tick;
            BeforeStepChange += (ucStep step, bool next, ref bool cancel) =>
            {
                if (!next && thread != null && thread.IsAlive && drive.fileSystem != null)
                {
                    drive.fileSystem.Cancel();
                }
            };
            Disposed += (s, e) => timer.Dispose();
        }

        /// <summary>
        /// Runs scan on its own thread, Next disabled; ScanDone follows once it ended, if the page
        /// is still shown.
        /// </summary>
        protected void RunScan(Action scan)
        {
            GetWizard().wizardControl.btnNext.Enabled = false;
            pbScan.Value = 0;
            thread = new Thread(() =>
            {
                try
                {
                    scan();
                }
                catch (Exception exc)
                {
                    Log.Write(exc);
                }
            }) { IsBackground = true };
            thread.Start();
            timer.Start();
        }

        protected abstract void ScanDone();

        private void timer_Tick(object sender, EventArgs e)
        {
            pbScan.Value = Math.Max(0, Math.Min(100, drive.fileSystem == null ? 0 : drive.fileSystem.Progress));
            if (!thread.IsAlive)
            {
                timer.Stop();
                if (Visible)
                {
                    ScanDone();
                }
            }
        }
    }
}
