namespace DataRecovery.Components.Preview
{
    partial class ucFolderPreview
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
            this.lblID = new System.Windows.Forms.Label();
            this.lblDeleted = new System.Windows.Forms.Label();
            this.lblElements = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblID
            // 
            this.lblID.AutoSize = true;
            this.lblID.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblID.Location = new System.Drawing.Point(0, 26);
            this.lblID.Name = "lblID";
            this.lblID.Size = new System.Drawing.Size(30, 13);
            this.lblID.TabIndex = 8;
            this.lblID.Text = "ID: 0";
            // 
            // lblDeleted
            // 
            this.lblDeleted.AutoSize = true;
            this.lblDeleted.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDeleted.Location = new System.Drawing.Point(0, 13);
            this.lblDeleted.Name = "lblDeleted";
            this.lblDeleted.Size = new System.Drawing.Size(56, 13);
            this.lblDeleted.TabIndex = 7;
            this.lblDeleted.Text = "Deleted: 0";
            // 
            // lblElements
            // 
            this.lblElements.AutoSize = true;
            this.lblElements.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblElements.Location = new System.Drawing.Point(0, 0);
            this.lblElements.Name = "lblElements";
            this.lblElements.Size = new System.Drawing.Size(92, 13);
            this.lblElements.TabIndex = 6;
            this.lblElements.Text = "Exists Elements: 0";
            // 
            // ucFolderPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblID);
            this.Controls.Add(this.lblDeleted);
            this.Controls.Add(this.lblElements);
            this.Name = "ucFolderPreview";
            this.Size = new System.Drawing.Size(427, 372);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblID;
        private System.Windows.Forms.Label lblDeleted;
        private System.Windows.Forms.Label lblElements;
    }
}
