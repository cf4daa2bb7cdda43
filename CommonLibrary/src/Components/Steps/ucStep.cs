using System.Windows.Forms;
using CommonLibrary.Components.Wizard;

namespace CommonLibrary.Components.Steps
{
    /// <summary>
    /// A page of the wizard. The wizard finds pages by Name and moves to NextStep or BackStep
    /// after the BeforeStepChange handlers ran and none of them cancelled.
    /// </summary>
    public class ucStep : UserControl
    {
        public delegate void BeforeStepChangeEventHandler(ucStep step, bool next, ref bool cancel);

        public event BeforeStepChangeEventHandler BeforeStepChange;

        public string NextStep { get; set; }
        public string BackStep { get; set; }
        public string StepTitle { get; set; }
        public string StepTitleDescription { get; set; }
        public string StepBottomText { get; set; }
        public bool ShowBottomLine { get; set; } = true;
        public ucWizardVerticalSplash.SplashType SplashType { get; set; } = ucWizardVerticalSplash.SplashType.Normal;

        /// <summary>
        /// Whether the page's own controls take input.
        /// </summary>
        public bool IsEnable
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        public ucStep()
        {
            Padding = new Padding(10);
        }

        /// <summary>
        /// Called by the wizard each time the page is shown, after it enabled Back and Next.
        /// Overrides set the buttons first, then call this, which shows the page's texts.
        /// </summary>
        public virtual void ShowStep()
        {
            var wizard = GetWizard();
            if (wizard != null)
            {
                wizard.UpdateStepTexts(this);
            }
        }

        /// <summary>
        /// The wizard that holds this page, or null before it was added to one.
        /// </summary>
        public ucWizard GetWizard()
        {
            var parent = Parent;
            while (parent != null && !(parent is ucWizard))
            {
                parent = parent.Parent;
            }
            return (ucWizard)parent;
        }

        /// <summary>
        /// Raises BeforeStepChange; true when the change may go on.
        /// </summary>
        internal bool OnBeforeStepChange(bool next)
        {
            var cancel = false;
            if (BeforeStepChange != null)
            {
                BeforeStepChange(this, next, ref cancel);
            }
            return !cancel;
        }
    }
}
