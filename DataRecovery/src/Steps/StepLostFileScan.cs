/*
 * Runs the drive's fast scan as soon as the page is shown, with progress in a bar and a label
 * above it. The base class supplies the bar, the label, drive and RunScan. ScanDone reports the
 * number of files found and enables Next.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DataRecovery.Steps
{
    /// <summary>
    /// Runs the fast scan of drive when shown; Next once it is done, Back cancels it.
    /// </summary>
    public class StepLostFileScan : DriveScanStep
    {
        public StepLostFileScan()
        {
            pbScan.Dock = DockStyle.Top;
            pbScan.Height = 24;
            lblScan.Dock = DockStyle.Top;
            lblScan.Height = 30;
            lblScan.TextAlign = ContentAlignment.MiddleLeft;
            // Both dock to the top, so the label, added last, sits above the bar.
            Controls.Add(pbScan);
            Controls.Add(lblScan);
        }

        public override void ShowStep()
        {
            base.ShowStep();
            lblScan.Text = "Scanning " + drive.GetDriveName() + "...";
            // A scan starts on each show of the page.
            RunScan(drive.fileSystem.FastScan);
        }

        protected override void ScanDone()
        {
            // Fills the bar whatever value it last had.
            pbScan.Value = 100;
            lblScan.Text = String.Format("Done: {0} files found.", drive.fileSystem.Files);
            GetWizard().wizardControl.btnNext.Enabled = true;
        }
    }
}
