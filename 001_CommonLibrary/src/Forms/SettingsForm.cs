using System;
using System.Windows.Forms;
using CommonLibrary.Components.Settings;

namespace CommonLibrary.Forms
{
    /// <summary>
    /// A dialog hosting settings pages: each is loaded when it opens and saved on OK.
    /// </summary>
    public class SettingsForm : Form
    {
        public SettingsForm(params BaseSettingsControl[] controls)
        {
            throw new NotImplementedException();
        }
    }
}
