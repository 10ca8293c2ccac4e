namespace Perception.PowerWizard
{
    partial class PropertiesControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertiesControl));
            this.pnlAcquisitionState = new System.Windows.Forms.Panel();
            this.lblAcquistionState = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pnlProperties = new System.Windows.Forms.Panel();
            this.pnlAcquisition = new System.Windows.Forms.Panel();
            this.lblAcquisition = new System.Windows.Forms.Label();
            this.lblNote = new System.Windows.Forms.Label();
            this.pnlAcquisitionState.SuspendLayout();
            this.pnlAcquisition.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlAcquisitionState
            // 
            resources.ApplyResources(this.pnlAcquisitionState, "pnlAcquisitionState");
            this.pnlAcquisitionState.BackColor = System.Drawing.Color.Black;
            this.pnlAcquisitionState.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlAcquisitionState.Controls.Add(this.lblAcquistionState);
            this.pnlAcquisitionState.Name = "pnlAcquisitionState";
            // 
            // lblAcquistionState
            // 
            resources.ApplyResources(this.lblAcquistionState, "lblAcquistionState");
            this.lblAcquistionState.ForeColor = System.Drawing.Color.Gold;
            this.lblAcquistionState.Name = "lblAcquistionState";
            this.lblAcquistionState.TabStop = true;
            // 
            // pnlProperties
            // 
            resources.ApplyResources(this.pnlProperties, "pnlProperties");
            this.pnlProperties.Name = "pnlProperties";
            // 
            // pnlAcquisition
            // 
            resources.ApplyResources(this.pnlAcquisition, "pnlAcquisition");
            this.pnlAcquisition.Controls.Add(this.lblAcquisition);
            this.pnlAcquisition.Controls.Add(this.pnlAcquisitionState);
            this.pnlAcquisition.Name = "pnlAcquisition";
            // 
            // lblAcquisition
            // 
            resources.ApplyResources(this.lblAcquisition, "lblAcquisition");
            this.lblAcquisition.Name = "lblAcquisition";
            // 
            // lblNote
            // 
            resources.ApplyResources(this.lblNote, "lblNote");
            this.lblNote.Name = "lblNote";
            // 
            // PropertiesControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlProperties);
            this.Controls.Add(this.lblNote);
            this.Controls.Add(this.pnlAcquisition);
            this.Name = "PropertiesControl";
            this.pnlAcquisitionState.ResumeLayout(false);
            this.pnlAcquisition.ResumeLayout(false);
            this.pnlAcquisition.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Panel pnlAcquisitionState;
        private System.Windows.Forms.Label lblAcquistionState;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Panel pnlProperties;
        private System.Windows.Forms.Panel pnlAcquisition;
        private System.Windows.Forms.Label lblAcquisition;
        private System.Windows.Forms.Label lblNote;
    }
}
