/*
 * Wizard page where the user picks how blocks that fail to read are handled. Choosing a preset
 * fills three numeric fields, which can then be edited. GetPreset builds a CopyDamagedPreset from
 * the current field values and the list's text. The presets range from no retries with 16 blocks
 * skipped to 10 retries, 500 ms apart, with 1 block skipped.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonLibrary.Components.Steps;
using DataRecovery.Classes;
using Extractor.HardDrive;

namespace DataRecovery.Steps
{
    /// <summary>
    /// How the copy from a damaged drive treats blocks that fail to read.
    /// </summary>
    public class StepCopyDamagedSettings : ucStep
    {
        public readonly ListBox lbPresets;
        public readonly NumericUpDown nudRetryCount, nudPause, nudSkipBlockCount;

        /// <summary>
        /// Reads the fields rather than the selected preset, so edits made after choosing a preset
        /// take effect.
        /// </summary>
        public CopyDamagedPreset GetPreset()
        {
            return new CopyDamagedPreset
            {
                Name = lbPresets.Text,
                RetryCount = (int)nudRetryCount.Value,
                Pause = (int)nudPause.Value,
                SkipBlockCount = (int)nudSkipBlockCount.Value
            };
        }

        public StepCopyDamagedSettings()
        {
            var names = Strings.STEPCOPYDAMAGED_PRESETS.Split('|');
            lbPresets = new ListBox { Location = new Point(20, 20), Size = new Size(480, 60) };
            // Preset names come from one '|'-separated string, in list order.
            lbPresets.Items.Add(new CopyDamagedPreset { Name = names[0], RetryCount = 0, Pause = 0, SkipBlockCount = 16 });
            lbPresets.Items.Add(new CopyDamagedPreset { Name = names[1], RetryCount = 3, Pause = 100, SkipBlockCount = 4 });
            lbPresets.Items.Add(new CopyDamagedPreset { Name = names[2], RetryCount = 10, Pause = 500, SkipBlockCount = 1 });
            lbPresets.SelectedIndexChanged += lbPresets_SelectedIndexChanged;
            Controls.Add(lbPresets);
            nudRetryCount = AddValue(Strings.STEPCOPYDAMAGED_RETRY, 100, 0, 100);
            nudPause = AddValue(Strings.STEPCOPYDAMAGED_PAUSE, 130, 0, 60000);
            // Minimum 1, so a failed block always writes at least itself.
            nudSkipBlockCount = AddValue(Strings.STEPCOPYDAMAGED_SKIP, 160, 1, 100000);
            // Selecting the middle preset runs the handler, which fills the fields, so the numeric
            // controls must exist before this line.
            lbPresets.SelectedIndex = 1;
        }

        private NumericUpDown AddValue(string text, int top, int min, int max)
        {
            var nud = new NumericUpDown { Location = new Point(380, top), Width = 120, Minimum = min, Maximum = max };
            Controls.Add(new Label { Text = text, Location = new Point(20, top + 2), Size = new Size(350, 20) });
            Controls.Add(nud);
            return nud;
        }

        private void lbPresets_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Null when the selection is cleared; the fields then keep their values.
            var preset = (CopyDamagedPreset)lbPresets.SelectedItem;
            if (preset != null)
            {
                nudRetryCount.Value = preset.RetryCount;
                nudPause.Value = preset.Pause;
                nudSkipBlockCount.Value = preset.SkipBlockCount;
            }
        }
    }
}
