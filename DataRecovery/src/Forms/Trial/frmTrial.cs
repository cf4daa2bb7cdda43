/*
 * Dialog that shows the trial terms and offers activation, the purchase page or going on with the
 * trial. The terms fill Strings.FORMTRIAL_TITLE with Limitation.ld, Limitation.ls as a size and
 * Limitation.LeftDays, then add the buy link. Activate opens the online registration form and
 * closes this dialog only if RSA.isRegistered is true once the registration form has closed.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using CommonLibrary.Classes;
using CommonLibrary.Components;
using CommonLibrary.Forms;
using CommonLibrary.Helpers;
using LogLibrary;

namespace DataRecovery.Forms.Trial
{
    /// <summary>
    /// The trial terms, with Activate, Buy and Continue.
    /// </summary>
    public class frmTrial : Form
    {
        public frmTrial()
        {
            Text = ConstantsDefenitions.PROGRAMM_NAME;
            ClientSize = new Size(440, 190);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            var terms = new ucWrapLabel
            {
                Dock = DockStyle.Top,
                Padding = new Padding(15),
                Text = String.Format(Strings.FORMTRIAL_TITLE, Limitation.ld, Utils.SizeToStr(Limitation.ls), Limitation.LeftDays) + "\n\n" + Strings.FORMTRIAL_WLACTIVATION + "\n" + UrlHelper.GetUrl(UrlHelper.UrlType.Buy)
            };
            var btnActivate = new Button { Name = "btnActivate", Text = Strings.STEPREGISTRATION_BTNACTIVATE, Location = new Point(15, 150), Size = new Size(100, 26) };
            var btnBuy = new Button { Name = "btnBuy", Text = Strings.FORMTRIAL_BTNBUY, Location = new Point(121, 150), Size = new Size(100, 26) };
            // Continue closes the dialog with DialogResult.Cancel.
            var btnContinue = new Button { Name = "btnContinue", Text = Strings.FORMTRIAL_BTNCONTINUE, Location = new Point(325, 150), Size = new Size(100, 26), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { terms, btnActivate, btnBuy, btnContinue });
            // Both Enter and Escape mean Continue.
            AcceptButton = CancelButton = btnContinue;
            btnActivate.Click += (s, e) =>
            {
                using (var frm = new OnlineRegistrationForm())
                {
                    frm.ShowDialog(this);
                }
                // The dialog stays open when registration did not succeed, so the user can retry,
                // buy or continue.
                if (RSA.isRegistered)
                {
                    Close();
                }
            };
            btnBuy.Click += (s, e) =>
            {
                try
                {
                    // Opens the buy URL through the shell; a failure to start it is only logged.
                    Process.Start(UrlHelper.GetUrl(UrlHelper.UrlType.Buy));
                }
                catch (Exception exc) { Log.Write(exc); }
            };
        }
    }
}
