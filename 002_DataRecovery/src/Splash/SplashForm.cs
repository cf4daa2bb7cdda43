using System;
using System.Windows.Forms;

namespace DataRecovery.Splash
{
    /// <summary>
    /// Shown at start: calls the main form's CreateSignatureList and Init, then closes.
    /// </summary>
    public class SplashForm : Form
    {
        public SplashForm(MainForm mainForm)
        {
            throw new NotImplementedException();
        }
    }
}
