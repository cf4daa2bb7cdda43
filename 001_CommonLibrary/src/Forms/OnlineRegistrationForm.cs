using System;
using System.Windows.Forms;

namespace CommonLibrary.Forms
{
    /// <summary>
    /// Sends an activation code to the vendor's activation service and registers the licence it
    /// answers with, if that verifies.
    /// </summary>
    public class OnlineRegistrationForm : Form
    {
        public OnlineRegistrationForm()
        {
            throw new NotImplementedException();
        }
    }
}
