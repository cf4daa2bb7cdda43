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
            global::CommonLibrary.Classes.TrialSettings.GetSettings().FirstRun = DateTime.Today;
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

        /// <summary>
        /// Expands the tree breadth first, SUB excepted, until a node matches.
        /// </summary>
        private static LostFileResultNode Find(StepLostFileResult step, Func<LostFileResultNode, bool> match)
        {
            var queue = new System.Collections.Generic.Queue<object>(new[] { step.tree.AllNodes.First().Tag });
            while (queue.Count > 0)
            {
                var node = (LostFileResultNode)queue.Dequeue();
                if (match(node)) return node;
                if (Named("SUB")(node)) continue;
                step.tree.FindNodeByTag(node).Expand();
                foreach (var child in node.Nodes) queue.Enqueue(child);
            }
            return null;
        }

        /// <summary>
        /// Clicks the node's check box: the row is found by clicking rows past their controls.
        /// </summary>
        private static void Check(StepLostFileResult step, LostFileResultNode node)
        {
            var level = 0;
            for (var p = node.Parent; p != null; p = p.Parent) level++;
            for (var row = 0; ; row++)
            {
                Click(step.tree, row, 2000);
                if (step.tree.SelectedNode.Tag == node) { Click(step.tree, row, (level + 1) * 16 + 5); return; }
            }
        }

        private static void Click(TreeExplorer tree, int row, int x)
        {
            typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(tree, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, row * tree.RowHeight + tree.RowHeight / 2, 0) });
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
                Assert.NotNull(Find(step, Named("DCIM")));
                step.tree.SelectedNode = step.tree.FindNodeByTag(Find(step, Named("pic.png")));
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
                var dcim = Find(step, Named("DCIM"));
                var pic = Find(step, Named("pic.png"));
                Check(step, dcim);
                Assert.Equal(4, dcim.Nodes.Count);
                Assert.All(dcim.Nodes, n => Assert.Equal(CheckState.Checked, n.CheckState));
                Check(step, pic);
                Assert.Equal(CheckState.Indeterminate, dcim.CheckState);
                Assert.Equal(CheckState.Indeterminate, dcim.Parent.CheckState);

                var target = Path.Combine(Dir, "out" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(target);
                RecoverySettings.GetSettings().RecoveryFolder = target;
                string[] report = null;
                Ui.OnDialog<frmRecoveryPath>(f => f.AcceptButton.PerformClick(), () =>
                    Ui.OnDialog<frmRecovery>(f =>
                    {
                        Assert.True(Ui.WaitFor(() => f.Controls.OfType<Button>().Single().Text == "Close"));
                        report = f.lbResult.Items.Cast<string>().ToArray();
                    }, () => step.btnRecover.PerformClick()));
                var written = Directory.GetFiles(target, "*", SearchOption.AllDirectories);
                Assert.Equal(2, written.Length);
                Assert.Contains(written, f => File.ReadAllBytes(f).SequenceEqual(Deleted));
                Assert.Contains(written, f => f.EndsWith(Path.Combine("SUB", "sub.png"), StringComparison.OrdinalIgnoreCase));
                Assert.Contains(report, l => l.ToLower().Contains("big.bin") && l.Contains("not recovered"));
            });
        }
    }
}
