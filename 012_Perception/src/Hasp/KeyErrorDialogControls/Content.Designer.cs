namespace Perception.Hasp.KeyErrorDialogControls
{
    partial class Content
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblText;
        private System.Windows.Forms.Panel pnlURL;
        private System.Windows.Forms.LinkLabel lnkLabel;
        private System.Windows.Forms.TableLayoutPanel tblTop;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Content));
            lblText = new System.Windows.Forms.Label();
            pnlURL = new System.Windows.Forms.Panel();
            lnkLabel = new System.Windows.Forms.LinkLabel();
            tblTop = new System.Windows.Forms.TableLayoutPanel();
            pnlURL.SuspendLayout();
            tblTop.SuspendLayout();
            SuspendLayout();
            //
            // lblText
            //
            resources.ApplyResources(lblText, "lblText");
            lblText.Name = "lblText";
            //
            // pnlURL
            //
            pnlURL.Controls.Add(lnkLabel);
            resources.ApplyResources(pnlURL, "pnlURL");
            pnlURL.Name = "pnlURL";
            //
            // lnkLabel
            //
            resources.ApplyResources(lnkLabel, "lnkLabel");
            lnkLabel.Name = "lnkLabel";
            lnkLabel.TabStop = true;
            //
            // tblTop
            //
            resources.ApplyResources(tblTop, "tblTop");
            tblTop.Controls.Add(lblText, 0, 0);
            tblTop.Controls.Add(pnlURL, 0, 1);
            tblTop.Name = "tblTop";
            //
            // Content
            //
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            Controls.Add(tblTop);
            Name = "Content";
            pnlURL.ResumeLayout(false);
            tblTop.ResumeLayout(false);
            tblTop.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
