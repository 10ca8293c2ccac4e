/*
 * Collects eleven on/off choices for warning and message dialogs, grouped by area. At construction
 * each check box is loaded from its application setting. The public Setting_ properties then read
 * or set the check box directly, so callers see the on-screen state. When hardware control is not
 * allowed, three of the five groups are hidden. Their boxes keep the loaded values, so reading
 * those properties returns the stored settings unchanged.
 */
using System.Windows.Forms;
using Perception.Properties;

namespace Perception.Settings.Controls
{
    // Controls for setting warnings.
    internal class WarningsControl : UserControl
    {
        private System.ComponentModel.IContainer components;
        private GroupBox grpServer;
        private CheckBox chkShowActiveRecordingOpenWarning;
		private CheckBox chkShowRemoveFolderWarning;
		private GroupBox grpWorkbench;
		private CheckBox chkShowLoadUsermodeChanged;
		private CheckBox chkShowMissingDisplaySetupWarning;
		private CheckBox chkShowSingleGroupRecorderWarning;
		private GroupBox grpHWConfiguration;
		private GroupBox grpDataThroughput;
		private CheckBox chkShowDataTransferWarning;
		private CheckBox chkShowDataTransferMaximum;
		private CheckBox chkShowSensorSettingsChanged;
		private CheckBox chkShowSensorNotFound;
		private CheckBox chkShowUnsupportedHardwareChanged;
		private GroupBox grpSystemHealth;
		private CheckBox chkShowSystemHealthWarning;
		private CheckBox chkShowSystemHealthError;

        /// <summary>
        /// Maps to the active-recording-open check box, which is loaded from
        /// ShowRecordingDoubleClickWarning.
        /// </summary>
        public bool Setting_DialogOnRecordingDoubleClick
        {
            get
            {
                return chkShowActiveRecordingOpenWarning.Checked;
            }
            set
            {
                chkShowActiveRecordingOpenWarning.Checked = value;
            }
        }

		public bool Setting_ShowFolderRemoveWarning
		{
			get
			{
				return chkShowRemoveFolderWarning.Checked;
			}
			set
			{
				chkShowRemoveFolderWarning.Checked = value;
			}
		}

		/// <summary>
		/// Loaded from ShowDisplaySetupWarning. The box sits in the server group, which stays
		/// visible in every case.
		/// </summary>
		public bool Setting_ShowDisplaySetupWarning
		{
			get
			{
				return chkShowMissingDisplaySetupWarning.Checked;
			}
			set
			{
				chkShowMissingDisplaySetupWarning.Checked = value;
			}
		}

		/// <summary>
		/// This is the only box in the workbench group, so it is hidden whenever that group is.
		/// </summary>
		public bool Setting_ShowLoadUsermodeChangedWarning
		{
			get
			{
				return chkShowLoadUsermodeChanged.Checked;
			}
			set
			{
				chkShowLoadUsermodeChanged.Checked = value;
			}
		}

		/// <summary>
		/// Loaded from ShowAllRecordersInOneGroupWarning. Its box sits in the hardware
		/// configuration group, not the workbench group.
		/// </summary>
		public bool Setting_ShowSingleGroupRecorderWarning
		{
			get
			{
				return chkShowSingleGroupRecorderWarning.Checked;
			}
			set
			{
				chkShowSingleGroupRecorderWarning.Checked = value;
			}
		}

		/// <summary>
		/// The error dialog pairs with the data-transfer maximum box and
		/// ShowPerformanceErrorDialog. The warning dialog below pairs with the data-transfer
		/// warning box and ShowPerformanceWarningDialog.
		/// </summary>
		public bool Setting_ShowPerformanceErrorDialog
		{
			get
			{
				return chkShowDataTransferMaximum.Checked;
			}
			set
			{
				chkShowDataTransferMaximum.Checked = value;
			}
		}

		public bool Setting_ShowPerformanceWarningDialog
		{
			get
			{
				return chkShowDataTransferWarning.Checked;
			}
			set
			{
				chkShowDataTransferWarning.Checked = value;
			}
		}

		/// <summary>
		/// Loaded from ShowSensorNotFoundWarning, and hidden together with the hardware
		/// configuration group.
		/// </summary>
		public bool Setting_ShowSensorNotFound
		{
			get
			{
				return chkShowSensorNotFound.Checked;
			}
			set
			{
				chkShowSensorNotFound.Checked = value;
			}
		}

		/// <summary>
		/// Backs the sensor-settings-changed box, which is loaded from
		/// ShowSensorSettingsChangedWarning.
		/// </summary>
		public bool Setting_ShowSensorChanged
		{
			get
			{
				return chkShowSensorSettingsChanged.Checked;
			}
			set
			{
				chkShowSensorSettingsChanged.Checked = value;
			}
		}

		/// <summary>
		/// Whether to show the "Unsupported Hardware Changed" message box.
		/// </summary>
		public bool Setting_ShowUnsupportedHardwareChanged
		{
			// Loaded from the WarnForUnsupportedMF setting, whose name differs from this
			// property's.
			get
			{
				return chkShowUnsupportedHardwareChanged.Checked;
			}
			set
			{
				chkShowUnsupportedHardwareChanged.Checked = value;
			}
		}

		/// <summary>
		/// Whether to show the "System Health Error" message boxes.
		/// </summary>
		public bool Setting_ShowSystemHealthError
		{
			// The two system-health boxes load from ShowProblemProviderErrorDialog and
			// ShowProblemProviderWarningDialog, and their group is never hidden.
			get
			{
				return chkShowSystemHealthError.Checked;
			}
			set
			{
				chkShowSystemHealthError.Checked = value;
			}
		}

		/// <summary>
		/// Whether to show the "System Health Warning" message boxes.
		/// </summary>
		public bool Setting_ShowSystemHealthWarning
		{
			get
			{
				return chkShowSystemHealthWarning.Checked;
			}
			set
			{
				chkShowSystemHealthWarning.Checked = value;
			}
		}

		public WarningsControl()
        {
            InitializeComponent();
            // Must run after InitializeComponent, which creates every box it sets.
            SetInitialValues();

			// Some controls should not be visible when client hardware control is not allowed.
            if (!Preferences.HardwareControlAllowed)
            {
                // Hiding grpHWConfiguration also hides the single-group recorder box, because it
                // is placed there. The server and system health groups stay visible.
                grpDataThroughput.Visible = false;
                grpHWConfiguration.Visible = false;
                grpWorkbench.Visible = false;
            }
        }

        #region Private methods
        /// <summary>
        /// The settings are read once, so changes made elsewhere afterwards are not reflected until
        /// a new control is built.
        /// </summary>
        private void SetInitialValues()
        {
            bool showRecordingOpenWarning = Perception.Properties.Settings.Default.ShowRecordingDoubleClickWarning;
            chkShowActiveRecordingOpenWarning.Checked = showRecordingOpenWarning;
			bool showFolderRemoveWarning = Perception.Properties.Settings.Default.ShowFolderRemoveWarning;
			chkShowRemoveFolderWarning.Checked = showFolderRemoveWarning;
			bool showDisplaySetupWarning = Perception.Properties.Settings.Default.ShowDisplaySetupWarning;
			chkShowMissingDisplaySetupWarning.Checked = showDisplaySetupWarning;
			bool showLoadUsermodeChangedWarning = Perception.Properties.Settings.Default.ShowLoadUsermodeChangedWarning;
			chkShowLoadUsermodeChanged.Checked = showLoadUsermodeChangedWarning;
			bool showSingleGroupRecorderWarning = Perception.Properties.Settings.Default.ShowAllRecordersInOneGroupWarning;
			chkShowSingleGroupRecorderWarning.Checked = showSingleGroupRecorderWarning;
			bool showPerformanceErrorDialog = Perception.Properties.Settings.Default.ShowPerformanceErrorDialog;
			chkShowDataTransferMaximum.Checked = showPerformanceErrorDialog;
			bool showPerformanceWarningDialog = Perception.Properties.Settings.Default.ShowPerformanceWarningDialog;
			chkShowDataTransferWarning.Checked = showPerformanceWarningDialog;
			bool showSensorChanged = Perception.Properties.Settings.Default.ShowSensorSettingsChangedWarning;
			chkShowSensorSettingsChanged.Checked = showSensorChanged;
			bool showSensorNotFound = Perception.Properties.Settings.Default.ShowSensorNotFoundWarning;
			chkShowSensorNotFound.Checked = showSensorNotFound;
			bool showUnsupportedHardwareChanged = Perception.Properties.Settings.Default.WarnForUnsupportedMF;
			chkShowUnsupportedHardwareChanged.Checked = showUnsupportedHardwareChanged;
			bool showSystemHealthError = Perception.Properties.Settings.Default.ShowProblemProviderErrorDialog;
			chkShowSystemHealthError.Checked = showSystemHealthError;
			bool showSystemHealthWarning = Perception.Properties.Settings.Default.ShowProblemProviderWarningDialog;
			chkShowSystemHealthWarning.Checked = showSystemHealthWarning;
        }
        #endregion

		#region Component Designer generated code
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

		/// <summary>
		/// Each control's size, position and text come from the resource file via ApplyResources,
		/// not from this code.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WarningsControl));
			this.grpServer = new System.Windows.Forms.GroupBox();
			this.chkShowMissingDisplaySetupWarning = new System.Windows.Forms.CheckBox();
			this.chkShowRemoveFolderWarning = new System.Windows.Forms.CheckBox();
			this.chkShowActiveRecordingOpenWarning = new System.Windows.Forms.CheckBox();
			this.grpWorkbench = new System.Windows.Forms.GroupBox();
			this.chkShowLoadUsermodeChanged = new System.Windows.Forms.CheckBox();
			this.chkShowSingleGroupRecorderWarning = new System.Windows.Forms.CheckBox();
			this.grpHWConfiguration = new System.Windows.Forms.GroupBox();
			this.chkShowUnsupportedHardwareChanged = new System.Windows.Forms.CheckBox();
			this.chkShowSensorSettingsChanged = new System.Windows.Forms.CheckBox();
			this.chkShowSensorNotFound = new System.Windows.Forms.CheckBox();
			this.grpDataThroughput = new System.Windows.Forms.GroupBox();
			this.chkShowDataTransferWarning = new System.Windows.Forms.CheckBox();
			this.chkShowDataTransferMaximum = new System.Windows.Forms.CheckBox();
			this.grpSystemHealth = new System.Windows.Forms.GroupBox();
			this.chkShowSystemHealthWarning = new System.Windows.Forms.CheckBox();
			this.chkShowSystemHealthError = new System.Windows.Forms.CheckBox();
			this.grpServer.SuspendLayout();
			this.grpWorkbench.SuspendLayout();
			this.grpHWConfiguration.SuspendLayout();
			this.grpDataThroughput.SuspendLayout();
			this.grpSystemHealth.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpServer
			// 
			resources.ApplyResources(this.grpServer, "grpServer");
			this.grpServer.Controls.Add(this.chkShowMissingDisplaySetupWarning);
			this.grpServer.Controls.Add(this.chkShowRemoveFolderWarning);
			this.grpServer.Controls.Add(this.chkShowActiveRecordingOpenWarning);
			this.grpServer.Name = "grpServer";
			this.grpServer.TabStop = false;
			// 
			// chkShowMissingDisplaySetupWarning
			// 
			resources.ApplyResources(this.chkShowMissingDisplaySetupWarning, "chkShowMissingDisplaySetupWarning");
			this.chkShowMissingDisplaySetupWarning.Name = "chkShowMissingDisplaySetupWarning";
			// 
			// chkShowRemoveFolderWarning
			// 
			resources.ApplyResources(this.chkShowRemoveFolderWarning, "chkShowRemoveFolderWarning");
			this.chkShowRemoveFolderWarning.Name = "chkShowRemoveFolderWarning";
			// 
			// chkShowActiveRecordingOpenWarning
			// 
			resources.ApplyResources(this.chkShowActiveRecordingOpenWarning, "chkShowActiveRecordingOpenWarning");
			this.chkShowActiveRecordingOpenWarning.Name = "chkShowActiveRecordingOpenWarning";
			// 
			// grpWorkbench
			// 
			resources.ApplyResources(this.grpWorkbench, "grpWorkbench");
			this.grpWorkbench.Controls.Add(this.chkShowLoadUsermodeChanged);
			this.grpWorkbench.Name = "grpWorkbench";
			this.grpWorkbench.TabStop = false;
			// 
			// chkShowLoadUsermodeChanged
			// 
			resources.ApplyResources(this.chkShowLoadUsermodeChanged, "chkShowLoadUsermodeChanged");
			this.chkShowLoadUsermodeChanged.Name = "chkShowLoadUsermodeChanged";
			// 
			// chkShowSingleGroupRecorderWarning
			// 
			resources.ApplyResources(this.chkShowSingleGroupRecorderWarning, "chkShowSingleGroupRecorderWarning");
			this.chkShowSingleGroupRecorderWarning.Name = "chkShowSingleGroupRecorderWarning";
			// 
			// grpHWConfiguration
			// 
			resources.ApplyResources(this.grpHWConfiguration, "grpHWConfiguration");
			this.grpHWConfiguration.Controls.Add(this.chkShowUnsupportedHardwareChanged);
			this.grpHWConfiguration.Controls.Add(this.chkShowSensorSettingsChanged);
			this.grpHWConfiguration.Controls.Add(this.chkShowSensorNotFound);
			this.grpHWConfiguration.Controls.Add(this.chkShowSingleGroupRecorderWarning);
			this.grpHWConfiguration.Name = "grpHWConfiguration";
			this.grpHWConfiguration.TabStop = false;
			// 
			// chkShowUnsupportedHardwareChanged
			// 
			resources.ApplyResources(this.chkShowUnsupportedHardwareChanged, "chkShowUnsupportedHardwareChanged");
			this.chkShowUnsupportedHardwareChanged.Name = "chkShowUnsupportedHardwareChanged";
			// 
			// chkShowSensorSettingsChanged
			// 
			resources.ApplyResources(this.chkShowSensorSettingsChanged, "chkShowSensorSettingsChanged");
			this.chkShowSensorSettingsChanged.Name = "chkShowSensorSettingsChanged";
			// 
			// chkShowSensorNotFound
			// 
			resources.ApplyResources(this.chkShowSensorNotFound, "chkShowSensorNotFound");
			this.chkShowSensorNotFound.Name = "chkShowSensorNotFound";
			// 
			// grpDataThroughput
			// 
			resources.ApplyResources(this.grpDataThroughput, "grpDataThroughput");
			this.grpDataThroughput.Controls.Add(this.chkShowDataTransferWarning);
			this.grpDataThroughput.Controls.Add(this.chkShowDataTransferMaximum);
			this.grpDataThroughput.Name = "grpDataThroughput";
			this.grpDataThroughput.TabStop = false;
			// 
			// chkShowDataTransferWarning
			// 
			resources.ApplyResources(this.chkShowDataTransferWarning, "chkShowDataTransferWarning");
			this.chkShowDataTransferWarning.Name = "chkShowDataTransferWarning";
			// 
			// chkShowDataTransferMaximum
			// 
			resources.ApplyResources(this.chkShowDataTransferMaximum, "chkShowDataTransferMaximum");
			this.chkShowDataTransferMaximum.Name = "chkShowDataTransferMaximum";
			// 
			// grpSystemHealth
			// 
			resources.ApplyResources(this.grpSystemHealth, "grpSystemHealth");
			this.grpSystemHealth.Controls.Add(this.chkShowSystemHealthWarning);
			this.grpSystemHealth.Controls.Add(this.chkShowSystemHealthError);
			this.grpSystemHealth.Name = "grpSystemHealth";
			this.grpSystemHealth.TabStop = false;
			// 
			// chkShowSystemHealthWarning
			// 
			resources.ApplyResources(this.chkShowSystemHealthWarning, "chkShowSystemHealthWarning");
			this.chkShowSystemHealthWarning.Name = "chkShowSystemHealthWarning";
			// 
			// chkShowSystemHealthError
			// 
			resources.ApplyResources(this.chkShowSystemHealthError, "chkShowSystemHealthError");
			this.chkShowSystemHealthError.Name = "chkShowSystemHealthError";
			// 
			// WarningsControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.grpSystemHealth);
			this.Controls.Add(this.grpDataThroughput);
			this.Controls.Add(this.grpHWConfiguration);
			this.Controls.Add(this.grpWorkbench);
			this.Controls.Add(this.grpServer);
			this.Name = "WarningsControl";
			this.grpServer.ResumeLayout(false);
			this.grpWorkbench.ResumeLayout(false);
			this.grpHWConfiguration.ResumeLayout(false);
			this.grpDataThroughput.ResumeLayout(false);
			this.grpSystemHealth.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
