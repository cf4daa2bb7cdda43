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
            var node = tree.Nodes.Cast<TreeNode>().First(n => n.Text == "/");
            foreach (var part in path.Split('/').Where(p => p != ""))
            {
                node.Expand();
                node = node.Nodes.Cast<TreeNode>().First(n => n.Text == part);
            }
            return node;
        }

        [Fact]
        public void ExplorerFilesAreTheCheckedFiles()
        {
            Ui.Run(() =>
            {
                var dir = Path.Combine(Ui.Home, "explore");
                Directory.CreateDirectory(Path.Combine(dir, "a"));
                Directory.CreateDirectory(Path.Combine(dir, "b"));
                File.WriteAllBytes(Path.Combine(dir, "a", "x.txt"), new byte[3]);
                File.WriteAllBytes(Path.Combine(dir, "a", "y.dat"), new byte[5]);
                File.WriteAllBytes(Path.Combine(dir, "a", ".hidden"), new byte[1]);
                File.WriteAllBytes(Path.Combine(dir, "b", "z"), new byte[7]);
                var form = new BaseWizardForm();
                var step = new ucExplorerStep<FileRecordBase>(true, false, "*.*", false) { Name = "explorer" };
                form.Wizard.AddStep(step);
                form.Show();
                Assert.False(form.Wizard.wizardControl.btnNext.Enabled);

                Find(step.tree, Path.Combine(dir, "a")).Checked = true;
                Find(step.tree, Path.Combine(dir, "a", "x.txt")).Checked = true;
                Find(step.tree, Path.Combine(dir, "b", "z")).Checked = true;
                Assert.DoesNotContain(Find(step.tree, Path.Combine(dir, "a")).Nodes.Cast<TreeNode>(), n => n.Text == ".hidden");
                Assert.True(form.Wizard.wizardControl.btnNext.Enabled);

                var files = step.Files;
                Assert.Equal(new[] { dir + "/a x.txt txt 3", dir + "/b z  7" }, files.Select(f => $"{f.Path} {f.Name} {f.Extension} {f.Length}"));
            });
        }

        [Fact]
        public void TargetRefusesMissingFolderAndStoresGoodOne()
        {
            Ui.Run(() =>
            {
                TargetFolderSettings.GetSettings().TargetFolder = null;
                var form = new BaseWizardForm();
                var step = new ucTargetFolderStep(false, false) { Name = "target", NextStep = "next" };
                form.Wizard.AddStep(step);
                form.Wizard.AddStep(new ucStep { Name = "next" });
                form.Show();

                string caption = null;
                step.tbFolder.Text = Path.Combine(Ui.Home, "missing");
                using (var timer = new Timer { Interval = 50 })
                {
                    timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().ForEach(f => { caption = f.Text; f.Close(); });
                    timer.Start();
                    form.Wizard.wizardControl.btnNext.PerformClick();
                }
                Assert.Equal(global::CommonLibrary.Strings.MESSAGE_TITLE_ERROR, caption);
                Assert.Same(step, form.Wizard.CurrentStep);
                Assert.False(Directory.Exists(step.tbFolder.Text));

                step.tbFolder.Text = Ui.Home;
                form.Wizard.wizardControl.btnNext.PerformClick();
                Assert.NotSame(step, form.Wizard.CurrentStep);
                TargetFolderSettings.Reload();
                Assert.Equal(Ui.Home, TargetFolderSettings.GetSettings().TargetFolder);
            });
        }
    }
}
