/*
 * A wizard page where the user picks an image file, by typing a path or through an open-file
 * dialog. Next is enabled whenever the path box is non-empty, and on Next the page checks that the
 * file exists, then copies the path into the public fileName field, or shows a not-found message
 * and cancels the move. fileName keeps its previous value, empty at first, until a later Next
 * succeeds.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DataRecovery.Classes;
using CommonLibrary;
using CommonLibrary.Classes;
using CommonLibrary.Components.Steps;

namespace DataRecovery.Steps
{
    public class StepImageBrowse : ucStep
    {
        private System.ComponentModel.IContainer components;
        public Button btnBrowse;
        public TextBox tbFilePath;
        /// <summary>
        /// Written only on a successful Next, so it can lag behind the text box.
        /// </summary>
        public String fileName = "";

        public StepImageBrowse()
        {
            InitializeComponent();
            btnBrowse.Click += btnBrowse_Click;
            tbFilePath.TextChanged += tbFilePath_TextChanged;
            // Subscribed here, before any handler the owning form adds later, so this check runs
            // first.
            BeforeStepChange += StepImageBrowse_BeforeStepChange;
            //инициализация
            
            btnBrowse.Text = CommonLibrary.Strings.BUTTON_BROWSE;
        }

        public override void ShowStep()
        {
            GetWizard().wizardControl.btnBack.Enabled = true;
            // Called with nulls to set the Next button from whatever path is already in the box
            // when the page is shown again.
            tbFilePath_TextChanged(null, null);
            base.ShowStep();
        }
        #region Events
        
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // No filter is set, so any file can be chosen; the path is taken only when the dialog
            // returns OK.
            using (var dlg = new OpenFileDialog())
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    tbFilePath.Text = dlg.FileName;
                }
            }
        }

        private void tbFilePath_TextChanged(object sender, EventArgs e)
        {
            // Only checks for non-empty text; whether the file exists is checked on Next.
            GetWizard().wizardControl.btnNext.Enabled = !String.IsNullOrEmpty(tbFilePath.Text);
        }

        private void StepImageBrowse_BeforeStepChange(ucStep step, bool next, ref bool cancel)
        {
            if (next)
            {
                // A blank path or one that does not name an existing file takes the error branch.
                if (!string.IsNullOrEmpty(tbFilePath.Text) && File.Exists(tbFilePath.Text))
                {
                    fileName = tbFilePath.Text;
                }
                else
                {
                    MessageBox.Show(CommonLibrary.Strings.MESSAGE_FILENOTFOUND, CommonLibrary.Strings.MESSAGE_TITLE_ERROR);
                    cancel = true;
                }
            }
        }

        #endregion
        
        
        #region Component Designer generated code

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnBrowse = new System.Windows.Forms.Button();
            this.tbFilePath = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnBrowse
            // 
            this.btnBrowse.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnBrowse.Location = new System.Drawing.Point(444, 38);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 23);
            this.btnBrowse.TabIndex = 5;
            this.btnBrowse.Text = "Browse...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            // 
            // tbFilePath
            // 
            this.tbFilePath.Location = new System.Drawing.Point(40, 40);
            this.tbFilePath.Name = "tbFilePath";
            this.tbFilePath.Size = new System.Drawing.Size(398, 20);
            this.tbFilePath.TabIndex = 4;
            // 
            // StepImageBrowse
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.tbFilePath);
            this.Name = "StepImageBrowse";
            this.Size = new System.Drawing.Size(700, 476);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
