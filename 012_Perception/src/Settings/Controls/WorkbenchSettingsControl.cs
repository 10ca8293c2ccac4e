/*
 * Binds one check box both ways to the UseVwbCompression flag of a WorkbenchSettings object. The
 * constructor subscribes to the object's property changes before building the controls. OnDisposed
 * removes that subscription again. Any property change refreshes the box, and ticking the box
 * writes the flag back.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Core.Property;

namespace Perception.Settings.Controls
{
    internal class WorkbenchSettingsControl : UserControl
    {
        #region Instance Data
        private IContainer components;
        private GroupBox groupBox1;
        private Label lblRetention;
        private CheckBox chkUseCompression;
        private WorkbenchSettings _settings;
        #endregion

        #region Initialization
        public WorkbenchSettingsControl(WorkbenchSettings settings)
        {
            _settings = settings;
            PropertyChanged.HookPropertyChanged(_settings, OnPropertyChanged);
            this.Disposed += OnDisposed;
            InitializeComponent();
            UpdateControls();
        }
        #endregion

        #region Event Handlers

        private void OnDisposed(object sender, EventArgs e)
        {
            PropertyChanged.UnhookPropertyChanged(_settings, OnPropertyChanged);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateControls();
        }

        private void UpdateControls()
        {
            chkUseCompression.Checked = _settings.UseVwbCompression;
        }

        /// <summary>
        /// Also raised when UpdateControls changes Checked. It then writes back the same value, and
        /// since CheckedChanged fires only on an actual change, the round trip stops there.
        /// </summary>
        private void chkUseCompression_CheckedChanged(object sender, EventArgs e)
        {
            _settings.UseVwbCompression = chkUseCompression.Checked;
        }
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
        #region Designer Generated Code
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WorkbenchSettingsControl));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkUseCompression = new System.Windows.Forms.CheckBox();
            this.lblRetention = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.chkUseCompression);
            this.groupBox1.Controls.Add(this.lblRetention);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // chkUseCompression
            // 
            resources.ApplyResources(this.chkUseCompression, "chkUseCompression");
            this.chkUseCompression.Name = "chkUseCompression";
            this.chkUseCompression.UseVisualStyleBackColor = true;
            this.chkUseCompression.CheckedChanged += new System.EventHandler(this.chkUseCompression_CheckedChanged);
            // 
            // lblRetention
            // 
            resources.ApplyResources(this.lblRetention, "lblRetention");
            this.lblRetention.Name = "lblRetention";
            // 
            // WorkbenchSettingsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "WorkbenchSettingsControl";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
        #endregion
    }
}
