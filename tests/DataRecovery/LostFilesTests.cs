using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonLibrary.Components.Explorer.Tree;
using DataRecovery;
using DataRecovery.Classes;
using DataRecovery.Classes.Enums;
using DataRecovery.Forms.Recovery;
using DataRecovery.Steps;
using Xunit;

namespace Tests.LostFiles
{
    public class LostFilesTests
    {
        private static readonly string Dir = Path.Combine(Ui.Home, "lost");
        private static readonly byte[] Deleted = Picture(Color.Red);
        private static readonly string Image = MakeImage();

        private static byte[] Picture(Color color)
        {
            using (var bmp = new Bitmap(40, 30))
            using (var ms = new MemoryStream())
            {
                Graphics.FromImage(bmp).Clear(color);
                bmp.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        private static void Run(string exe, string args)
        {
            var p = Process.Start(new ProcessStartInfo(exe, args) { UseShellExecute = false });
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
        }

        /// <summary>
        /// A FAT disk without a partition table: DCIM holds pic.png, big.bin (over the trial's
        /// limit), the deleted del.png and SUB with sub.png.
        /// </summary>
        private static string MakeImage()
        {
            Directory.CreateDirectory(Dir);
            var img = Path.Combine(Dir, "disk.img");
            File.WriteAllBytes(Path.Combine(Dir, "pic.png"), Picture(Color.Blue));
            File.WriteAllBytes(Path.Combine(Dir, "del.png"), Deleted);
            File.WriteAllBytes(Path.Combine(Dir, "sub.png"), Picture(Color.Green));
            var big = new byte[1536 * 1024];
            new Random(1).NextBytes(big);
            File.WriteAllBytes(Path.Combine(Dir, "big.bin"), big);
            Run("mkfs.vfat", "-C " + img + " 8192");
            Run("mmd", "-i " + img + " ::/DCIM ::/DCIM/SUB");
            foreach (var f in new[] { "pic.png", "del.png", "big.bin" })
            {
                Run("mcopy", "-i " + img + " " + Path.Combine(Dir, f) + " ::/DCIM/" + f);
            }
            Run("mcopy", "-i " + img + " " + Path.Combine(Dir, "sub.png") + " ::/DCIM/SUB/sub.png");
            Run("mdel", "-i " + img + " ::/DCIM/del.png");
            return img;
        }

        /// <summary>
        /// Lost files, the drive, the scan, the results, through MainForm's wiring.
        /// </summary>
        private static StepLostFileResult OpenResults(MainForm form)
        {
            Environment.SetEnvironmentVariable("DATARECOVERY_DISKS", Image);
            MainForm.ProgrammMode = ProgrammMode.LostRecovery;
            Ui.Next(form);
            Ui.Next(form);
            var drives = form.stepDrives;
            Assert.Same(drives, form.Wizard.CurrentStep);
            Assert.False(form.Wizard.wizardControl.btnNext.Enabled);
            var item = drives.lvDrives.Items.Cast<ListViewItem>().Single();
            item.Selected = true;
            Ui.Next(form);
            Assert.Same(form.stepFastScan, form.Wizard.CurrentStep);
            Assert.True(Ui.WaitFor(() => form.Wizard.wizardControl.btnNext.Enabled));
            Ui.Next(form);
            Assert.Same(form.stepResult, form.Wizard.CurrentStep);
            return form.stepResult;
        }

        private static TreeNodeAdv Find(StepLostFileResult step, Func<LostFileResultNode, bool> match)
        {
            foreach (var n in step.tree.AllNodes.ToList())
            {
                var node = (LostFileResultNode)n.Tag;
                if (!node.FileName.Equals("SUB", StringComparison.OrdinalIgnoreCase)) n.Expand();
            }
            return step.tree.AllNodes.First(n => match((LostFileResultNode)n.Tag));
        }

        private static Func<LostFileResultNode, bool> Named(string name)
        {
            return n => n.FileName.Equals(name, StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public void ResultsShowTheFoldersAndPreviewAPicture()
        {
            Ui.Run(() =>
            {
                var step = OpenResults(Ui.StartMainForm());
                var root = (LostFileResultNode)step.tree.AllNodes.First().Tag;
                Assert.Null(root.Parent);
                Assert.NotEmpty(root.Nodes);
                Find(step, Named("DCIM"));
                step.tree.SelectedNode = Find(step, Named("pic.png"));
                Assert.True(Ui.WaitFor(() => Descendants(step.preview).OfType<PictureBox>().Any(p => p.Image != null && p.Image.Width == 40)));
            });
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control c)
        {
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Descendants(x)));
        }

        [Fact]
        public void RecoverWritesCheckedFilesAndSkipsBigOnesInTrial()
        {
            Ui.Run(() =>
            {
                var step = OpenResults(Ui.StartMainForm());
                var dcim = (LostFileResultNode)Find(step, Named("DCIM")).Tag;
                var pic = (LostFileResultNode)Find(step, Named("pic.png")).Tag;
                Check(step, dcim, CheckState.Checked);
                Assert.All(dcim.Nodes, n => Assert.Equal(CheckState.Checked, n.CheckState));
                Check(step, pic, CheckState.Unchecked);
                Assert.Equal(CheckState.Indeterminate, dcim.CheckState);
                Assert.Equal(CheckState.Indeterminate, dcim.Parent.CheckState);

                var target = Path.Combine(Dir, "out" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(target);
                RecoverySettings.GetSettings().RecoveryFolder = target;
                string[] report = null;
                Ui.OnDialog<frmRecoveryPath>(f => f.AcceptButton.PerformClick(), () =>
                    Ui.OnDialog<frmRecovery>(f =>
                    {
                        Assert.True(Ui.WaitFor(() => f.lbResult.Items.Count == 3));
                        report = f.lbResult.Items.Cast<string>().ToArray();
                    }, () => step.btnRecover.PerformClick()));
                var written = Directory.GetFiles(target, "*", SearchOption.AllDirectories);
                Assert.Equal(2, written.Length);
                Assert.Contains(written, f => File.ReadAllBytes(f).SequenceEqual(Deleted));
                Assert.Contains(written, f => f.EndsWith(Path.Combine("SUB", "sub.png"), StringComparison.OrdinalIgnoreCase));
                Assert.Contains(report, l => l.ToLower().Contains("big.bin") && l.Contains("not recovered"));
            });
        }

        private static void Check(StepLostFileResult step, LostFileResultNode node, CheckState state)
        {
            node.CheckState = state;
            step.model.ChangeNodeCheck(node);
        }
    }
}
