namespace Perception.Dialogs
{
    partial class SaveCopyAs
    {
        // Required designer variable
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblSavewhat;
        private System.Windows.Forms.Button btnAdvanced;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveCopyAs));
            this.label1 = new System.Windows.Forms.Label();
            this.lblSavewhat = new System.Windows.Forms.Label();
            this.btnAdvanced = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lblSavewhat
            // 
            resources.ApplyResources(this.lblSavewhat, "lblSavewhat");
            this.lblSavewhat.Name = "lblSavewhat";
            // 
            // btnAdvanced
            // 
            resources.ApplyResources(this.btnAdvanced, "btnAdvanced");
            this.btnAdvanced.Name = "btnAdvanced";
            this.btnAdvanced.Click += new System.EventHandler(this.btnAdvanced_Click);
            // 
            // SaveCopyAs
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.btnAdvanced);
            this.Controls.Add(this.lblSavewhat);
            this.Controls.Add(this.label1);
            this.Name = "SaveCopyAs";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
