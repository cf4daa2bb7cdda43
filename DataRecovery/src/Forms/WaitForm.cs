/*
 * A fixed tool window with no control box and a single centred "Please wait..." label, so the user
 * cannot close it from its title bar; the code showing it must close it.
 */
using System;
using System.Drawing;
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
            Text = "DataRecovery";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(220, 60);
            ShowInTaskbar = false;
            ControlBox = false;
            Controls.Add(new Label { Text = "Please wait...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        }
    }
}
