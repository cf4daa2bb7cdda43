/*
 * A wizard step that shows the trial limits, the purchase link and a button that opens
 * OnlineRegistrationForm. IsEnable follows the registration state: it is set on each ShowStep and
 * again whenever RSA raises RegistrationStatusChange. While it is true, pressing Next with no
 * trial days left is cancelled and the registration dialog opens instead.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CommonLibrary.Classes;
using CommonLibrary.Components;
using CommonLibrary.Components.Steps;
using CommonLibrary.Forms;
using CommonLibrary.Helpers;
using CommonLibrary;

namespace DataRecovery.Steps
{
    public class StepRegistration : ucStep
    {
        System.ComponentModel.IContainer components;
        private ucBufferedPanel ucBufferedPanel1;
        private ucBufferedPanel ucBufferedPanel2;
        private ucWrapLabel wlActivation;
        private ucLinkLabel llPurchasePage;
        private ucWrapLabel wlActivationNote;
        private ucBufferedPanel ucBufferedPanel3;
        private ucWrapLabel lblTrialDescription;
        private ucBufferedPanel ucBufferedPanel4;
        private Button btnEnterCode;

        public StepRegistration()
        {
            InitializeComponent();
            RSA.RegistrationStatusChange += new EventHandler(RSA_RegistrationStatusChange);

            // Format argument 0 is Limitation.ls rendered by Utils.SizeToStr and argument 1 is
            // Limitation.LeftDays; the two resource strings are separated by a blank line.
            lblTrialDescription.Text = String.Format(Strings.FORMTRIAL_DES1 + "\n\n" + Strings.FORMTRIAL_DES2, Utils.SizeToStr(Limitation.ls), Limitation.LeftDays);

            wlActivation.Text = Strings.FORMTRIAL_WLACTIVATION;
            wlActivationNote.Text = Strings.FORMTRIAL_WLACTIVATIONNOTE;

            llPurchasePage.Url = UrlHelper.GetUrl(UrlHelper.UrlType.Buy);
            llPurchasePage.Text = CommonLibrary.Strings.ONREGFORM_GETACTIVATIONKEY + " " + UrlHelper.GetUrl(UrlHelper.UrlType.Buy);
            btnEnterCode.Click += new EventHandler(btnEnterCode_Click);
			
			// The title description takes three arguments in this order: Limitation.ld, the
			// formatted size limit and LeftDays.
			StepTitleDescription = String.Format(Strings.FORMTRIAL_TITLE, Limitation.ld, Utils.SizeToStr(Limitation.ls), Limitation.LeftDays);
			StepTitle = Strings.STEPREGISTRATION_TITLE;
			
			this.btnEnterCode.Text = Strings.STEPREGISTRATION_BTNACTIVATE;

            this.BeforeStepChange += new ucStep.BeforeStepChangeEventHandler(StepRegistration_BeforeStepChange);
        }

        /// <summary>
        /// Blocks only forward moves while unregistered with LeftDays at or below zero; e.g. 0
        /// cancels and opens the dialog, 1 lets the step change. The cancel stays set even if
        /// registration succeeds in the dialog, so Next must be pressed again.
        /// </summary>
        private void StepRegistration_BeforeStepChange(CommonLibrary.Components.Steps.ucStep step, bool next, ref bool cancel)
        {
            if (IsEnable)
            {
                if (next)
                {
                    if (Limitation.LeftDays <= 0)
                    {
                        cancel = true;
                        btnEnterCode_Click(null, null);
                    }
                }
            }
        }
        
        /// <summary>
        /// Shows the dialog modally, owned by this step; its result is not read here, since
        /// registration changes arrive through RSA_RegistrationStatusChange.
        /// </summary>
        private void btnEnterCode_Click(object sender, EventArgs e)
        {
            OnlineRegistrationForm ef = new OnlineRegistrationForm();
            ef.ShowDialog(this);
        }

        public override void ShowStep()
        {
            // Recomputed on every display, because registration may have changed since the step
            // was last shown. Both navigation buttons are enabled unconditionally; gating happens
            // in BeforeStepChange.
            IsEnable = !RSA.isRegistered;
            
            this.GetWizard().wizardControl.btnBack.Enabled = true;
            this.GetWizard().wizardControl.btnNext.Enabled = true;
            base.ShowStep();
        }
        
        private void RSA_RegistrationStatusChange(object sender, EventArgs e)
        {
            IsEnable = !RSA.isRegistered;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            this.ucBufferedPanel1 = new CommonLibrary.Components.ucBufferedPanel();
            this.llPurchasePage = new CommonLibrary.Components.ucLinkLabel();
            this.wlActivation = new CommonLibrary.Components.ucWrapLabel();
            this.ucBufferedPanel2 = new CommonLibrary.Components.ucBufferedPanel();
            this.wlActivationNote = new CommonLibrary.Components.ucWrapLabel();
            this.ucBufferedPanel3 = new CommonLibrary.Components.ucBufferedPanel();
            this.lblTrialDescription = new CommonLibrary.Components.ucWrapLabel();
            this.ucBufferedPanel4 = new CommonLibrary.Components.ucBufferedPanel();
            this.btnEnterCode = new System.Windows.Forms.Button();
            this.ucBufferedPanel1.SuspendLayout();
            this.ucBufferedPanel2.SuspendLayout();
            this.ucBufferedPanel3.SuspendLayout();
            this.ucBufferedPanel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // ucBufferedPanel1
            // 
            this.ucBufferedPanel1.AutoSize = true;
            this.ucBufferedPanel1.Controls.Add(this.llPurchasePage);
            this.ucBufferedPanel1.Controls.Add(this.wlActivation);
            this.ucBufferedPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucBufferedPanel1.Location = new System.Drawing.Point(10, 156);
            this.ucBufferedPanel1.Name = "ucBufferedPanel1";
            this.ucBufferedPanel1.Padding = new System.Windows.Forms.Padding(50, 10, 50, 10);
            this.ucBufferedPanel1.Size = new System.Drawing.Size(567, 70);
            this.ucBufferedPanel1.TabIndex = 30;
            // 
            // llPurchasePage
            // 
            this.llPurchasePage.Dock = System.Windows.Forms.DockStyle.Top;
            this.llPurchasePage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))));
            this.llPurchasePage.Location = new System.Drawing.Point(50, 36);
            this.llPurchasePage.Name = "llPurchasePage";
            this.llPurchasePage.Size = new System.Drawing.Size(467, 24);
            this.llPurchasePage.TabIndex = 31;
            this.llPurchasePage.Text = "Home page";
            this.llPurchasePage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.llPurchasePage.Url = null;
            // 
            // wlActivation
            // 
            this.wlActivation.Dock = System.Windows.Forms.DockStyle.Top;
            this.wlActivation.Location = new System.Drawing.Point(50, 10);
            this.wlActivation.Name = "wlActivation";
            this.wlActivation.Size = new System.Drawing.Size(467, 26);
            this.wlActivation.TabIndex = 30;
            this.wlActivation.Text = "Activation code can be ordered online, over the phone, or by email. Please visit" +
                " this page to see the available options:";
            // 
            // ucBufferedPanel2
            // 
            this.ucBufferedPanel2.AutoSize = true;
            this.ucBufferedPanel2.Controls.Add(this.wlActivationNote);
            this.ucBufferedPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucBufferedPanel2.Location = new System.Drawing.Point(10, 226);
            this.ucBufferedPanel2.Name = "ucBufferedPanel2";
            this.ucBufferedPanel2.Padding = new System.Windows.Forms.Padding(50, 10, 50, 50);
            this.ucBufferedPanel2.Size = new System.Drawing.Size(567, 73);
            this.ucBufferedPanel2.TabIndex = 31;
            // 
            // wlActivationNote
            // 
            this.wlActivationNote.Dock = System.Windows.Forms.DockStyle.Top;
            this.wlActivationNote.Location = new System.Drawing.Point(50, 10);
            this.wlActivationNote.Name = "wlActivationNote";
            this.wlActivationNote.Size = new System.Drawing.Size(467, 13);
            this.wlActivationNote.TabIndex = 29;
            this.wlActivationNote.Text = "* Activation code will be emailed to you within minutes.";
            // 
            // ucBufferedPanel3
            // 
            this.ucBufferedPanel3.AutoSize = true;
            this.ucBufferedPanel3.Controls.Add(this.lblTrialDescription);
            this.ucBufferedPanel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucBufferedPanel3.Location = new System.Drawing.Point(10, 10);
            this.ucBufferedPanel3.Name = "ucBufferedPanel3";
            this.ucBufferedPanel3.Padding = new System.Windows.Forms.Padding(50, 50, 50, 10);
            this.ucBufferedPanel3.Size = new System.Drawing.Size(567, 73);
            this.ucBufferedPanel3.TabIndex = 32;
            // 
            // lblTrialDescription
            // 
            this.lblTrialDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTrialDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTrialDescription.Location = new System.Drawing.Point(50, 50);
            this.lblTrialDescription.Name = "lblTrialDescription";
            this.lblTrialDescription.Size = new System.Drawing.Size(467, 13);
            this.lblTrialDescription.TabIndex = 29;
            this.lblTrialDescription.Text = "-";
            // 
            // ucBufferedPanel4
            // 
            this.ucBufferedPanel4.Controls.Add(this.btnEnterCode);
            this.ucBufferedPanel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucBufferedPanel4.Location = new System.Drawing.Point(10, 83);
            this.ucBufferedPanel4.Name = "ucBufferedPanel4";
            this.ucBufferedPanel4.Size = new System.Drawing.Size(567, 73);
            this.ucBufferedPanel4.TabIndex = 33;
            // 
            // btnEnterCode
            // 
            this.btnEnterCode.Location = new System.Drawing.Point(53, 25);
            this.btnEnterCode.Name = "btnEnterCode";
            this.btnEnterCode.Size = new System.Drawing.Size(124, 26);
            this.btnEnterCode.TabIndex = 9;
            this.btnEnterCode.Text = "&Activate...";
            this.btnEnterCode.UseVisualStyleBackColor = true;
            // 
            // StepRegistration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ucBufferedPanel2);
            this.Controls.Add(this.ucBufferedPanel1);
            this.Controls.Add(this.ucBufferedPanel4);
            this.Controls.Add(this.ucBufferedPanel3);
            this.Name = "StepRegistration";
            this.Size = new System.Drawing.Size(587, 397);
            this.ucBufferedPanel1.ResumeLayout(false);
            this.ucBufferedPanel2.ResumeLayout(false);
            this.ucBufferedPanel3.ResumeLayout(false);
            this.ucBufferedPanel4.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
