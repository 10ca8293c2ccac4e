namespace TALBEVIO.IntegratedSystem.Control
{
    partial class SettingsWatchDogControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox checkWatchDogEnabled;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.BindingSource controlSettingsBindingSource;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsWatchDogControl));
            this.checkWatchDogEnabled = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.controlSettingsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.controlSettingsBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // checkWatchDogEnabled
            // 
            resources.ApplyResources(this.checkWatchDogEnabled, "checkWatchDogEnabled");
            this.checkWatchDogEnabled.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.controlSettingsBindingSource, "WatchdogEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.checkWatchDogEnabled.Name = "checkWatchDogEnabled";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // controlSettingsBindingSource
            // 
            this.controlSettingsBindingSource.DataSource = typeof(TALBEVIO.IntegratedSystem.Control.ControlSettings);
            // 
            // SettingsWatchDogControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.checkWatchDogEnabled);
            this.Name = "SettingsWatchDogControl";
            ((System.ComponentModel.ISupportInitialize)(this.controlSettingsBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
