namespace DataRecovery
{
    partial class ucFullsScanSettings
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucFullsScanSettings));
            this.lblRb2Des = new System.Windows.Forms.Label();
            this.lblRb1Des = new System.Windows.Forms.Label();
            this.rbEveryClaster = new System.Windows.Forms.RadioButton();
            this.rbEverySector = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // lblRb2Des
            // 
            this.lblRb2Des.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRb2Des.Location = new System.Drawing.Point(123, 92);
            this.lblRb2Des.Name = "lblRb2Des";
            this.lblRb2Des.Size = new System.Drawing.Size(744, 59);
            this.lblRb2Des.TabIndex = 7;
            this.lblRb2Des.Text = resources.GetString("lblRb2Des.Text");
            // 
            // lblRb1Des
            // 
            this.lblRb1Des.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRb1Des.Location = new System.Drawing.Point(123, 174);
            this.lblRb1Des.Name = "lblRb1Des";
            this.lblRb1Des.Size = new System.Drawing.Size(744, 59);
            this.lblRb1Des.TabIndex = 5;
            this.lblRb1Des.Text = "Is suitable for any disks. Finds 100% of known files, but works slowly as looks for signatures of files in each sector.";
            // 
            // rbEveryClaster
            // 
            this.rbEveryClaster.AutoSize = true;
            this.rbEveryClaster.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbEveryClaster.Location = new System.Drawing.Point(103, 72);
            this.rbEveryClaster.Name = "rbEveryClaster";
            this.rbEveryClaster.Size = new System.Drawing.Size(240, 17);
            this.rbEveryClaster.TabIndex = 4;
            this.rbEveryClaster.TabStop = true;
            this.rbEveryClaster.Text = "To scan each cluster (Recommended)";
            this.rbEveryClaster.UseVisualStyleBackColor = true;
            // 
            // rbEverySector
            // 
            this.rbEverySector.AutoSize = true;
            this.rbEverySector.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rbEverySector.Location = new System.Drawing.Point(103, 154);
            this.rbEverySector.Name = "rbEverySector";
            this.rbEverySector.Size = new System.Drawing.Size(269, 17);
            this.rbEverySector.TabIndex = 6;
            this.rbEverySector.TabStop = true;
            this.rbEverySector.Text = "To check each sector for existence of files";
            this.rbEverySector.UseVisualStyleBackColor = true;
            // 
            // ucFullsScanSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblRb2Des);
            this.Controls.Add(this.lblRb1Des);
            this.Controls.Add(this.rbEveryClaster);
            this.Controls.Add(this.rbEverySector);
            this.Name = "ucFullsScanSettings";
            this.Size = new System.Drawing.Size(894, 394);
            this.Controls.SetChildIndex(this.rbEverySector, 0);
            this.Controls.SetChildIndex(this.rbEveryClaster, 0);
            this.Controls.SetChildIndex(this.lblRb1Des, 0);
            this.Controls.SetChildIndex(this.lblRb2Des, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblRb2Des;
        private System.Windows.Forms.Label lblRb1Des;
        private System.Windows.Forms.RadioButton rbEveryClaster;
        private System.Windows.Forms.RadioButton rbEverySector;
    }
}
