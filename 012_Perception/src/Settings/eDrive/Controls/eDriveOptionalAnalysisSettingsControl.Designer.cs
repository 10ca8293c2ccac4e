namespace Perception.Settings.eDrive.Controls
{
    partial class eDriveOptionalAnalysisSettingsControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private Perception.PowerWizard.OptionalAnalysisPreferencesSettings defaultPreferences;
        private Perception.Controls.Extended_Controls.BorderedLabel lblDescription;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(eDriveOptionalAnalysisSettingsControl));
            this.lblDescription = new Perception.Controls.Extended_Controls.BorderedLabel();
            this.defaultPreferences = new Perception.PowerWizard.OptionalAnalysisPreferencesSettings();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.BorderColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // defaultPreferences
            // 
            resources.ApplyResources(this.defaultPreferences, "defaultPreferences");
            this.defaultPreferences.Name = "defaultPreferences";
            // 
            // eDriveOptionalAnalysisSettingsControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.defaultPreferences);
            this.Controls.Add(this.lblDescription);
            this.Name = "eDriveOptionalAnalysisSettingsControl";
            this.ResumeLayout(false);
        }
    }
}
