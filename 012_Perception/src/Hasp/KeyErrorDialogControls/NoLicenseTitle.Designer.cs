namespace Perception.Hasp.KeyErrorDialogControls
{
    partial class NoLicenseTitle
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblSerial;
        private System.Windows.Forms.Label lblTitle;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NoLicenseTitle));
            lblSerial = new System.Windows.Forms.Label();
            lblTitle = new System.Windows.Forms.Label();
            SuspendLayout();
            //
            // lblSerial
            //
            resources.ApplyResources(lblSerial, "lblSerial");
            lblSerial.Name = "lblSerial";
            //
            // lblTitle
            //
            resources.ApplyResources(lblTitle, "lblTitle");
            lblTitle.Name = "lblTitle";
            //
            // NoLicenseTitle
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            Controls.Add(lblSerial);
            Controls.Add(lblTitle);
            Name = "NoLicenseTitle";
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
