namespace DataRecovery.Components.Preview
{
    partial class ucPreview
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pgFile = new System.Windows.Forms.PropertyGrid();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpPreview = new System.Windows.Forms.TabPage();
            this.bpPreviewContainer = new CommonLibrary.Components.ucBufferedPanel();
            this.tpProperties = new System.Windows.Forms.TabPage();
            this.tpLegend = new System.Windows.Forms.TabPage();
            this.lblDelFile = new System.Windows.Forms.Label();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.lblFile = new System.Windows.Forms.Label();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.lblDelFolder = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lblFolder = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnRecovery = new System.Windows.Forms.Button();
            this.btnHexView = new System.Windows.Forms.Button();
            this.pnlButtons.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tpPreview.SuspendLayout();
            this.tpProperties.SuspendLayout();
            this.tpLegend.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pgFile
            // 
            this.pgFile.CategoryForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.pgFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgFile.HelpVisible = false;
            this.pgFile.Location = new System.Drawing.Point(3, 3);
            this.pgFile.Name = "pgFile";
            this.pgFile.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.pgFile.Size = new System.Drawing.Size(367, 492);
            this.pgFile.TabIndex = 0;
            this.pgFile.ToolbarVisible = false;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tpPreview);
            this.tabControl1.Controls.Add(this.tpProperties);
            this.tabControl1.Controls.Add(this.tpLegend);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(381, 524);
            this.tabControl1.TabIndex = 4;
            // 
            // tpPreview
            // 
            this.tpPreview.Controls.Add(this.bpPreviewContainer);
            this.tpPreview.Location = new System.Drawing.Point(4, 22);
            this.tpPreview.Name = "tpPreview";
            this.tpPreview.Padding = new System.Windows.Forms.Padding(3);
            this.tpPreview.Size = new System.Drawing.Size(373, 498);
            this.tpPreview.TabIndex = 0;
            this.tpPreview.Text = "Preview";
            this.tpPreview.UseVisualStyleBackColor = true;
            // 
            // bpPreviewContainer
            // 
            this.bpPreviewContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bpPreviewContainer.Location = new System.Drawing.Point(3, 3);
            this.bpPreviewContainer.Margin = new System.Windows.Forms.Padding(0);
            this.bpPreviewContainer.Name = "bpPreviewContainer";
            this.bpPreviewContainer.Size = new System.Drawing.Size(367, 492);
            this.bpPreviewContainer.TabIndex = 3;
            // 
            // tpProperties
            // 
            this.tpProperties.Controls.Add(this.pgFile);
            this.tpProperties.Location = new System.Drawing.Point(4, 22);
            this.tpProperties.Name = "tpProperties";
            this.tpProperties.Padding = new System.Windows.Forms.Padding(3);
            this.tpProperties.Size = new System.Drawing.Size(373, 498);
            this.tpProperties.TabIndex = 1;
            this.tpProperties.Text = "Properties";
            this.tpProperties.UseVisualStyleBackColor = true;
            // 
            // tpLegend
            // 
            this.tpLegend.Controls.Add(this.lblDelFile);
            this.tpLegend.Controls.Add(this.pictureBox4);
            this.tpLegend.Controls.Add(this.lblFile);
            this.tpLegend.Controls.Add(this.pictureBox3);
            this.tpLegend.Controls.Add(this.lblDelFolder);
            this.tpLegend.Controls.Add(this.pictureBox2);
            this.tpLegend.Controls.Add(this.lblFolder);
            this.tpLegend.Controls.Add(this.pictureBox1);
            this.tpLegend.Location = new System.Drawing.Point(4, 22);
            this.tpLegend.Name = "tpLegend";
            this.tpLegend.Padding = new System.Windows.Forms.Padding(3);
            this.tpLegend.Size = new System.Drawing.Size(373, 498);
            this.tpLegend.TabIndex = 2;
            this.tpLegend.Text = "Legend";
            this.tpLegend.UseVisualStyleBackColor = true;
            // 
            // lblDelFile
            // 
            this.lblDelFile.AutoSize = true;
            this.lblDelFile.Location = new System.Drawing.Point(55, 102);
            this.lblDelFile.Name = "lblDelFile";
            this.lblDelFile.Size = new System.Drawing.Size(60, 13);
            this.lblDelFile.TabIndex = 15;
            this.lblDelFile.Text = "Deleted file";
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = global::DataRecovery.Properties.Resources.delete2;
            this.pictureBox4.Location = new System.Drawing.Point(33, 99);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(16, 16);
            this.pictureBox4.TabIndex = 14;
            this.pictureBox4.TabStop = false;
            // 
            // lblFile
            // 
            this.lblFile.AutoSize = true;
            this.lblFile.Location = new System.Drawing.Point(55, 80);
            this.lblFile.Name = "lblFile";
            this.lblFile.Size = new System.Drawing.Size(23, 13);
            this.lblFile.TabIndex = 13;
            this.lblFile.Text = "File";
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = global::DataRecovery.Properties.Resources.blue_document;
            this.pictureBox3.Location = new System.Drawing.Point(33, 77);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(16, 16);
            this.pictureBox3.TabIndex = 12;
            this.pictureBox3.TabStop = false;
            // 
            // lblDelFolder
            // 
            this.lblDelFolder.AutoSize = true;
            this.lblDelFolder.Location = new System.Drawing.Point(55, 58);
            this.lblDelFolder.Name = "lblDelFolder";
            this.lblDelFolder.Size = new System.Drawing.Size(117, 13);
            this.lblDelFolder.TabIndex = 11;
            this.lblDelFolder.Text = "Folder with deleted files";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::DataRecovery.Properties.Resources.FolderRed;
            this.pictureBox2.Location = new System.Drawing.Point(33, 55);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(16, 16);
            this.pictureBox2.TabIndex = 10;
            this.pictureBox2.TabStop = false;
            // 
            // lblFolder
            // 
            this.lblFolder.AutoSize = true;
            this.lblFolder.Location = new System.Drawing.Point(55, 36);
            this.lblFolder.Name = "lblFolder";
            this.lblFolder.Size = new System.Drawing.Size(36, 13);
            this.lblFolder.TabIndex = 9;
            this.lblFolder.Text = "Folder";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::DataRecovery.Properties.Resources.FolderClosed;
            this.pictureBox1.Location = new System.Drawing.Point(33, 33);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.TabIndex = 8;
            this.pictureBox1.TabStop = false;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnHexView);
            this.pnlButtons.Controls.Add(this.btnRecovery);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(381, 32);
            // 
            // btnRecovery
            // 
            this.btnRecovery.Location = new System.Drawing.Point(3, 4);
            this.btnRecovery.Name = "btnRecovery";
            this.btnRecovery.Size = new System.Drawing.Size(90, 24);
            this.btnRecovery.TabIndex = 5;
            this.btnRecovery.Text = "Recover...";
            this.btnRecovery.UseVisualStyleBackColor = true;
            this.btnRecovery.Click += new System.EventHandler(this.btnRecovery_Click);
            this.btnRecovery.Paint += new System.Windows.Forms.PaintEventHandler(this.btnRecovery_Paint);
            // 
            // btnHexView
            // 
            this.btnHexView.Location = new System.Drawing.Point(99, 4);
            this.btnHexView.Name = "btnHexView";
            this.btnHexView.Size = new System.Drawing.Size(90, 24);
            this.btnHexView.TabIndex = 6;
            this.btnHexView.Text = "Hex view...";
            this.btnHexView.UseVisualStyleBackColor = true;
            this.btnHexView.Click += new System.EventHandler(this.btnHexView_Click);
            // 
            // ucPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.pnlButtons);
            this.Name = "ucPreview";
            this.Size = new System.Drawing.Size(381, 524);
            this.pnlButtons.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tpPreview.ResumeLayout(false);
            this.tpProperties.ResumeLayout(false);
            this.tpLegend.ResumeLayout(false);
            this.tpLegend.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PropertyGrid pgFile;
        private CommonLibrary.Components.ucBufferedPanel bpPreviewContainer;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tpPreview;
        private System.Windows.Forms.TabPage tpProperties;
        private System.Windows.Forms.TabPage tpLegend;
        private System.Windows.Forms.Label lblDelFile;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.Label lblFile;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.Label lblDelFolder;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label lblFolder;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Button btnRecovery;
        private System.Windows.Forms.Button btnHexView;
    }
}
