/*
 * Shows one row for each drive that Drive.GetDrives returns, with its name and size, and keeps the
 * picked row's Drive in SelectedDrive. The list view is built in the constructor and filled on the
 * first ShowStep. The selection handler and ShowStep both enable the wizard's Next button only
 * while a drive is picked, so the wizard cannot move on without one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommonLibrary.Components.Steps;
using CommonLibrary.Helpers;
using DataRecovery.Classes;
using Extractor.HardDrive;

namespace DataRecovery.Steps
{
    /// <summary>
    /// Lists the machine's drives; SelectedDrive is the chosen one.
    /// </summary>
    public class StepLostFileDrives : ucStep
    {
        public Drive SelectedDrive { get; private set; }
        public ListView lvDrives;

        public StepLostFileDrives()
        {
            // MultiSelect is off, so at most one row is selected. The image list gets a single
            // icon, at index 0, which every row uses.
            lvDrives = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false, SmallImageList = new ImageList() };
            lvDrives.SmallImageList.Images.Add(Properties.Resources.Hard_Disk_16x16);
            lvDrives.Columns.Add("Drive", 300);
            lvDrives.Columns.Add("Size", 120);
            lvDrives.SelectedIndexChanged += (s, e) =>
            {
                // Each row's Tag holds its Drive, so the selection maps straight back to it.
                // Clearing the selection sets SelectedDrive to null.
                SelectedDrive = lvDrives.SelectedItems.Count > 0 ? (Drive)lvDrives.SelectedItems[0].Tag : null;
                GetWizard().wizardControl.btnNext.Enabled = SelectedDrive != null;
            };
            Controls.Add(lvDrives);
        }

        public override void ShowStep()
        {
            // The list is read once, so going back keeps the choice.
            if (lvDrives.Items.Count == 0)
            {
                foreach (var drive in Drive.GetDrives())
                {
                    lvDrives.Items.Add(new ListViewItem(new[] { drive.GetDriveName(), Utils.SizeToStr((long)drive.Size) }, 0) { Tag = drive });
                }
            }
            // Set on every show, because another step may have left Next in a different state.
            GetWizard().wizardControl.btnNext.Enabled = SelectedDrive != null;
            base.ShowStep();
        }
    }
}
