namespace Perception.PowerWizard
{
    partial class ScreenLayoutControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScreenLayoutControl));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.tlpLayout = new System.Windows.Forms.TableLayoutPanel();
            this.btnMETER = new Perception.Controls.Extended_Controls.ImagedCheckBox();
            this.btnFFT = new Perception.Controls.Extended_Controls.ImagedCheckBox();
            this.btnSCOPE = new Perception.Controls.Extended_Controls.ImagedCheckBox();
            this.tllLayout = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
            this.tableLayoutPanel.SuspendLayout();
            this.tlpLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Controls.Add(this.tlpLayout, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.tllLayout, 0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // tlpLayout
            // 
            resources.ApplyResources(this.tlpLayout, "tlpLayout");
            this.tableLayoutPanel.SetColumnSpan(this.tlpLayout, 2);
            this.tlpLayout.Controls.Add(this.btnMETER, 2, 0);
            this.tlpLayout.Controls.Add(this.btnFFT, 1, 0);
            this.tlpLayout.Controls.Add(this.btnSCOPE, 0, 0);
            this.tlpLayout.Name = "tlpLayout";
            // 
            // btnMETER
            // 
            resources.ApplyResources(this.btnMETER, "btnMETER");
            this.btnMETER.ImagePadding = new System.Windows.Forms.Padding(0, 8, 0, 30);
            this.btnMETER.Name = "btnMETER";
            this.btnMETER.NormalOverlayImage = global::Perception.PowerWizard.Properties.Resources.meter_32x32;
            this.btnMETER.PressedOverlayImage = global::Perception.PowerWizard.Properties.Resources.meter_white_32x32;
            // 
            // btnFFT
            // 
            resources.ApplyResources(this.btnFFT, "btnFFT");
            this.btnFFT.ImagePadding = new System.Windows.Forms.Padding(0, 8, 0, 30);
            this.btnFFT.Name = "btnFFT";
            this.btnFFT.NormalOverlayImage = global::Perception.PowerWizard.Properties.Resources.spectral_icon_v2_32x32;
            this.btnFFT.PressedOverlayImage = global::Perception.PowerWizard.Properties.Resources.spectral_icon_v2_white_32x32;
            // 
            // btnSCOPE
            // 
            resources.ApplyResources(this.btnSCOPE, "btnSCOPE");
            this.btnSCOPE.ImagePadding = new System.Windows.Forms.Padding(0, 8, 0, 30);
            this.btnSCOPE.Name = "btnSCOPE";
            this.btnSCOPE.NormalOverlayImage = global::Perception.PowerWizard.Properties.Resources.scope_32x32;
            this.btnSCOPE.PressedOverlayImage = global::Perception.PowerWizard.Properties.Resources.scope_white_32x32;
            // 
            // tllLayout
            // 
            this.tableLayoutPanel.SetColumnSpan(this.tllLayout, 2);
            resources.ApplyResources(this.tllLayout, "tllLayout");
            this.tllLayout.Name = "tllLayout";
            // 
            // ScreenLayoutControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ScreenLayoutControl";
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.tlpLayout.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel tlpLayout;
        private global::Perception.Controls.Extended_Controls.ImagedCheckBox btnMETER;
        private global::Perception.Controls.Extended_Controls.ImagedCheckBox btnFFT;
        private global::Perception.Controls.Extended_Controls.ImagedCheckBox btnSCOPE;
        private global::Perception.Controls.Extended_Controls.TransparentLinedLabel tllLayout;

    }
}
