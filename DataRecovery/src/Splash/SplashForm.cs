/*
 * Borderless start window showing the program name and a picture. Once shown, it paints itself and
 * then runs the main form's CreateSignatureList and then Init on the UI thread while it stays on
 * screen. It closes even if either call throws, and the exception still propagates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DataRecovery.Splash
{
    /// <summary>
    /// Shown at start: calls the main form's CreateSignatureList and Init, then closes.
    /// </summary>
    public class SplashForm : Form
    {
        private readonly MainForm mainForm;

        public SplashForm(MainForm mainForm)
        {
            this.mainForm = mainForm;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            BackColor = Color.White;
            ClientSize = new Size(480, 300);
            Controls.Add(new Label { Text = ConstantsDefenitions.PROGRAMM_NAME, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(Font.FontFamily, 18, FontStyle.Bold) });
            Controls.Add(new PictureBox { Image = Properties.Resources.LeftSplash_PHOTO, Dock = DockStyle.Left, Width = 164, SizeMode = PictureBoxSizeMode.Zoom });
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Lets the window finish drawing before the long calls block the UI thread.
            Application.DoEvents();
            Refresh();
            try
            {
                mainForm.CreateSignatureList();
                mainForm.Init();
            }
            finally
            {
                Close();
            }
        }
    }
}
