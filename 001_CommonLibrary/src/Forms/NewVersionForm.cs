using System;
using System.Windows.Forms;

namespace CommonLibrary.Forms
{
    /// <summary>
    /// Tells of a new version; Skip stores it in VersionSettings.SkipVersion.
    /// </summary>
    public class NewVersionForm : Form
    {
        public NewVersionForm(string version)
        {
            throw new NotImplementedException();
        }
    }
}
