namespace Perception
{
    partial class ChannelSpanConfigurationDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// True if managed resources should be disposed, otherwise False.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelSpanConfigurationDialog));
            this.lblActionDescription = new Perception.Controls.Extended_Controls.BorderedLabel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.txtChannels = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtSpan = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnChannelSelection = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblActionDescription
            // 
            resources.ApplyResources(this.lblActionDescription, "lblActionDescription");
            this.lblActionDescription.BorderColor = System.Drawing.Color.Black;
            this.lblActionDescription.Name = "lblActionDescription";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // txtChannels
            // 
            resources.ApplyResources(this.txtChannels, "txtChannels");
            this.txtChannels.Name = "txtChannels";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // txtSpan
            // 
            resources.ApplyResources(this.txtSpan, "txtSpan");
            this.txtSpan.Name = "txtSpan";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnChannelSelection
            // 
            resources.ApplyResources(this.btnChannelSelection, "btnChannelSelection");
            this.btnChannelSelection.Name = "btnChannelSelection";
            this.btnChannelSelection.UseVisualStyleBackColor = true;
            this.btnChannelSelection.Click += new System.EventHandler(this.btnChannelSelection_Click);
            // 
            // ChannelSpanConfigurationDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnChannelSelection);
            this.Controls.Add(this.txtChannels);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtSpan);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblActionDescription);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChannelSpanConfigurationDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Perception.Controls.Extended_Controls.BorderedLabel lblActionDescription;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TextBox txtChannels;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtSpan;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnChannelSelection;
    }
}
