using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CommonLibrary.Components.Settings;

namespace CommonLibrary.Forms
{
    /// <summary>
    /// A dialog hosting settings pages: each is loaded when it opens and saved on OK.
    /// </summary>
    public class SettingsForm : Form
    {
        public readonly Button btnOk, btnCancel;
        private readonly BaseSettingsControl[] controls;

        public SettingsForm(params BaseSettingsControl[] controls)
        {
            // Pages are shown in Index order; the first one gives the title and icon.
            this.controls = controls.OrderBy(c => c.Index).ToArray();
            var first = this.controls.FirstOrDefault();
            Text = first == null ? "" : first.FormTitle;
            if (first != null && first.Ico is Bitmap)
            {
                Icon = Icon.FromHandle(((Bitmap)first.Ico).GetHicon());
            }
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            btnOk = new Button { Text = Strings.BUTTON_OK, DialogResult = DialogResult.OK };
            btnCancel = new Button { Text = Strings.BUTTON_CANCEL, DialogResult = DialogResult.Cancel };
            btnOk.Click += (s, e) => Array.ForEach(this.controls, c => c.Save());
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            // The flow runs right to left: Cancel, added first, sits at the right edge, with OK to
            // its left.
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOk);
            // At least 300 by 100; with no pages the host is an empty tab control and the title is
            // empty.
            var size = new Size(300, 100);
            // One page fills the dialog; several get a tab each.
            Control host = this.controls.Length == 1 ? (Control)this.controls[0] : new TabControl();
            foreach (var control in this.controls)
            {
                size = new Size(Math.Max(size.Width, control.Width), Math.Max(size.Height, control.Height));
                control.Dock = DockStyle.Fill;
                if (host is TabControl)
                {
                    var page = new TabPage(control.Title);
                    page.Controls.Add(control);
                    host.Controls.Add(page);
                }
            }
            host.Dock = DockStyle.Fill;
            // The 16 and 32 pixels leave room around the largest page for the tab control's
            // borders and strip.
            ClientSize = new Size(size.Width + (host is TabControl ? 16 : 0), size.Height + buttons.Height + (host is TabControl ? 32 : 0));
            // Fill is added before the Bottom panel, so the panel docks first and the host takes
            // what is left.
            Controls.Add(host);
            Controls.Add(buttons);
        }

        protected override void OnLoad(EventArgs e)
        {
            // Pages are filled before other Load handlers run.
            Array.ForEach(controls, c => c.Load());
            base.OnLoad(e);
        }
    }
}
