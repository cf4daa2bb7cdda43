using System;
using System.Windows.Forms;

namespace CommonLibrary.Components.Steps
{
    /// <summary>
    /// The last page: a closing text; Next starts the program again through ReInitApp.
    /// </summary>
    public class ucFinishStep : ucStep
    {
        public event EventHandler ReInitApp;

        public ucFinishStep()
        {
            Controls.Add(new ucWrapLabel { Dock = DockStyle.Top, Padding = new Padding(40, 40, 40, 0), Text = Strings.FINISH_TEXT });
            BeforeStepChange += ucFinishStep_BeforeStepChange;
        }

        private void ucFinishStep_BeforeStepChange(ucStep step, bool next, ref bool cancel)
        {
            if (next && ReInitApp != null)
            {
                // The handler rebuilds the wizard, which shows its first page again.
                cancel = true;
                ReInitApp(this, EventArgs.Empty);
            }
        }
    }
}
