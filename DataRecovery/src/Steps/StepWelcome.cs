/*
 * Builds the first page from four radio buttons, each followed by a wrapped description, one for
 * each ProgrammMode value from 0 to 3. Checking a button writes its mode into
 * MainForm.ProgrammMode. ShowStep checks the button of the current mode and disables Back, since
 * there is no earlier page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonLibrary.Components;
using CommonLibrary.Components.Steps;
using DataRecovery.Classes;
using DataRecovery.Classes.Enums;
using Extractor.HardDrive;

namespace DataRecovery.Steps
{
    /// <summary>
    /// The first page: the four jobs; the choice sets MainForm.ProgrammMode.
    /// </summary>
    public class StepWelcome : ucStep
    {
        /// <summary>
        /// Indexed by the integer value of ProgrammMode.
        /// </summary>
        private readonly RadioButton[] modes = new RadioButton[4];

        public StepWelcome()
        {
            StepTitle = Strings.STEPWELCOME_TITLE;
            StepBottomText = Strings.STEPWELCOME_BOTTOMTEXT;
            string[] titles = { Strings.STEPWELCOME_ACT1_TITLE, Strings.STEPWELCOME_ACT2_TITLE, Strings.STEPWELCOME_ACT3_TITLE, Strings.STEPWELCOME_ACT4_TITLE };
            string[] texts = { Strings.STEPWELCOME_ACT1_DES, Strings.STEPWELCOME_ACT2_DES, Strings.STEPWELCOME_ACT3_DES, Strings.STEPWELCOME_ACT4_DES };
            Padding = new Padding(40, 30, 40, 10);
            // Docked to the top, so the last one added is the topmost.
            for (var i = modes.Length - 1; i >= 0; i--)
            {
                // Index i is cast to the enum, so modes 0 to 3 must follow the order of the title
                // and text arrays.
                var mode = (ProgrammMode)i;
                var rb = new RadioButton { Name = mode.ToString(), Text = titles[i], Dock = DockStyle.Top, Height = 26, Font = new Font(Font, FontStyle.Bold) };
                // CheckedChanged also fires when a button is unchecked; only the checked one
                // writes the mode.
                rb.CheckedChanged += (s, e) =>
                {
                    if (rb.Checked)
                    {
                        MainForm.ProgrammMode = mode;
                    }
                };
                // The description is added before its button, so the button ends up above it.
                Controls.Add(new ucWrapLabel { Text = texts[i], Dock = DockStyle.Top, Padding = new Padding(18, 0, 0, 14) });
                Controls.Add(rb);
                modes[i] = rb;
            }
        }

        public override void ShowStep()
        {
            // Checking a button fires the handler above, which writes the same mode back.
            modes[(int)MainForm.ProgrammMode].Checked = true;
            GetWizard().wizardControl.btnBack.Enabled = false;
            base.ShowStep();
        }
    }
}
