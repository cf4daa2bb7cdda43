/*
 * Shows the files the scan found as a checkable tree, with a preview tab and a statistics tab
 * beside it, and sends the checked files off for recovery. The caller sets selectedDrive and
 * modelType before ShowStep, which builds a LostFileResultModel and fills the statistics.
 * BuildModel runs again whenever a filter check box changes, each time with a new NodeCheckBox in
 * the tree's first column. On Recover, Collect walks the tree from its root and passes the
 * gathered FileSystemElements, keyed by the drive's file system, to Recovery.Go.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CommonLibrary.Components.Explorer.Tree;
using CommonLibrary.Components.Explorer.Tree.NodeControls;
using CommonLibrary.Components.Steps;
using DataRecovery.Classes;
using DataRecovery.Components.Preview;
using DataRecovery.Components.Statistic;
using Extractor.HardDrive;

namespace DataRecovery.Steps
{
    /// <summary>
    /// The found files as a tree, with a preview and statistics; Recover hands the checked files
    /// to Recovery.Go.
    /// </summary>
    public class StepLostFileResult : ucStep
    {
        /// <summary>
        /// Passed to the model and to GetFileSystemElement, both when previewing and when
        /// collecting files.
        /// </summary>
        public LostFileResultModel.ModelType modelType;
        /// <summary>
        /// Must be set before ShowStep. BuildModel skips a null drive, but the statistics line
        /// reads its fileSystem.
        /// </summary>
        public Drive selectedDrive;
        public TreeExplorer tree;
        public NodeCheckBox checkbox;
        public LostFileResultModel model;
        public ucPreview preview;
        public CheckBox cbExisting;
        public CheckBox cbZeroSize;
        public Button btnRecover;
        private ucStatistic statistic;

        public StepLostFileResult()
        {
            tree = new TreeExplorer { Dock = DockStyle.Fill, FullRowSelect = true, RowHeight = 18, BorderStyle = BorderStyle.FixedSingle };
            // A placeholder in column 0. BuildModel replaces it with the check box the model is
            // built on.
            tree.NodeControls.Add(checkbox = new NodeCheckBox());
            tree.NodeControls.Add(new NodeIcon { DataPropertyName = "Image", LeftMargin = 3 });
            tree.NodeControls.Add(new NodeTextBox { DataPropertyName = "FileName", LeftMargin = 3 });
            tree.NodeControls.Add(new NodeTextBox { DataPropertyName = "FileSize", LeftMargin = 10 });
            tree.NodeControls.Add(new NodeIcon { DataPropertyName = "DeletedMarker", LeftMargin = 3 });
            tree.SelectionChanged += (s, e) =>
            {
                // Tag holds the model's node. Any other tag, or no selection, leaves the preview
                // as it is.
                var node = tree.SelectedNode == null ? null : tree.SelectedNode.Tag as LostFileResultNode;
                if (node != null)
                {
                    preview.GeneratePreview(node.Drive, node.GetFileSystemElement(modelType));
                }
            };
            preview = new ucPreview { Dock = DockStyle.Fill };
            statistic = new ucStatistic { Dock = DockStyle.Fill };
            var tabs = new TabControl { Dock = DockStyle.Fill };
            tabs.TabPages.Add("Preview");
            tabs.TabPages.Add("Statistics");
            tabs.TabPages[0].Controls.Add(preview);
            tabs.TabPages[1].Controls.Add(statistic);
            // Size comes before SplitterDistance in the initializer, so 420 lies inside the
            // 860-pixel width; Dock resizes the container afterwards.
            var split = new SplitContainer { Size = new System.Drawing.Size(860, 460), SplitterDistance = 420, Dock = DockStyle.Fill };
            split.Panel1.Controls.Add(tree);
            split.Panel2.Controls.Add(tabs);

            cbExisting = new CheckBox { Text = "Show existing files", Checked = true, AutoSize = true, Dock = DockStyle.Left };
            cbZeroSize = new CheckBox { Text = "Show zero-size files", AutoSize = true, Dock = DockStyle.Left };
            // Either toggle builds a fresh model with the new filter.
            cbExisting.CheckedChanged += (s, e) => BuildModel();
            cbZeroSize.CheckedChanged += (s, e) => BuildModel();
            btnRecover = new Button { Text = "Recover...", Dock = DockStyle.Right, Width = 100 };
            btnRecover.Click += btnRecover_Click;
            var bar = new Panel { Dock = DockStyle.Top, Height = 28 };
            bar.Controls.AddRange(new Control[] { cbZeroSize, cbExisting, btnRecover });
            Controls.Add(split);
            // Added after the split, so the bar is docked first and takes the top 28 pixels before
            // the split fills the rest.
            Controls.Add(bar);
            VisibleChanged += (s, e) =>
            {
                if (!Visible)
                {
                    // Stops the preview's work whenever the page is hidden, for example on leaving
                    // the step.
                    preview.KillThread();
                }
            };
        }

        public override void ShowStep()
        {
            BuildModel();
            statistic.Update(new Statistic(selectedDrive.fileSystem));
            base.ShowStep();
        }

        /// <summary>
        /// A new model with the options as they are now, and a new check box for it, since the
        /// model listens to the check box it is given. The drive's node is expanded.
        /// </summary>
        private void BuildModel()
        {
            if (selectedDrive == null)
            {
                return;
            }
            // Index 0 is replaced rather than added to, so the check box stays the first column
            // and only one exists.
            tree.NodeControls[0] = checkbox = new NodeCheckBox { DataPropertyName = "CheckState", EditEnabled = true, ThreeState = true };
            model = new LostFileResultModel(checkbox, selectedDrive, cbExisting.Checked, cbZeroSize.Checked, modelType);
            tree.Model = model;
            // The first node is the drive's root. An empty model leaves nothing to expand.
            var root = tree.AllNodes.FirstOrDefault();
            if (root != null)
            {
                root.Expand();
            }
        }

        private void btnRecover_Click(object sender, EventArgs e)
        {
            var files = new List<FileSystemElement>();
            var root = tree.AllNodes.FirstOrDefault();
            if (root != null)
            {
                Collect((LostFileResultNode)root.Tag, files);
            }
            // With nothing checked, Recovery.Go is not called.
            if (files.Count > 0)
            {
                // All files come from one drive, so the dictionary has exactly one entry.
                Recovery.Go(new Dictionary<FileSystem, List<FileSystemElement>> { { selectedDrive.fileSystem, files } }, this);
            }
        }

        /// <summary>
        /// Adds the checked files below node. A checked folder whose children were never loaded
        /// stands for every file the tree would show below it, asked of the model on a copy of the
        /// node, so the tree's own nodes stay as they are.
        /// </summary>
        private void Collect(LostFileResultNode node, List<FileSystemElement> files)
        {
            // A node with loaded children is judged by its children alone; its own check state is
            // not read.
            if (node.Nodes.Count > 0)
            {
                foreach (LostFileResultNode child in node.Nodes)
                {
                    Collect(child, files);
                }
                return;
            }
            // Unchecked and Indeterminate nodes without loaded children add nothing.
            if (node.CheckState != CheckState.Checked)
            {
                return;
            }
            var element = node.GetFileSystemElement(modelType);
            if (element.IsFile)
            {
                files.Add(element);
                return;
            }
            // Only Drive, Reference and CheckState are carried over, and the copy is never
            // attached to the tree.
            var copy = new LostFileResultNode { Drive = node.Drive, Reference = node.Reference, CheckState = CheckState.Checked };
            foreach (LostFileResultNode child in model.GetChildren(new TreePath(new object[] { copy })))
            {
                Collect(child, files);
            }
        }
    }
}
