namespace Perception.Hasp.KeyErrorDialogControls
{
    partial class Title
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.TextBox txtSerial;
        private System.Windows.Forms.Label lblSerial;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Title));
            lblTitle = new System.Windows.Forms.Label();
            txtSerial = new System.Windows.Forms.TextBox();
            lblSerial = new System.Windows.Forms.Label();
            SuspendLayout();
            //
            // lblTitle
            //
            resources.ApplyResources(lblTitle, "lblTitle");
            lblTitle.Name = "lblTitle";
            //
            // txtSerial
            //
            resources.ApplyResources(txtSerial, "txtSerial");
            txtSerial.BorderStyle = System.Windows.Forms.BorderStyle.None;
            txtSerial.Name = "txtSerial";
            txtSerial.ReadOnly = true;
            //
            // lblSerial
            //
            resources.ApplyResources(lblSerial, "lblSerial");
            lblSerial.Name = "lblSerial";
            //
            // Title
            //
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            Controls.Add(lblSerial);
            Controls.Add(txtSerial);
            Controls.Add(lblTitle);
            Name = "Title";
            resources.ApplyResources(this, "$this");
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
