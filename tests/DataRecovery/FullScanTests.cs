/*
 * Runs the image-recovery wizard end to end on a reformatted FAT12 image. On the file types page
 * jpg is unchecked, and the full-scan settings dialog switches to sector scanning and saves that
 * choice. The results page then groups what was found by type. ReformattedImage builds the image
 * and then writes one more png at a byte offset. The assertions rely on sector scanning to find
 * that png and on jpg being left out.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonLibrary.Classes;
using CommonLibrary.Components.Explorer.Tree;
using CommonLibrary.Forms;
using DataRecovery.Classes;
using DataRecovery.Classes.Enums;
using Xunit;
using MainForm = DataRecovery.MainForm;
using Settings = DataRecovery.Settings;
using Strings = DataRecovery.Strings;

namespace Tests
{
    public class FullScanTests : IDisposable
    {
        /// <summary>
        /// One folder per instance under Ui.Home, removed with all its contents in Dispose.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Ui.Home, "full-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// A FAT12 image with 2 KB clusters whose pictures were put on it before it was formatted
        /// again, and one more picture written half a cluster past a cluster's start.
        /// </summary>
        private string ReformattedImage()
        {
            foreach (var f in new[] { "a.png", "b.gif", "c.jpg", "d.png" })
            {
                // Adding the first letter's char code to 30 gives each picture its own width.
                Disk.Picture(dir, f, f.EndsWith("png") ? ImageFormat.Png : f.EndsWith("gif") ? ImageFormat.Gif : ImageFormat.Jpeg, 30 + f[0]);
            }
            var img = Disk.Make(dir, "truncate -s 4M $i; mkfs.vfat -F 12 -s 4 $i; mcopy -i $i a.png b.gif c.jpg ::/; mkfs.vfat -F 12 -s 4 $i");
            var b = File.ReadAllBytes(img);
            // Reads the boot sector: bytes per sector at 11, reserved sectors at 14, FAT count at
            // 16, sectors per FAT at 22 and root entries at 17, 32 bytes each; the data area
            // starts after the reserved sectors, the FATs and the root directory.
            int bps = BitConverter.ToUInt16(b, 11), dataStart = (BitConverter.ToUInt16(b, 14) + b[16] * BitConverter.ToUInt16(b, 22)) * bps + BitConverter.ToUInt16(b, 17) * 32;
            // 100 clusters of 2048 bytes into the data area, plus 1024 bytes, so d.png begins
            // halfway into a cluster.
            Disk.Make(dir, "dd if=d.png of=$i bs=1 seek=" + (dataStart + 2048 * 100 + 1024) + " conv=notrunc");
            return img;
        }

        [Fact]
        public void ImageFullScanFindsTheCheckedTypesByTheSavedMode()
        {
            Ui.Run(() =>
            {
                var img = ReformattedImage();
                TrialSettings.GetSettings().FirstRun = DateTime.Today;
                // Starts from cluster scanning so that the dialog below has a setting to change.
                Settings.GetSettings().FullScanSectors = false;
                MainForm.ProgrammMode = ProgrammMode.ImageRecovery;
                var form = Ui.StartMainForm();
                Ui.Next(form);
                Ui.Next(form);
                form.stepImage.tbFilePath.Text = img;
                Ui.Next(form);
                Assert.Same(form.stepRawType, form.Wizard.CurrentStep);

                var types = Ui.Find<TreeExplorer>(form.stepRawType).Single();
                var jpg = types.AllNodes.Select(n => (Node)n.Tag).Single(n => n.Text == "jpg");
                types.FindNodeByTag(jpg.Parent).Expand();
                // Column 2 of the row holds the check box, and clicking it clears jpg.
                Ui.ClickCheckBox(types, jpg, 2);
                Assert.Equal(CheckState.Unchecked, jpg.CheckState);
                Ui.Next(form);
                Assert.Same(form.stepFullScan, form.Wizard.CurrentStep);

                var buttons = Ui.Find<Button>(form.stepFullScan).ToList();
                Ui.OnDialog<SettingsForm>(f =>
                {
                    Ui.Find<RadioButton>(f).Single(r => r.Text == Strings.STEPRAWFILES_SETTINGS_RB1).Checked = true;
                    f.btnOk.PerformClick();
                }, () => buttons.Single(x => x.Text == Strings.STEPRAWFILES_BTNSETTINGS).PerformClick());
                // Reload reads the saved settings, so the check shows that the dialog's choice was
                // stored.
                Settings.Reload();
                Assert.True(Settings.GetSettings().FullScanSectors);

                buttons.Single(x => x.Text == Strings.STEPRAWFILES_BTNSTART).PerformClick();
                Assert.True(Ui.WaitFor(() => form.Wizard.wizardControl.btnNext.Enabled));
                Ui.Next(form);
                var result = form.stepResult;
                Assert.Same(result, form.Wizard.CurrentStep);
                Assert.Equal(LostFileResultModel.ModelType.FileTypes, result.modelType);
                var found = result.tree.AllNodes.Select(n => (LostFileResultNode)n.Tag).ToList();
                var pictures = found.Where(n => n.Parent != null && ((LostFileResultNode)n.Parent).FileName == "Images").ToList();
                // Only gif and png remain under Images, because jpg was unchecked.
                Assert.Equal(new[] { "gif", "png" }, pictures.Select(n => n.FileName).OrderBy(n => n));
                // The two png files are a.png and the mid-cluster d.png.
                Assert.Equal(2, pictures.Single(n => n.FileName == "png").Nodes.Count);

                Ui.Next(form);
                Assert.Same(form.stepFinish, form.Wizard.CurrentStep);
            });
        }
    }
}
