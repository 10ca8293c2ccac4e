namespace Perception.PowerWizard
{
    partial class DigitalSpeedPropertiesControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DigitalSpeedPropertiesControl));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tlpReferencePulse = new Perception.Controls.DoubleBufferedTableLayoutPanel();
            this.nudReferencePulseAngleOffset = new System.Windows.Forms.NumericUpDown();
            this.lblReferencePulseAngleOffset = new System.Windows.Forms.Label();
            this.cbInvertReferencePulse = new System.Windows.Forms.CheckBox();
            this.cbUseReferencePulse = new System.Windows.Forms.CheckBox();
            this.tlpReferencePulse.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudReferencePulseAngleOffset)).BeginInit();
            this.SuspendLayout();
            // 
            // tlpReferencePulse
            // 
            resources.ApplyResources(this.tlpReferencePulse, "tlpReferencePulse");
            this.tlpReferencePulse.Controls.Add(this.nudReferencePulseAngleOffset, 1, 2);
            this.tlpReferencePulse.Controls.Add(this.lblReferencePulseAngleOffset, 0, 2);
            this.tlpReferencePulse.Controls.Add(this.cbInvertReferencePulse, 0, 1);
            this.tlpReferencePulse.Controls.Add(this.cbUseReferencePulse, 0, 0);
            this.tlpReferencePulse.Name = "tlpReferencePulse";
            // 
            // nudReferencePulseAngleOffset
            // 
            this.nudReferencePulseAngleOffset.DecimalPlaces = 3;
            resources.ApplyResources(this.nudReferencePulseAngleOffset, "nudReferencePulseAngleOffset");
            this.nudReferencePulseAngleOffset.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.nudReferencePulseAngleOffset.Name = "nudReferencePulseAngleOffset";
            // 
            // lblReferencePulseAngleOffset
            // 
            resources.ApplyResources(this.lblReferencePulseAngleOffset, "lblReferencePulseAngleOffset");
            this.lblReferencePulseAngleOffset.Name = "lblReferencePulseAngleOffset";
            // 
            // cbInvertReferencePulse
            // 
            resources.ApplyResources(this.cbInvertReferencePulse, "cbInvertReferencePulse");
            this.tlpReferencePulse.SetColumnSpan(this.cbInvertReferencePulse, 2);
            this.cbInvertReferencePulse.Name = "cbInvertReferencePulse";
            // 
            // cbUseReferencePulse
            // 
            resources.ApplyResources(this.cbUseReferencePulse, "cbUseReferencePulse");
            this.tlpReferencePulse.SetColumnSpan(this.cbUseReferencePulse, 2);
            this.cbUseReferencePulse.Name = "cbUseReferencePulse";
            // 
            // DigitalSpeedPropertiesControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tlpReferencePulse);
            this.Name = "DigitalSpeedPropertiesControl";
            resources.ApplyResources(this, "$this");
            this.tlpReferencePulse.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudReferencePulseAngleOffset)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip;
        private Perception.Controls.DoubleBufferedTableLayoutPanel tlpReferencePulse;
        private System.Windows.Forms.Label lblReferencePulseAngleOffset;
        internal System.Windows.Forms.CheckBox cbUseReferencePulse;
        internal System.Windows.Forms.CheckBox cbInvertReferencePulse;
        internal System.Windows.Forms.NumericUpDown nudReferencePulseAngleOffset;
    }
}
