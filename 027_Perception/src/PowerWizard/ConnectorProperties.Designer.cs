namespace Perception.PowerWizard
{
    partial class ConnectorProperties
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private MeasurementMethodProperties measurementMethodProperties;
        private MeasurementPointProperties measurementPointProperties;
        private System.Windows.Forms.CheckBox cbEnable;
        private CycleDetectorSetupProperties cycleDetectProperties;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectorProperties));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.cbEnable = new System.Windows.Forms.CheckBox();
            this.cycleDetectProperties = new CycleDetectorSetupProperties();
            this.measurementMethodProperties = new MeasurementMethodProperties();
            this.measurementPointProperties = new MeasurementPointProperties();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel.Controls.Add(this.cycleDetectProperties, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.measurementMethodProperties, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.measurementPointProperties, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.cbEnable, 0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // cbEnable
            // 
            resources.ApplyResources(this.cbEnable, "cbEnable");
            this.cbEnable.Name = "cbEnable";
            // 
            // cycleDetectProperties
            // 
            resources.ApplyResources(this.cycleDetectProperties, "cycleDetectProperties");
            this.cycleDetectProperties.Name = "cycleDetectProperties";
            // 
            // measurementMethodProperties
            // 
            resources.ApplyResources(this.measurementMethodProperties, "measurementMethodProperties");
            this.measurementMethodProperties.Name = "measurementMethodProperties";
            // 
            // measurementPointProperties
            // 
            resources.ApplyResources(this.measurementPointProperties, "measurementPointProperties");
            this.measurementPointProperties.Name = "measurementPointProperties";
            // 
            // ConnectorProperties
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ConnectorProperties";
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
