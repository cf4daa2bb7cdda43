using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonLibrary.Components.Steps;
using CommonLibrary.Components.Wizard;

namespace CommonLibrary.Components
{
    /// <summary>
    /// The wizard: a splash on the left, the page's head on top, the page, and its bottom text
    /// with the Back and Next buttons.
    /// </summary>
    public class ucWizard : UserControl
    {
        private readonly List<ucStep> steps = new List<ucStep>();
        private ucStep current;
        private readonly ucWizardVerticalSplash splash;
        private readonly ucBufferedPanel head;
        private readonly ucBufferedPanel content;
        private readonly ucBufferedPanel bottom;
        private readonly Label lblBottomText;
        public readonly ucWizardControl wizardControl;

        public Color LeftSplashTopColorNormal { get; set; }
        public Color LeftSplashBottomColorNormal { get; set; }
        public Color LeftSplashTopColorSmall { get; set; }
        public Color LeftSplashBottomColorSmall { get; set; }
        public Image LeftSplashImageBgTile { get; set; }
        public Image LeftSplashImageCenterNormal { get; set; }
        public Image LeftSplashImageBottomSmall { get; set; }
        public Image StepHeadBackgroundImage { get; set; }
        public Color StepHeadColor { get; set; } = Color.White;
        public Color StepHeadTextColor { get; set; } = Color.Black;
        public Color StepHeaderBorderColor { get; set; } = Color.Gray;
        public Color StepControlsBorderColorDark { get; set; } = SystemColors.ControlDark;

        /// <summary>
        /// The page shown now.
        /// </summary>
        public ucStep CurrentStep
        {
            get { return current; }
        }

        public ucWizard()
        {
            content = new ucBufferedPanel { Dock = DockStyle.Fill, Padding = new Padding(1) };
            // The border sits on the outermost pixels; Padding 1 keeps the page inside it.
            content.Paint += (s, e) => e.Graphics.DrawRectangle(new Pen(StepControlsBorderColorDark), 0, 0, content.Width - 1, content.Height - 1);
            head = new ucBufferedPanel { Dock = DockStyle.Top, Height = 64 };
            head.Paint += head_Paint;
            lblBottomText = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(10, 0, 0, 0) };
            wizardControl = new ucWizardControl { Dock = DockStyle.Right };
            wizardControl.btnBack.Click += (s, e) => Navigate(false);
            wizardControl.btnNext.Click += (s, e) => Navigate(true);
            bottom = new ucBufferedPanel { Dock = DockStyle.Bottom, Height = 48 };
            bottom.Paint += bottom_Paint;
            bottom.Controls.Add(lblBottomText);
            // Added after the label, so it is docked first, and the label fills the rest of the
            // bottom panel.
            bottom.Controls.Add(wizardControl);
            splash = new ucWizardVerticalSplash { Dock = DockStyle.Left };
            // Docking starts with the last control added: the splash takes the full left height,
            // bottom and head span the rest, and content fills what remains. Changing this order
            // changes the layout.
            Controls.Add(content);
            Controls.Add(head);
            Controls.Add(bottom);
            Controls.Add(splash);
        }

        /// <summary>
        /// Registers a page; the first one added after creation or Clear is shown at once.
        /// </summary>
        public void AddStep(ucStep step)
        {
            steps.Add(step);
            step.Dock = DockStyle.Fill;
            // Pages stay hidden until navigation shows them.
            step.Visible = false;
            content.Controls.Add(step);
            // The first page is shown at once, with its ShowStep.
            if (current == null)
            {
                ShowStep(step);
            }
        }

        /// <summary>
        /// Removes and disposes every page.
        /// </summary>
        public void Clear()
        {
            // Cleared first, so the next AddStep shows its page.
            current = null;
            foreach (var step in steps)
            {
                content.Controls.Remove(step);
                // Removed pages are disposed and cannot be added again.
                step.Dispose();
            }
            steps.Clear();
        }

        private void Navigate(bool next)
        {
            var step = current;
            // A false result keeps the current page.
            if (step == null || !step.OnBeforeStepChange(next))
            {
                return;
            }
            // Read after the handlers, which may have rewritten it; a handler may also have
            // rebuilt the wizard, in which case the name is looked up among the new pages.
            var name = next ? step.NextStep : step.BackStep;
            // Pages are matched by Name, and the first match wins. A name with no page leaves the
            // wizard where it is.
            var target = steps.Find(s => s.Name == name);
            if (target != null)
            {
                ShowStep(target);
            }
        }

        private void ShowStep(ucStep step)
        {
            // Showing the current page again only refreshes it.
            if (current != null && current != step)
            {
                current.Visible = false;
            }
            current = step;
            step.Visible = true;
            step.BringToFront();
            // Both buttons are enabled before step.ShowStep, so each page disables only what it
            // needs. Back is enabled even on the first page.
            wizardControl.btnBack.Enabled = true;
            wizardControl.btnNext.Enabled = true;
            step.ShowStep();
        }

        /// <summary>
        /// Shows the page's title, description, bottom text and splash.
        /// </summary>
        public void UpdateStepTexts(ucStep step)
        {
            // Texts of a page that is not shown are ignored.
            if (step != current)
            {
                return;
            }
            lblBottomText.Text = step.StepBottomText;
            splash.Type = step.SplashType;
            // A small splash is 48 pixels wide; any other type is 164.
            splash.Width = step.SplashType == ucWizardVerticalSplash.SplashType.Small ? 48 : 164;
            splash.Invalidate();
            head.Invalidate();
            bottom.Invalidate();
        }

        private void head_Paint(object sender, PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(StepHeadColor);
            if (StepHeadBackgroundImage != null)
            {
                // The brush tiles the image from the panel's origin.
                using (var brush = new TextureBrush(StepHeadBackgroundImage))
                {
                    g.FillRectangle(brush, head.ClientRectangle);
                }
            }
            if (current != null)
            {
                using (var bold = new Font(Font, FontStyle.Bold))
                using (var brush = new SolidBrush(StepHeadTextColor))
                {
                    g.DrawString(current.StepTitle ?? "", bold, brush, 15, 12);
                    // The description wraps inside the head, 10 pixels short of its right edge.
                    g.DrawString(current.StepTitleDescription ?? "", Font, brush, new RectangleF(25, 32, head.Width - 35, head.Height - 34));
                }
            }
            using (var pen = new Pen(StepHeaderBorderColor, 2))
            {
                g.DrawLine(pen, 0, head.Height - 1, head.Width, head.Height - 1);
            }
        }

        private void bottom_Paint(object sender, PaintEventArgs e)
        {
            // The line is drawn only when the shown page asks for it.
            if (current != null && current.ShowBottomLine)
            {
                e.Graphics.DrawLine(new Pen(StepControlsBorderColorDark), 10, 0, bottom.Width - 10, 0);
            }
        }
    }
}
