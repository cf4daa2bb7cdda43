using System;
using System.Windows.Forms;

namespace DataRecovery.Forms
{
    /// <summary>
    /// A small "please wait" window.
    /// </summary>
    public class WaitForm : Form
    {
        public WaitForm()
        {
            throw new NotImplementedException();
        }
    }
}
