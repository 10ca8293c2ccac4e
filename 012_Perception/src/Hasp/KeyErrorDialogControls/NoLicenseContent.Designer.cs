namespace Perception.Hasp.KeyErrorDialogControls
{
    partial class NoLicenseContent
    {
        private System.ComponentModel.IContainer components = null;
        private Perception.Common.UserControls.CountDownProgress countDownProgress1;
        private Perception.Common.UserControls.ContentDoNotShowAgain contentDoNotShowAgain1;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NoLicenseContent));
            countDownProgress1 = new Perception.Common.UserControls.CountDownProgress();
            contentDoNotShowAgain1 = new Perception.Common.UserControls.ContentDoNotShowAgain();
            SuspendLayout();
            //
            // countDownProgress1
            //
            resources.ApplyResources(countDownProgress1, "countDownProgress1");
            countDownProgress1.Name = "countDownProgress1";
            countDownProgress1.TimeOut = 100;
            //
            // contentDoNotShowAgain1
            //
            contentDoNotShowAgain1.DontShowAgain = false;
            resources.ApplyResources(contentDoNotShowAgain1, "contentDoNotShowAgain1");
            contentDoNotShowAgain1.Name = "contentDoNotShowAgain1";
            //
            // NoLicenseContent
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            Controls.Add(contentDoNotShowAgain1);
            Controls.Add(countDownProgress1);
            Name = "NoLicenseContent";
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
