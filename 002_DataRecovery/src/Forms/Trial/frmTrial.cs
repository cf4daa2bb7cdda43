using System;
using System.Windows.Forms;

namespace DataRecovery.Forms.Trial
{
    /// <summary>
    /// The trial terms, with Activate, Buy and Continue.
    /// </summary>
    public class frmTrial : Form
    {
        public frmTrial()
        {
            throw new NotImplementedException();
        }
    }
}
