/*
 * Tests two steps of the shared wizard in a shown BaseWizardForm, each run on the UI thread
 * through Ui.Run. One test builds a folder tree on disk, checks some nodes in the explorer step's
 * tree and compares its Files list. The other gives the target-folder step a missing folder and
 * then a real one. Find locates a tree node by path, expanding each node on the way.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonLibrary.BaseClasses;
using CommonLibrary.BaseForms;
using CommonLibrary.Components.Steps;
using Xunit;

namespace Tests.CommonLibrary
{
    public class StepsTests
    {
        internal static TreeNode Find(TreeView tree, string path)
        {
            // Starts from the top-level node named "/", so paths are absolute.
            var node = tree.Nodes.Cast<TreeNode>().First(n => n.Text == "/");
            // Empty parts are skipped, so a leading slash or a double slash does no harm.
            foreach (var part in path.Split('/').Where(p => p != ""))
            {
                // Expanded first, because a node's children may only be loaded then.
                node.Expand();
                node = node.Nodes.Cast<TreeNode>().First(n => n.Text == part);
            }
            return node;
        }

        private static BaseWizardForm Show(params ucStep[] steps)
        {
            var form = new BaseWizardForm();
            // Steps are added in order, and the first one is shown first.
            foreach (var step in steps) form.Wizard.AddStep(step);
            form.Show();
            return form;
        }

        [Fact]
        public void ExplorerFilesAreTheCheckedFiles()
        {
            Ui.Run(() =>
            {
                var dir = Ui.Home + "/explore";
                foreach (var file in new[] { "a/x.txt", "a/y.dat", "a/.hidden", "b/z" })
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(dir + "/" + file));
                    // Each file's length equals the length of its own name: "a/x.txt" gets 7 bytes
                    // and "b/z" gets 3, which is what the last assert expects.
                    File.WriteAllBytes(dir + "/" + file, new byte[file.Length]);
                }
                var step = new ucExplorerStep<FileRecordBase>(true, false, "*.*", false);
                var next = Show(step).Wizard.wizardControl.btnNext;
                // Nothing is checked yet, so Next is off.
                Assert.False(next.Enabled);

                foreach (var path in new[] { "a", "a/x.txt", "b/z" }) Find(step.tree, dir + "/" + path).Checked = true;
                Assert.DoesNotContain(Find(step.tree, dir + "/a").Nodes.Cast<TreeNode>(), n => n.Text == ".hidden");
                Assert.True(next.Enabled);
                // Each entry is folder path, name, extension and length. "z" has no extension,
                // hence the two spaces.
                Assert.Equal(new[] { dir + "/a x.txt txt 7", dir + "/b z  3" }, step.Files.Select(f => $"{f.Path} {f.Name} {f.Extension} {f.Length}"));
            });
        }

        [Fact]
        public void TargetRefusesMissingFolderAndStoresGoodOne()
        {
            Ui.Run(() =>
            {
                TargetFolderSettings.GetSettings().TargetFolder = null;
                var step = new ucTargetFolderStep(false, false) { Name = "target", NextStep = "next" };
                var form = Show(step, new ucStep { Name = "next" });
                var next = form.Wizard.wizardControl.btnNext;
                string caption = null;
                step.tbFolder.Text = Ui.Home + "/missing";
                // Next opens a modal error box that would block; the timer closes it and records
                // its title.
                using (var timer = new Timer { Interval = 50 })
                {
                    timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().ForEach(f => { caption = f.Text; f.Close(); });
                    timer.Start();
                    next.PerformClick();
                }
                Assert.Equal(global::CommonLibrary.Strings.MESSAGE_TITLE_ERROR, caption);
                // A refused folder keeps the wizard on this step, and the folder is not created.
                Assert.Same(step, form.Wizard.CurrentStep);
                Assert.False(Directory.Exists(step.tbFolder.Text));

                step.tbFolder.Text = Ui.Home;
                next.PerformClick();
                Assert.NotSame(step, form.Wizard.CurrentStep);
                // Reloaded from storage, to show the folder was saved and not only set in memory.
                TargetFolderSettings.Reload();
                Assert.Equal(Ui.Home, TargetFolderSettings.GetSettings().TargetFolder);
            });
        }
    }
}
