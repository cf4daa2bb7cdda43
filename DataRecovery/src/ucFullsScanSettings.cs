/*
 * A settings page that chooses between scanning every cluster and checking every sector, stored as
 * the FullScanSectors flag on the shared Settings object. The constructor fills the captions,
 * title and icon from localized resources and hooks up both radio buttons. Load copies the flag
 * into the buttons, and each button's CheckedChanged handler writes it back.
 */
using System;
using System.Windows.Forms;
using CommonLibrary.Components.Settings;
using CommonLibrary.BaseClasses;

namespace DataRecovery
{
    public partial class ucFullsScanSettings : BaseSettingsControl
    {
        public ucFullsScanSettings()
        {
            InitializeComponent();

            FormTitle = DataRecovery.Strings.STEPRAWFILES_SETTINGS_TITLEDES;
            Title = FormTitle;
            Ico = DataRecovery.Properties.Resources.RawRecovery;
            Index = 2;

            rbEverySector.Text = DataRecovery.Strings.STEPRAWFILES_SETTINGS_RB1;
            rbEveryClaster.Text = DataRecovery.Strings.STEPRAWFILES_SETTINGS_RB2;
            lblRb1Des.Text = DataRecovery.Strings.STEPRAWFILES_SETTINGS_RB1DES;
            lblRb2Des.Text = DataRecovery.Strings.STEPRAWFILES_SETTINGS_RB2DES;

            rbEveryClaster.CheckedChanged += new EventHandler(RbEveryClaster_CheckedChanged);
            rbEverySector.CheckedChanged += new EventHandler(RbEverySector_CheckedChanged);
        }

        override public void Load()
        {
            // False selects the cluster option and true the sector option; setting Checked here
            // also fires the handlers, which write the same value back.
            if (!Settings.GetSettings().FullScanSectors)
                rbEveryClaster.Checked = true;
            else 
                rbEverySector.Checked = true;

            base.Load();
        }

        private void RbEverySector_CheckedChanged(object sender, EventArgs e)
        {
            // Switching between the radio buttons fires both handlers, one for the unchecked
            // button and one for the checked one. Both set the flag to the same value, so their
            // order does not matter.
            if (rbEverySector.Checked)
                Settings.GetSettings().FullScanSectors = true;
            else
                Settings.GetSettings().FullScanSectors = false;
        }

        private void RbEveryClaster_CheckedChanged(object sender, EventArgs e)
        {
            if (rbEveryClaster.Checked)
                Settings.GetSettings().FullScanSectors = false;
            else
                Settings.GetSettings().FullScanSectors = true;
        }
    }
}
