using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using CommonLibrary.Classes;
using CommonLibrary.Helpers;

namespace CommonLibrary.Forms
{
    /// <summary>
    /// Sends an activation code to the vendor's activation service and registers the licence it
    /// answers with, if that verifies.
    /// </summary>
    public class OnlineRegistrationForm : Form
    {
        private readonly TextBox txtCode = new TextBox { Name = "txtCode", Location = new Point(12, 32), Width = 360 };
        private readonly Button btnActivate = new Button { Name = "btnActivate", Text = Strings.ONREGFORM_ACTIVATE, Location = new Point(216, 100), Size = new Size(75, 26) };
        private readonly Label lblStatus = new Label { Name = "lblStatus", Location = new Point(12, 60), Size = new Size(360, 36), ForeColor = Color.DarkRed };

        public OnlineRegistrationForm()
        {
            Text = Strings.ONREGFORM_TITLE;
            ClientSize = new Size(384, 138);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            var btnClose = new Button { Text = Strings.BUTTON_CLOSE, Location = new Point(297, 100), Size = new Size(75, 26), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { new Label { Text = Strings.ONREGFORM_CODE, Location = new Point(12, 12), AutoSize = true }, txtCode, lblStatus, btnActivate, btnClose });
            AcceptButton = btnActivate;
            CancelButton = btnClose;
            btnActivate.Click += btnActivate_Click;
        }

        private async void btnActivate_Click(object sender, EventArgs e)
        {
            // Off while the request runs, so a second click cannot send the code again.
            btnActivate.Enabled = false;
            lblStatus.Text = "";
            try
            {
                string answer;
                using (var wc = new WebClient())
                {
                    wc.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    // Trimmed and escaped as a form field; an empty code is still sent, and the
                    // answer decides.
                    answer = await wc.UploadStringTaskAsync(UrlHelper.GetUrl(UrlHelper.UrlType.Activation), "code=" + Uri.EscapeDataString(txtCode.Text.Trim()));
                }
                // The awaited call resumes on the UI thread, so the controls are set directly
                // here.
                if (RSA.Register(answer))
                {
                    MessageBox.Show(this, Strings.ONREGFORM_DONE, Text);
                    // Setting DialogResult closes the dialog; the return leaves the button
                    // disabled.
                    DialogResult = DialogResult.OK;
                    return;
                }
                lblStatus.Text = Strings.ONREGFORM_INVALID;
            }
            catch (WebException exc)
            {
                var why = exc.Message;
                if (exc.Response != null)
                {
                    // An error reply carries the service's reason in its body, shown in place of
                    // the exception message.
                    using (var reader = new StreamReader(exc.Response.GetResponseStream()))
                    {
                        why = reader.ReadToEnd().Trim();
                    }
                }
                lblStatus.Text = String.Format(Strings.ONREGFORM_FAILED, why);
            }
            btnActivate.Enabled = true;
        }
    }
}
