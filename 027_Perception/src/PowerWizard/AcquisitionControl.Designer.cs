namespace Perception.PowerWizard
{
    partial class AcquisitionControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AcquisitionControl));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.acquisitionUserControl = new Perception.Controls.Aquisition_Control.Controls.AcquisitionUserControl();
            this.SuspendLayout();
            // 
            // acquisitionUserControl
            // 
            resources.ApplyResources(this.acquisitionUserControl, "acquisitionUserControl");
            this.acquisitionUserControl.FontPauseButton = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.acquisitionUserControl.FontRunButton = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.acquisitionUserControl.FontStopButton = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.acquisitionUserControl.FontTriggerButton = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.acquisitionUserControl.Group = null;
            this.acquisitionUserControl.Name = "acquisitionUserControl";
            this.acquisitionUserControl.SuspendUpdate = false;
            // 
            // AcquisitionControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.acquisitionUserControl);
            this.Name = "AcquisitionControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Perception.PowerWizard.Interfaces.IPWSetup _powerWizardSetup;
        private Perception.PowerWizard.Interfaces.IPWHardwareManager _powerWizardHardwareManager;
        private System.Windows.Forms.ToolTip toolTip;
        private Perception.Controls.Aquisition_Control.Controls.AcquisitionUserControl acquisitionUserControl;
    }
}
