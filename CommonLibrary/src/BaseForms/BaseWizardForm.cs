using System.Windows.Forms;
using CommonLibrary.Classes;
using CommonLibrary.Components;

namespace CommonLibrary.BaseForms
{
    /// <summary>
    /// A window holding one wizard. The program hands its public key for licences to
    /// ProgrammSettingsRSAKey.
    /// </summary>
    public class BaseWizardForm : Form
    {
        public ucWizard Wizard { get; private set; }

        public string ProgrammSettingsRSAKey
        {
            get { return RSA.PublicKey; }
            set { RSA.PublicKey = value; }
        }

        public BaseWizardForm()
        {
            Wizard = new ucWizard { Dock = DockStyle.Fill };
            Controls.Add(Wizard);
            ProgrammInfo.Instance = new ProgrammInfo(GetType().Assembly);
        }
    }
}
