using System.Drawing;
using System.Windows.Forms;

namespace CommonLibrary.Components.Settings
{
    /// <summary>
    /// A page of settings shown in the settings dialog: Load when it opens, Save on OK.
    /// </summary>
    public class BaseSettingsControl : UserControl, IBaseSettingsControl
    {
        public string FormTitle { get; set; }
        public string Title { get; set; }
        public Image Ico { get; set; }
        public int Index { get; set; }

        public new virtual void Load()
        {
        }

        public virtual void Save()
        {
        }
    }
}
