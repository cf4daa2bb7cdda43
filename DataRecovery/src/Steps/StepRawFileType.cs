/*
 * Builds a three-state checkbox tree of file signatures, grouped as All → category → extension →
 * single signature, so the user can pick which signatures to use. When the user moves forward, the
 * checked signature leaves become the dictionary passed to SignaturesHelper.Init. Ticking a node
 * pushes its state down to every descendant through CheckChild and back up through CheckParrent,
 * so each parent shows Checked, Unchecked or Indeterminate. CheckNext keeps Next enabled only
 * while some selection exists. GenerateTree must run after InitializeComponent, because it assigns
 * the model to the tree control created there.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DataRecovery.Classes;
using CommonLibrary.Components.Explorer.Tree;
using CommonLibrary.Components.Steps;
using CommonLibrary.Helpers;
using System.Drawing;
using static DataRecovery.Classes.Signatures;
using CommonLibrary.Components;
using CommonLibrary.Components.Explorer.Tree.NodeControls;
using CommonLibrary.Classes;
using hexplorer.UI;

namespace DataRecovery.Steps
{
	public class StepRawFileType : ucStep
    {
        private TreeModel model;
        private System.ComponentModel.IContainer components;
        private TreeExplorer tvadwTypes;
        public NodeCheckBox checkbox;
        private NodeIcon icon;
        private NodeTextBox nodeTextBox1;
        public StepRawFileType()
		{
			InitializeComponent();

			// The tree is built before the CheckStateChanged handler is attached, so the check
			// states set during building do not reach Checkbox_CheckStateChanged.
			GenerateTree();
            checkbox.CheckStateChanged += new EventHandler<TreePathEventArgs>(Checkbox_CheckStateChanged);
            BeforeStepChange += new ucStep.BeforeStepChangeEventHandler(StepRawFileType_BeforeStepChange);
		}

		public override void ShowStep()
		{
            CheckNext();
            this.GetWizard().wizardControl.btnBack.Enabled = true;
			base.ShowStep();
		}

        /// <summary>
        /// Only root nodes are inspected; the sole root is "All", which CheckParrent turns
        /// Indeterminate or Checked as soon as any signature is checked, so this amounts to "at
        /// least one signature selected". Does nothing until a wizard and model exist.
        /// </summary>
        private void CheckNext()
        {
            ucWizard w = this.GetWizard();
            if (w != null)
            {
                if (model != null)
                {
                    bool hasChecked = false;
                    foreach (Node node in model.Nodes)
                    {
                        if (node.CheckState != CheckState.Unchecked)
                        {
                            hasChecked = true;
                            break;
                        }
                    }
                    w.wizardControl.btnNext.Enabled = hasChecked;
                }
            }
        }

        private void GenerateTree()
        {
            model = new TreeModel();

            #region Signatures

            Node AllFiles = new Node("All");
            AllFiles.Image = Properties.Resources.FolderClosed;

            model.Nodes.Add(AllFiles);
            foreach (var sig in SignaturesList.Values)
            {
                // A signature without an extension is filed under a single space, so all such
                // signatures share one extension node and one description lookup.
                string ext = string.IsNullOrEmpty(sig.extension) ? " " : sig.extension.ToLower();
                ExtensionsHelper.FileDescription fd = ExtensionsHelper.GetDescription(ext);
                string category = fd.Category;

                Image img = fd.ico;

                // Categories are found by a linear scan of the All node's children and created on
                // first use, so each category appears once.
                Node nodeCategory = null;
                foreach (Node n in AllFiles.Nodes)
                {
                    if (n.Text == category)
                    {
                        nodeCategory = n;
                        break;
                    }
                }
                if (nodeCategory == null)
                {
                    nodeCategory = new Node();
                    nodeCategory.Text = category;
                    nodeCategory.Image = Properties.Resources.FolderClosed;

                    AllFiles.Nodes.Add(nodeCategory);
                }

                if (nodeCategory != null)
                {
                    // If no child matches, nodeExt remains this unattached node, and the
                    // empty-Text test below then creates and attaches a real extension node tagged
                    // with the lowercase extension.
                    Node nodeExt = new Node();
                    foreach (Node n in nodeCategory.Nodes)
                    {
                        if (n.Text == ext)
                        {
                            nodeExt = n;
                            break;
                        }
                    }
                    if (nodeExt.Text == "")
                    {
                        nodeExt = new Node();
                        nodeExt.Text = ext;
                        nodeExt.Tag = ext.ToLower();
                        nodeExt.Image = img;
                        nodeCategory.Nodes.Add(nodeExt);
                    }

                    // The leaf text puts the type first and the unlowered extension in brackets;
                    // e.g. a null filetype with extension "JPG" shows "Unknown [JPG]". Its Tag is
                    // the int ID that CreateSignatureList looks for.
                    string ftype = string.IsNullOrEmpty(sig.filetype) ? "Unknown" : sig.filetype;
                    {
                        Node node = new Node();
                        node.Tag = sig.ID;
                        node.Text = string.Format("{1} [{0}]", sig.extension, ftype);
                        node.Image = img;
                        if (sig.Enabled)
                        {
                            node.CheckState = CheckState.Checked;
                        }
                        nodeExt.Nodes.Add(node);
                        // Each added leaf immediately recalculates its ancestors, so parent states
                        // follow sig.Enabled while the tree is built.
                        CheckParrent(node);
                    }
                }
            }
            #endregion Signatures

            tvadwTypes.Model = model;
            
            // Forcing All to Checked and cascading afterwards sets every node to Checked,
            // overriding the per-signature states chosen above.
            AllFiles.CheckState = CheckState.Checked;
            CheckChild(AllFiles);

            tvadwTypes.FindNodeByTag(AllFiles).Expand();

        }

        /// <summary>
        /// Clicking an Indeterminate box is turned into Unchecked, so a definite state is cascaded.
        /// Children are updated before ancestors, and BeginUpdate/EndUpdate wrap the changes in one
        /// repaint before Next is re-evaluated.
        /// </summary>
        private void Checkbox_CheckStateChanged(object sender, TreePathEventArgs e)
		{
			tvadwTypes.BeginUpdate();
			TreeNodeAdv tna = tvadwTypes.FindNode(e.Path);
			if (tna == null) return;

			Node node = tna.Tag as Node;
            if (node.CheckState == CheckState.Indeterminate)
            {
                node.CheckState = CheckState.Unchecked;
            }
			CheckChild(node);
			CheckParrent(node);
			tvadwTypes.EndUpdate();
            CheckNext();
		}

		/// <summary>
		/// Recursively copies the node's state to every descendant, whatever their previous state.
		/// </summary>
		private void CheckChild(Node node)
		{
			foreach (Node n in node.Nodes)
			{
				n.CheckState = node.CheckState;
				if (n.Nodes.Count > 0)
					CheckChild(n);
			}
		}

		/// <summary>
		/// Recomputes a parent from all its siblings and recurses to the root; e.g. siblings
		/// Checked and Unchecked make the parent Indeterminate, while all Checked makes it Checked.
		/// </summary>
		private void CheckParrent(Node node)
		{
			if (node.Parent == null) return;
			CheckState state = node.CheckState;
			foreach (Node n in node.Parent.Nodes)
			{
				if (n.CheckState != state)
				{
					state = CheckState.Indeterminate;
					break;
				}
			}
			node.Parent.CheckState = state;
			CheckParrent(node.Parent);
		}                

        /// <summary>
        /// Only checked nodes whose Tag is an int, meaning signature leaves, count; category nodes
        /// have no Tag and extension nodes a string. Repeated IDs and IDs missing from
        /// SignaturesList are skipped. If nothing is checked, list stays null and Init receives
        /// null.
        /// </summary>
        public void CreateSignatureList()
        {
            Dictionary<int, FileSignatures> list = null;
            foreach (TreeNodeAdv nodeadv in tvadwTypes.AllNodes)
            {
                if (nodeadv != null && nodeadv.Tag != null && nodeadv.Tag is Node)
                {
                    Node node = nodeadv.Tag as Node;
                    if (node != null && node.Tag != null && node.Tag is int && node.CheckState == CheckState.Checked)
                    {
                        int id = (int)node.Tag;
                        if (list == null) list = new Dictionary<int, FileSignatures>();

                        if (!list.ContainsKey(id) && SignaturesList.ContainsKey(id))
                        {
                            list.Add(id, SignaturesList[id]);

                        }
                    }
                }
            }
            SignaturesHelper.Init(list);
        }

		/// <summary>
		/// The selection is rebuilt only when moving forward; going back leaves SignaturesHelper as
		/// it was.
		/// </summary>
		private void StepRawFileType_BeforeStepChange(ucStep step, bool next, ref bool cancel)
        {
            if (next)
            {
                CreateSignatureList();
            }
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.tvadwTypes = new CommonLibrary.Components.Explorer.Tree.TreeExplorer();
            this.checkbox = new CommonLibrary.Components.Explorer.Tree.NodeControls.NodeCheckBox();
            this.icon = new CommonLibrary.Components.Explorer.Tree.NodeControls.NodeIcon();
            this.nodeTextBox1 = new CommonLibrary.Components.Explorer.Tree.NodeControls.NodeTextBox();
            this.SuspendLayout();
            // 
            // tvadwTypes
            // 
            this.tvadwTypes.BackColor = System.Drawing.SystemColors.Window;
            this.tvadwTypes.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tvadwTypes.DefaultToolTipProvider = null;
            this.tvadwTypes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvadwTypes.DragDropMarkColor = System.Drawing.Color.Black;
            this.tvadwTypes.FullRowSelect = true;
            this.tvadwTypes.GridLineStyle = CommonLibrary.Components.Explorer.Tree.GridLineStyle.Horizontal;
            this.tvadwTypes.LineColor = System.Drawing.SystemColors.ControlDark;
            this.tvadwTypes.Location = new System.Drawing.Point(10, 10);
            this.tvadwTypes.Model = null;
            this.tvadwTypes.Name = "tvadwTypes";
            this.tvadwTypes.NodeControls.Add(this.checkbox);
            this.tvadwTypes.NodeControls.Add(this.icon);
            this.tvadwTypes.NodeControls.Add(this.nodeTextBox1);
            this.tvadwTypes.RowHeight = 18;
            this.tvadwTypes.SelectedNode = null;
            this.tvadwTypes.ShowNodeToolTips = true;
            this.tvadwTypes.Size = new System.Drawing.Size(735, 511);
            this.tvadwTypes.TabIndex = 1;
            this.tvadwTypes.Text = "tvadwTypes";
            // 
            // checkbox
            // 
            this.checkbox.DataPropertyName = "CheckState";
            this.checkbox.EditEnabled = true;
            this.checkbox.LeftMargin = 0;
            this.checkbox.ParentColumn = null;
            this.checkbox.ThreeState = true;
            // 
            // icon
            // 
            this.icon.DataPropertyName = "Image";
            this.icon.LeftMargin = 10;
            this.icon.ParentColumn = null;
            this.icon.ScaleMode = CommonLibrary.Components.Explorer.Tree.ImageScaleMode.Clip;
            // 
            // nodeTextBox1
            // 
            this.nodeTextBox1.DataPropertyName = "Text";
            this.nodeTextBox1.IncrementalSearchEnabled = true;
            this.nodeTextBox1.LeftMargin = 3;
            this.nodeTextBox1.ParentColumn = null;
            // 
            // StepRawFileType
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tvadwTypes);
            this.Name = "StepRawFileType";
            this.Size = new System.Drawing.Size(755, 526);
            this.ResumeLayout(false);

        }
		#endregion

	}
}
