/*
 * Runs the lost-files wizard against one shared FAT image and works the results page: tree
 * browsing, picture preview, preview failure, check boxes and recovery. OpenResults drives
 * MainForm from the welcome page through drive choice and the fast scan to the results. Find walks
 * and expands the result tree, and Check clicks a node's check box after working out its row and
 * indent. The image is built once for the class and used by every test, so a test that moves it
 * must put it back.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonLibrary.Components.Explorer.Tree;
using DataRecovery;
using DataRecovery.Classes;
using DataRecovery.Classes.Enums;
using DataRecovery.Components.Preview;
using DataRecovery.Forms.Recovery;
using DataRecovery.Steps;
using Xunit;

namespace Tests.LostFiles
{
    public class LostFilesTests
    {
        /// <summary>
        /// Static initializers run in the order written, so Dir exists before Deleted and Image are
        /// made in it.
        /// </summary>
        private static readonly string Dir = Directory.CreateDirectory(Path.Combine(Ui.Home, "lost")).FullName;
        /// <summary>
        /// Kept to compare with the recovered copy of the deleted file.
        /// </summary>
        private static readonly byte[] Deleted = Disk.Picture(Dir, "del.png", ImageFormat.Png, 41);
        private static readonly string Image = MakeImage();

        // A FAT disk without a partition table: DCIM holds pic.png, big.bin (over the trial's
        // limit), the deleted del.png and SUB with sub.png.
        private static string MakeImage()
        {
            Disk.Picture(Dir, "pic.png", ImageFormat.Png, 40);
            Disk.Picture(Dir, "sub.png", ImageFormat.Png, 42);
            // 1536 KiB of seeded random bytes.
            var big = new byte[1536 * 1024];
            new Random(1).NextBytes(big);
            File.WriteAllBytes(Path.Combine(Dir, "big.bin"), big);
            // -C creates an 8192 KiB image; del.png is copied and then deleted, so only its data
            // stays.
            return Disk.Make(Dir, "mkfs.vfat -C $i 8192; mmd -i $i ::/DCIM ::/DCIM/SUB; mcopy -i $i pic.png del.png big.bin ::/DCIM; mcopy -i $i sub.png ::/DCIM/SUB; mdel -i $i ::/DCIM/del.png");
        }

        // Lost files, the drive, the scan, the results, through MainForm's wiring.
        private static StepLostFileResult OpenResults()
        {
            // The drives page lists only this image.
            Environment.SetEnvironmentVariable("DATARECOVERY_DISKS", Image);
            global::CommonLibrary.Classes.TrialSettings.GetSettings().FirstRun = DateTime.Today;
            MainForm.ProgrammMode = ProgrammMode.LostRecovery;
            var form = Ui.StartMainForm();
            Ui.Next(form);
            Ui.Next(form);
            var drives = form.stepDrives;
            Assert.Same(drives, form.Wizard.CurrentStep);
            // Next stays off until a drive is selected.
            Assert.False(form.Wizard.wizardControl.btnNext.Enabled);
            var item = drives.lvDrives.Items.Cast<ListViewItem>().Single();
            item.Selected = true;
            Ui.Next(form);
            Assert.Same(form.stepFastScan, form.Wizard.CurrentStep);
            // The fast scan runs in the background, and Next turns on when it ends.
            Assert.True(Ui.WaitFor(() => form.Wizard.wizardControl.btnNext.Enabled));
            Ui.Next(form);
            Assert.Same(form.stepResult, form.Wizard.CurrentStep);
            return form.stepResult;
        }

        // Expands the tree breadth first, SUB excepted, until a node matches.
        private static LostFileResultNode Find(StepLostFileResult step, Func<LostFileResultNode, bool> match)
        {
            // Starts at the tree's first node, the root of the results.
            var queue = new Queue<object>(new[] { step.tree.AllNodes.First().Tag });
            while (queue.Count > 0)
            {
                var node = (LostFileResultNode)queue.Dequeue();
                // The match is tested before the SUB check, so SUB itself can be found; only its
                // expansion is skipped.
                if (match(node)) return node;
                if (Named("SUB")(node)) continue;
                // Each node is expanded before its Nodes are queued, so the children read are the
                // ones the tree shows.
                step.tree.FindNodeByTag(node).Expand();
                foreach (var child in node.Nodes) queue.Enqueue(child);
            }
            return null;
        }

        // Clicks the node's check box in its row: the nodes read so far, in order, all expanded.
        private static void Check(StepLostFileResult step, LostFileResultNode node)
        {
            var level = 0;
            // Depth: the root has no parent and gets 0, so DCIM, a child of the root, gets 1.
            for (var p = node.Parent; p != null; p = p.Parent) level++;
            // The row is the node's position in the pre-order list from the root; x assumes 16
            // pixels per level, so DCIM at level 1 is clicked at 37.
            Ui.Click(step.tree, Rows((LostFileResultNode)step.tree.AllNodes.First().Tag).IndexOf(node), (level + 1) * 16 + 5);
        }

        private static List<LostFileResultNode> Rows(LostFileResultNode n)
        {
            // Pre-order: each node comes first, then its children's rows in turn.
            return new[] { n }.Concat(n.Nodes.Cast<LostFileResultNode>().SelectMany(Rows)).ToList();
        }

        private static Func<LostFileResultNode, bool> Named(string name)
        {
            // Case is ignored so that names match however the volume stores them.
            return n => n.FileName.Equals(name, StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public void ResultsShowTheFoldersAndPreviewAPicture()
        {
            Ui.Run(() =>
            {
                var step = OpenResults();
                var root = (LostFileResultNode)step.tree.AllNodes.First().Tag;
                Assert.NotEmpty(root.Nodes);
                Assert.NotNull(Find(step, Named("DCIM")));
                step.tree.SelectedNode = step.tree.FindNodeByTag(Find(step, Named("pic.png")));
                // pic.png was made 40 pixels wide, so a 40-wide picture shows it is being
                // previewed.
                Assert.True(Shows<PictureBox>(step, p => p.Image?.Width == 40));
                // No full scan yet: Next offers one, through the file types page, whose Back returns here.
                var form = (MainForm)step.FindForm();
                Ui.Next(form);
                Assert.Same(form.stepRawType, form.Wizard.CurrentStep);
                form.Wizard.wizardControl.btnBack.PerformClick();
                Assert.Same(step, form.Wizard.CurrentStep);
                // The page rebuilt its tree: selecting the same file again shows its picture again,
                // and so does selecting it while another file is still being read.
                var big = step.tree.FindNodeByTag(Find(step, Named("big.bin")));
                var pic = step.tree.FindNodeByTag(Find(step, Named("pic.png")));
                // With before set to null, the selection leaves and comes back; with big, pic is
                // selected while big.bin's preview may still be loading.
                foreach (var before in new[] { null, big })
                {
                    // This is the PictureBox showing now, so the check below needs a new one.
                    var shown = Ui.Find<PictureBox>(step.preview).Single(p => p.Image?.Width == 40);
                    step.tree.SelectedNode = before;
                    step.tree.SelectedNode = pic;
                    Assert.True(Shows<PictureBox>(step, p => p != shown && p.Image?.Width == 40));
                }
            });
        }

        [Fact]
        public void PreviewOfAnUnreadableDriveSaysNotAvailable()
        {
            Ui.Run(() =>
            {
                var step = OpenResults();
                var pic = step.tree.FindNodeByTag(Find(step, Named("pic.png")));
                // Reads of the image fail from here on.
                File.Move(Image, Image + ".gone");
                try
                {
                    step.tree.SelectedNode = pic;
                    Assert.True(Ui.WaitFor(() => Ui.Find<Label>(step.preview).Any(l => l.Visible && l.Text == "Not available")));
                }
                finally
                {
                    // Put back even on failure, because the other tests read the same image.
                    File.Move(Image + ".gone", Image);
                }
            });
        }

        private static bool Shows<T>(StepLostFileResult step, Func<T, bool> match)
        {
            // Waits until some control of type T in the preview matches.
            return Ui.WaitFor(() => Ui.Find<Control>(step.preview).OfType<T>().Any(match));
        }

        [Fact]
        public void RecoverWritesCheckedFilesAndSkipsBigOnesInTrial()
        {
            Ui.Run(() =>
            {
                var step = OpenResults();
                var dcim = Find(step, Named("DCIM"));
                var pic = Find(step, Named("pic.png"));
                Check(step, dcim);
                // The click on DCIM also selects it, and waiting for its folder preview lets that
                // load finish.
                Shows<ucFolderPreview>(step, p => true);
                // pic.png, del.png, big.bin and SUB, all checked along with their folder.
                Assert.Equal(4, dcim.Nodes.Count);
                Assert.All(dcim.Nodes, n => Assert.Equal(CheckState.Checked, n.CheckState));
                Check(step, pic);
                // With one child unchecked, DCIM and the root are both partly checked.
                Assert.Equal(CheckState.Indeterminate, dcim.CheckState);
                Assert.Equal(CheckState.Indeterminate, dcim.Parent.CheckState);

                var target = Directory.CreateDirectory(Path.Combine(Dir, Guid.NewGuid().ToString("N"))).FullName;
                // Recovered files are written here; the path dialog below is accepted as soon as
                // it opens.
                RecoverySettings.GetSettings().RecoveryFolder = target;
                string[] report = null;
                // The preview of pic.png, selected by the click, ends first: under Mono a control
                // it adds while a dialog opens can close that dialog.
                Assert.True(Shows<PictureBox>(step, p => p.Image?.Width == 40));
                Ui.OnDialog<frmRecoveryPath>(f => f.AcceptButton.PerformClick(), () =>
                    Ui.OnDialog<frmRecovery>(f =>
                    {
                        // The window's single button reads Close once recovery ends, and the
                        // result list is read then.
                        Ui.WaitFor(() => f.Controls.OfType<Button>().Single().Text == "Close");
                        report = f.lbResult.Items.Cast<string>().ToArray();
                    }, () => step.btnRecover.PerformClick()));
                var written = Directory.GetFiles(target, "*", SearchOption.AllDirectories);
                // Two files: del.png and SUB/sub.png; pic.png is unchecked and big.bin is not
                // recovered.
                Assert.Equal(2, written.Length);
                Assert.Contains(written, f => File.ReadAllBytes(f).SequenceEqual(Deleted));
                Assert.Contains(written, f => f.EndsWith(Path.Combine("SUB", "sub.png"), StringComparison.OrdinalIgnoreCase));
                // big.bin is listed in the report as not recovered.
                Assert.Contains(report, l => l.ToLower().Contains("big.bin") && l.Contains("not recovered"));
            });
        }
    }
}
