using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CommonLibrary.Components.Wizard
{
    /// <summary>
    /// The band on the left of the wizard: the colours and images of the wizard that holds it,
    /// wide with a centred picture (Normal) or narrow with a picture at its foot (Small).
    /// </summary>
    public class ucWizardVerticalSplash : ucBufferedPanel
    {
        public enum SplashType
        {
            Normal,
            Small
        }

        public SplashType Type { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            var wizard = Parent as ucWizard;
            if (wizard == null || Width <= 0 || Height <= 0)
            {
                return;
            }
            var small = Type == SplashType.Small;
            var top = small ? wizard.LeftSplashTopColorSmall : wizard.LeftSplashTopColorNormal;
            var bottom = small ? wizard.LeftSplashBottomColorSmall : wizard.LeftSplashBottomColorNormal;
            using (var brush = new LinearGradientBrush(ClientRectangle, top, bottom, LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }
            if (wizard.LeftSplashImageBgTile != null)
            {
                using (var brush = new TextureBrush(wizard.LeftSplashImageBgTile))
                {
                    e.Graphics.FillRectangle(brush, ClientRectangle);
                }
            }
            var image = small ? wizard.LeftSplashImageBottomSmall : wizard.LeftSplashImageCenterNormal;
            if (image != null)
            {
                var y = small ? Height - image.Height : (Height - image.Height) / 2;
                e.Graphics.DrawImage(image, (Width - image.Width) / 2, y, image.Width, image.Height);
            }
        }
    }

    /// <summary>
    /// The Back and Next buttons of the wizard.
    /// </summary>
    public class ucWizardControl : Panel
    {
        public readonly Button btnBack = new Button { Text = Strings.BUTTON_BACK, Size = new Size(90, 26), Location = new Point(10, 11) };
        public readonly Button btnNext = new Button { Text = Strings.BUTTON_NEXT, Size = new Size(90, 26), Location = new Point(106, 11) };

        public ucWizardControl()
        {
            Width = 210;
            Controls.Add(btnBack);
            Controls.Add(btnNext);
        }
    }
}
