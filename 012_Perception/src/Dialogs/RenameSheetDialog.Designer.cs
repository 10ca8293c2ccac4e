namespace Perception.Dialogs
{
    partial class RenameSheetDialog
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RenameSheetDialog));
            this.edtSheetName = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.lblSheetName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // edtSheetName
            // 
            resources.ApplyResources(this.edtSheetName, "edtSheetName");
            this.edtSheetName.Name = "edtSheetName";
            this.edtSheetName.Validating += new System.ComponentModel.CancelEventHandler(this.edtSheetName_Validating_1);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            // 
            // lblSheetName
            // 
            resources.ApplyResources(this.lblSheetName, "lblSheetName");
            this.lblSheetName.Name = "lblSheetName";
            // 
            // RenameSheetDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lblSheetName);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.edtSheetName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RenameSheetDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label lblSheetName;
        private System.Windows.Forms.TextBox edtSheetName;
    }
}
