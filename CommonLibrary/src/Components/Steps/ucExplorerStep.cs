/*
 * A wizard page lists the user's profile folder and each existing drive as roots of a check-box
 * tree, and fills a folder only when it is first expanded. Only file nodes can be checked.
 * checkedNodes keeps them in the order they were checked, and Files turns them into records of
 * type T. Next is enabled when at least one file is checked, both when the page is shown and after
 * each check change on the current page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonLibrary.BaseClasses;

namespace CommonLibrary.Components.Steps
{
    /// <summary>
    /// A page that browses the machine's folders; Files holds a record for each checked file.
    /// </summary>
    public class ucExplorerStep<T> : ucStep where T : FileRecordBase, new()
    {
        public readonly TreeView tree;
        private readonly bool showFiles, showHidden, singleSelect;
        private readonly string filter;
        private readonly List<TreeNode> checkedNodes = new List<TreeNode>();

        public List<T> Files
        {
            get
            {
                // Path comes from DirectoryName and the extension loses its dot: report.txt gives
                // Extension txt.
                return checkedNodes.Select(n => (FileInfo)n.Tag).Select(f => new T
                {
                    Name = f.Name,
                    Path = f.DirectoryName,
                    Extension = f.Extension.TrimStart('.'),
                    Length = f.Length
                }).ToList();
            }
        }

        public ucExplorerStep(bool showFiles, bool showHidden, string filter, bool singleSelect)
        {
            this.showFiles = showFiles;
            this.showHidden = showHidden;
            this.singleSelect = singleSelect;
            // An empty or null filter lists every file.
            this.filter = String.IsNullOrEmpty(filter) ? "*" : filter;
            tree = new TreeView { Dock = DockStyle.Fill, CheckBoxes = true };
            tree.BeforeExpand += (s, e) => Fill(e.Node);
            // Only files are checked; a folder's box does nothing.
            tree.BeforeCheck += (s, e) => e.Cancel = !(e.Node.Tag is FileInfo);
            tree.AfterCheck += tree_AfterCheck;
            Controls.Add(tree);
            var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            // The home folder comes first, then the drives, and any root that does not exist is
            // skipped.
            foreach (var root in new[] { home }.Concat(Environment.GetLogicalDrives()).Where(Directory.Exists))
            {
                tree.Nodes.Add(NewNode(new DirectoryInfo(root), root));
            }
        }

        public override void ShowStep()
        {
            GetWizard().wizardControl.btnNext.Enabled = checkedNodes.Count > 0;
            base.ShowStep();
        }

        private TreeNode NewNode(FileSystemInfo info, string text)
        {
            var node = new TreeNode(text) { Tag = info };
            if (info is DirectoryInfo)
            {
                // A placeholder child, replaced by the folder's content when first expanded.
                node.Nodes.Add(new TreeNode());
            }
            return node;
        }

        private void Fill(TreeNode node)
        {
            // A single child with a null Tag is the placeholder; any other content means the
            // folder was already filled, even a folder with exactly one real child.
            if (node.Nodes.Count != 1 || node.Nodes[0].Tag != null)
            {
                return;
            }
            // The placeholder is cleared before reading, so a folder that fails to read stays
            // empty and is not read again.
            node.Nodes.Clear();
            var folder = (DirectoryInfo)node.Tag;
            try
            {
                // Folders come first, sorted by name, then the files that match the filter, also
                // sorted by name.
                IEnumerable<FileSystemInfo> items = folder.GetDirectories().OrderBy(d => d.Name);
                if (showFiles)
                {
                    items = items.Concat(folder.GetFiles(filter).OrderBy(f => f.Name));
                }
                foreach (var item in items.Where(i => showHidden || (i.Attributes & FileAttributes.Hidden) == 0))
                {
                    node.Nodes.Add(NewNode(item, item.Name));
                }
            }
            catch (Exception exc)
            {
                // An unreadable folder shows empty.
                LogLibrary.Log.Write(exc);
            }
        }

        private void tree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Removing first keeps a node listed once when it is checked again, and drops it when
            // it is unchecked.
            checkedNodes.Remove(e.Node);
            if (e.Node.Checked)
            {
                if (singleSelect)
                {
                    // Unchecking each other node raises AfterCheck, which removes it from the
                    // list, so the loop walks a copy.
                    foreach (var other in checkedNodes.ToArray())
                    {
                        other.Checked = false;
                    }
                }
                checkedNodes.Add(e.Node);
            }
            var wizard = GetWizard();
            if (wizard != null && wizard.CurrentStep == this)
            {
                wizard.wizardControl.btnNext.Enabled = checkedNodes.Count > 0;
            }
        }
    }
}
