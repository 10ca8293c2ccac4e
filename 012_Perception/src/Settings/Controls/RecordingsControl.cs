/*
 * Builds a settings page for recording and automerge options and keeps its dependent controls
 * enabled or disabled in step with each other. The constructor creates the controls, places an
 * information icon with a tooltip beside several options, loads saved values through TryGetSetting
 * with a default for each key, and then sets the initial enabled states. Paired properties let the
 * caller read or write each option straight from the control state. Event handlers tie the
 * controls together: split recording gates the rollover controls, the automerge checkbox gates the
 * storage and timing controls, and the two storage radio buttons switch between the fixed label
 * and the browse box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Properties;

namespace Perception.Settings.Controls
{
	using Settings = Perception.Properties.Settings;

	internal class RecordingsControl : UserControl
	{
		/// <summary>
		/// Order matters here: UpdateRollover runs once before the CheckedChanged handler is
		/// attached. If the saved split value equals the checkbox's starting state,
		/// SetInitialValues raises no event, so that first call is what sets up the rollover
		/// controls.
		/// </summary>
		public RecordingsControl()
		{
			InitializeComponent();

			UpdateRollover();

			edtSplitRollover.Leave += EdtSplitRollover_Leave;
			chkSplitRecording.CheckedChanged += ChkSplitRecording_CheckedChanged;

			//Set disk icon locations for single/multi file
			pbSingleFile.Location = new Point(rdbSingleFile.Right + 5, rdbSingleFile.Bottom - pbSingleFile.Height);
			pbMultiFiles.Location = new Point(rdbMultiFile.Right + 5, rdbMultiFile.Bottom - pbSingleFile.Height);

			// Each information icon sits five pixels (six for the last one) right of its control
			// and is bottom-aligned to it. pbSingleFile's height is the vertical reference for all
			// of them.
			pbSplitRecording.Location = new Point(chkSplitRecording.Right + 5, chkSplitRecording.Bottom - pbSingleFile.Height);

			pbSuspendStorage.Location = new Point(chkSuspendAtStart.Right + 5, chkSuspendAtStart.Bottom - pbSingleFile.Height);

			pbStorageSettings.Location = new Point(chkStoreSettings.Right + 6, chkStoreSettings.Bottom - pbSingleFile.Height);

			pbSingleFile.BackgroundImage = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);
			pbMultiFiles.BackgroundImage = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);
			pbSplitRecording.BackgroundImage = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);
			pbSuspendStorage.BackgroundImage = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);
			pbStorageSettings.BackgroundImage = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaInformation, 16, 16);

			//Set right align to the split rollover.
			edtSplitRollover.TextAlign = HorizontalAlignment.Right;

			// The tooltips are attached to the icons, not to the options, so the help text appears
			// when hovering over the icon.
			toolTip.SetToolTip(pbSingleFile, Perception.Properties.Resources.IDS_RECPREF_SINGLEFILE);
			toolTip.SetToolTip(pbMultiFiles, Perception.Properties.Resources.IDS_RECPREF_MULTIFILE);
			toolTip.SetToolTip(pbSplitRecording, Perception.Properties.Resources.IDS_RECPREF_SPLITRECORDING);
			toolTip.SetToolTip(pbSuspendStorage, Perception.Properties.Resources.IDS_RECPREF_STARTSUSPENDED);
			toolTip.SetToolTip(pbStorageSettings, Perception.Properties.Resources.IDS_RECPREF_STORESETTINGS);

			// Enabled states are computed only after the saved values are loaded, because
			// SetEnabledAutomergeControls reads the checked state of the automerge checkbox and
			// radio buttons.
			SetInitialValues();
			SetEnabledAutomergeControls();
		}

		#region Recording Settings

		public bool Setting_ShowAdvancedRecordingActions
		{
			get { return chkShowAdvancedRecordingActions.Checked; }
			set { chkShowAdvancedRecordingActions.Checked = value; }
		}

		public bool Setting_SingleFileRecording
		{
			get { return rdbSingleFile.Checked; }
			set { rdbSingleFile.Checked = value; }
		}

		internal bool Setting_SplitRecording
		{
			get { return chkSplitRecording.Checked; }
			set { chkSplitRecording.Checked = value; }
		}

		internal bool Setting_SuspendAtStart
		{
			get { return chkSuspendAtStart.Checked; }
			set { chkSuspendAtStart.Checked = value; }
		}

		internal bool Setting_UseContinuousRollover
		{
			get { return chkSplitRollover.Checked; }
			set { chkSplitRollover.Checked = value; }
		}

		/// <summary>
		/// Getter falls back to 10 when the text is not an integer, so "abc" gives 10. It does not
		/// clamp, so "0" is returned as 0 unless the Leave handler has already corrected the text.
		/// The setter writes the value without checking it.
		/// </summary>
		internal int Setting_RolloverInSeconds
		{
			get
			{
				int intRolloverInSeconds;

				if (!int.TryParse(edtSplitRollover.Text, out intRolloverInSeconds))
				{
					//No valid value in the edit.
					intRolloverInSeconds = 10;
				}

				return intRolloverInSeconds;
			}
			set
			{
				edtSplitRollover.Text = value.ToString();
			}
		}

		internal bool Setting_StoreSettings
		{
			get { return chkStoreSettings.Checked; }
			set { chkStoreSettings.Checked = value; }
		}
		#endregion

		#region Autoemerge settings

		/// <summary>
		/// Reads the label text, which UseCurrentStorageLocation_CheckedChanged may have replaced
		/// with the recording manager's current folder.
		/// </summary>
		internal string Setting_CurrentPerceptionStorageLocation
		{
			get { return lbPerceptionStorageLocation.Text; }
			set { lbPerceptionStorageLocation.Text = value; }
		}

		internal string Setting_UserSelectedStorageLocation
		{
			get { return tbAnotherStorageLocation.Text; }
			set { tbAnotherStorageLocation.Text = value; }
		}

		internal bool Setting_AutoMergeEnabled
		{
			get { return chkAutoMergeEnable.Checked; }
			set { chkAutoMergeEnable.Checked = value; }
		}

		internal bool Setting_UseCurrentStorageLocation
		{
			get { return rdbUseCurrentStorageLocation.Checked; }
			set { rdbUseCurrentStorageLocation.Checked = value; }
		}

		internal bool Setting_UseUserSelectedStorageLocation
		{
			get { return rdbUseUserSelectedStorageLocation.Checked; }
			set { rdbUseUserSelectedStorageLocation.Checked = value; }
		}

		internal bool Setting_DeleteAfterMerge
		{
			get { return chkDeleteAfterMerge.Checked; }
			set { chkDeleteAfterMerge.Checked = value; }
		}

		internal bool Setting_AutoMergeImmediately
		{
			get { return rdbImmediate.Checked; }
			set { rdbImmediate.Checked = value; }
		}

		internal bool Setting_AutoMergeAfterRecordingClosed
		{
			get { return rdbAfterClose.Checked; }
			set { rdbAfterClose.Checked = value; }
		}
		#endregion

		void ChkSplitRecording_CheckedChanged(object sender, EventArgs e)
		{
			UpdateRollover();
		}

		#region Event Handler
		/// <summary>
		/// Indeterminate acts as a remembered "checked" state while split recording is off. Turning
		/// split off changes a checked rollover to Indeterminate, and turning it back on restores
		/// Checked, so the user's choice survives the toggle.
		/// </summary>
		void UpdateRollover()
		{
			chkSplitRollover.Enabled = chkSplitRecording.Checked;

			if (chkSplitRecording.Checked)
			{
				//Only do this if we are changing state from unchecked => checked
				if (chkSplitRollover.CheckState == CheckState.Indeterminate)
				{
					chkSplitRollover.CheckState = CheckState.Checked;
				}

				edtSplitRollover.Enabled = true;
				lblSplitRollover.Enabled = true;
			}
			else
			{
				if (chkSplitRollover.CheckState == CheckState.Checked)
				{
					chkSplitRollover.CheckState = CheckState.Indeterminate;
				}

				edtSplitRollover.Enabled = false;
				lblSplitRollover.Enabled = false;
			}
		}

		/// <summary>
		/// Normalises the typed value when focus leaves the box. For example, "abc" becomes "10",
		/// "0" and "-3" become "1", "007" becomes "7", and "25" stays "25". There is no upper
		/// bound.
		/// </summary>
		void EdtSplitRollover_Leave(object sender, EventArgs e)
		{
			int newRolloverInSeconds;

			if (!int.TryParse(edtSplitRollover.Text, out newRolloverInSeconds))
			{
				//fall back to the default value
				newRolloverInSeconds = 10;
			}

			//Make sure the number is within an acceptable range
			if (newRolloverInSeconds < 1)
			{
				newRolloverInSeconds = 1;
			}

			//Update the UI
			edtSplitRollover.Text = newRolloverInSeconds.ToString();
		}

		/// <summary>
		/// Set the initial values of the user control which are being set from Configuration File.
		/// </summary>
		private void SetInitialValues()
		{
			// Recording tab page settings
			chkShowAdvancedRecordingActions.Checked = Settings.Default.TryGetSetting("ShowAdvancedRecordingActions", false);
			rdbSingleFile.Checked = Settings.Default.TryGetSetting("SingleFileRecording", true);
			// Sets the multi-file option to the opposite of single-file so that exactly one of the
			// pair starts checked.
			rdbMultiFile.Checked = !rdbSingleFile.Checked;
			chkSplitRecording.Checked = Settings.Default.TryGetSetting("SplitRecording", false);
			chkSuspendAtStart.Checked = Settings.Default.TryGetSetting("SuspendStorageAtStart", false);
			chkStoreSettings.Checked = Settings.Default.TryGetSetting("StoreSettings", false);
			// Continuous rollover starts checked only when split recording is also saved as on.
			chkSplitRollover.Checked = chkSplitRecording.Checked && Settings.Default.TryGetSetting("UseContinuousRollover", false);
			edtSplitRollover.Text = Settings.Default.TryGetSetting("RolloverInSeconds", 10).ToString();

			// Video Autemerge tab page settings
			chkAutoMergeEnable.Checked = Settings.Default.TryGetSetting("AutoMergeStorageEnabled", false);
			chkDeleteAfterMerge.Checked = Settings.Default.TryGetSetting("DeleteOriginalMergeFiles", false);

			// CurrentPerceptionStorage paths
			lbPerceptionStorageLocation.Text = Settings.Default.TryGetSetting("CurrentPerceptionStorage", @"C:\Instrument Recordings").ToString();
			// When this changes the radio from unchecked to checked,
			// UseCurrentStorageLocation_CheckedChanged fires and overwrites the label just loaded
			// with the recording manager's current folder path.
			rdbUseCurrentStorageLocation.Checked = Settings.Default.TryGetSetting("UseCurrentPerceptionStorage", true);
			rdbUseUserSelectedStorageLocation.Checked = Settings.Default.TryGetSetting("UseUserSelectedStorage", false);
			tbAnotherStorageLocation.Text = Settings.Default.TryGetSetting("UserSelectedStorage", @"C:\Instrument Recordings").ToString();
			// The constructor overwrites this enabled state right away when it calls
			// SetEnabledAutomergeControls.
			tbAnotherStorageLocation.Enabled = Settings.Default.TryGetSetting("UseUserSelectedStorage", false);

			// Autemerge after
			rdbImmediate.Checked = Settings.Default.TryGetSetting("AutoMergeImmediately", false);
			// Both timing radios share groupBox2, so checking one clears the other; if both saved
			// values are true, this later assignment wins.
			rdbAfterClose.Checked = Settings.Default.TryGetSetting("AutoMergeAfterRecordingClosed", true);
		}

		/// <summary>
		/// Wired to the automerge checkbox in InitializeComponent.
		/// </summary>
		private void RecordingStorageEnable_CheckedChanged(object sender, EventArgs e)
		{
			SetEnabledAutomergeControls();
		}

		/// <summary>
		/// Enables or disables controls depending on whether or not automerge is enabled or disabled.
		/// </summary>
		private void SetEnabledAutomergeControls()
		{
			bool automergeEnabled = chkAutoMergeEnable.Checked;
			lbPerceptionStorageLocation.Enabled = automergeEnabled && rdbUseCurrentStorageLocation.Checked;
			tbAnotherStorageLocation.Enabled = automergeEnabled && rdbUseUserSelectedStorageLocation.Checked;
			rdbImmediate.Enabled = automergeEnabled;
			rdbAfterClose.Enabled = automergeEnabled;
			chkDeleteAfterMerge.Enabled = automergeEnabled;
			rdbUseCurrentStorageLocation.Enabled = automergeEnabled;
			rdbUseUserSelectedStorageLocation.Enabled = automergeEnabled;
			btnBrowse.Enabled = automergeEnabled && Setting_UseUserSelectedStorageLocation;
		}

		/// <summary>
		/// If the dialog is cancelled, the text box keeps its current path.
		/// </summary>
		private void Browse_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog perceptionStorage = new FolderBrowserDialog();

			if (perceptionStorage.ShowDialog() == DialogResult.OK)
			{
				tbAnotherStorageLocation.Text = perceptionStorage.SelectedPath;
			}
		}

		/// <summary>
		/// CheckedChanged fires on both check and uncheck, so the handler acts only when this radio
		/// becomes checked. The label's enabled state follows the automerge checkbox, and its text
		/// is replaced with the live current folder path.
		/// </summary>
		private void UseCurrentStorageLocation_CheckedChanged(object sender, EventArgs e)
		{
			if (Setting_UseCurrentStorageLocation)
			{
				btnBrowse.Enabled = false;
				tbAnotherStorageLocation.Enabled = false;
				lbPerceptionStorageLocation.Enabled = Setting_AutoMergeEnabled;

				string currentFolder = GlobalManager.Instance.RecordingManager.CurrentFolder.Path;
				lbPerceptionStorageLocation.Text = currentFolder;
			}
		}

		/// <summary>
		/// Unlike SetEnabledAutomergeControls, this handler does not consult the automerge checkbox
		/// when enabling Browse and the text box.
		/// </summary>
		private void UseUserSelectedStorageLocation_CheckedChanged(object sender, EventArgs e)
		{
			if (Setting_UseUserSelectedStorageLocation)
			{
				btnBrowse.Enabled = true;
				tbAnotherStorageLocation.Enabled = true;
				lbPerceptionStorageLocation.Enabled = false;
			}
		}
		#endregion

		/// <summary>
		/// Runs when focus leaves the path box. A folder that does not exist, including an empty
		/// string, is replaced with the saved path and an error is shown. e.Cancel is not set, so
		/// focus still moves on.
		/// </summary>
		private void AnotherStorageLocation_Validating(object sender, CancelEventArgs e)
		{
			if (!Directory.Exists(tbAnotherStorageLocation.Text))
			{
				tbAnotherStorageLocation.Text = Settings.Default.TryGetSetting("UserSelectedStorage", @"C:\Instrument Recordings").ToString();
				PerceptionMessageBox.Show(Perception.Properties.Resources.IDS_AUTOMERGE_InvalidPath, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components owns the tooltip, which was created with it in InitializeComponent, so
			// disposing the container releases it.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Must run before any code touches the controls. Text, size and position come from the
		/// resource file through ApplyResources. This method wires the handlers for the automerge
		/// checkbox, path validation, both storage radios and Browse, while the split checkbox and
		/// rollover box are wired in the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecordingsControl));
			this.grpServer = new System.Windows.Forms.GroupBox();
			this.chkShowAdvancedRecordingActions = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.pbStorageSettings = new System.Windows.Forms.PictureBox();
			this.chkStoreSettings = new System.Windows.Forms.CheckBox();
			this.lblSplitRollover = new System.Windows.Forms.Label();
			this.edtSplitRollover = new System.Windows.Forms.TextBox();
			this.chkSplitRollover = new System.Windows.Forms.CheckBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.pbMultiFiles = new System.Windows.Forms.PictureBox();
			this.pbSingleFile = new System.Windows.Forms.PictureBox();
			this.rdbSingleFile = new System.Windows.Forms.RadioButton();
			this.rdbMultiFile = new System.Windows.Forms.RadioButton();
			this.pbSuspendStorage = new System.Windows.Forms.PictureBox();
			this.pbSplitRecording = new System.Windows.Forms.PictureBox();
			this.chkSplitRecording = new System.Windows.Forms.CheckBox();
			this.chkSuspendAtStart = new System.Windows.Forms.CheckBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.rdbAfterClose = new System.Windows.Forms.RadioButton();
			this.rdbImmediate = new System.Windows.Forms.RadioButton();
			this.chkDeleteAfterMerge = new System.Windows.Forms.CheckBox();
			this.chkAutoMergeEnable = new System.Windows.Forms.CheckBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.tbAnotherStorageLocation = new System.Windows.Forms.TextBox();
			this.lbPerceptionStorageLocation = new System.Windows.Forms.Label();
			this.rdbUseCurrentStorageLocation = new System.Windows.Forms.RadioButton();
			this.rdbUseUserSelectedStorageLocation = new System.Windows.Forms.RadioButton();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
			this.grpServer.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbStorageSettings)).BeginInit();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbMultiFiles)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbSingleFile)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbSuspendStorage)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbSplitRecording)).BeginInit();
			this.groupBox2.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpServer
			// 
			this.grpServer.Controls.Add(this.chkShowAdvancedRecordingActions);
			resources.ApplyResources(this.grpServer, "grpServer");
			this.grpServer.Name = "grpServer";
			this.grpServer.TabStop = false;
			// 
			// chkShowAdvancedRecordingActions
			// 
			resources.ApplyResources(this.chkShowAdvancedRecordingActions, "chkShowAdvancedRecordingActions");
			this.chkShowAdvancedRecordingActions.Name = "chkShowAdvancedRecordingActions";
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.pbStorageSettings);
			this.groupBox1.Controls.Add(this.chkStoreSettings);
			this.groupBox1.Controls.Add(this.lblSplitRollover);
			this.groupBox1.Controls.Add(this.edtSplitRollover);
			this.groupBox1.Controls.Add(this.chkSplitRollover);
			this.groupBox1.Controls.Add(this.panel1);
			this.groupBox1.Controls.Add(this.pbSuspendStorage);
			this.groupBox1.Controls.Add(this.pbSplitRecording);
			this.groupBox1.Controls.Add(this.chkSplitRecording);
			this.groupBox1.Controls.Add(this.chkSuspendAtStart);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// pbStorageSettings
			// 
			resources.ApplyResources(this.pbStorageSettings, "pbStorageSettings");
			this.pbStorageSettings.Name = "pbStorageSettings";
			this.pbStorageSettings.TabStop = false;
			// 
			// chkStoreSettings
			// 
			resources.ApplyResources(this.chkStoreSettings, "chkStoreSettings");
			this.chkStoreSettings.Name = "chkStoreSettings";
			this.chkStoreSettings.UseVisualStyleBackColor = true;
			// 
			// lblSplitRollover
			// 
			resources.ApplyResources(this.lblSplitRollover, "lblSplitRollover");
			this.lblSplitRollover.Name = "lblSplitRollover";
			// 
			// edtSplitRollover
			// 
			resources.ApplyResources(this.edtSplitRollover, "edtSplitRollover");
			this.edtSplitRollover.Name = "edtSplitRollover";
			// 
			// chkSplitRollover
			// 
			resources.ApplyResources(this.chkSplitRollover, "chkSplitRollover");
			this.chkSplitRollover.Name = "chkSplitRollover";
			this.chkSplitRollover.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.pbMultiFiles);
			this.panel1.Controls.Add(this.pbSingleFile);
			this.panel1.Controls.Add(this.rdbSingleFile);
			this.panel1.Controls.Add(this.rdbMultiFile);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// pbMultiFiles
			// 
			resources.ApplyResources(this.pbMultiFiles, "pbMultiFiles");
			this.pbMultiFiles.Name = "pbMultiFiles";
			this.pbMultiFiles.TabStop = false;
			// 
			// pbSingleFile
			// 
			resources.ApplyResources(this.pbSingleFile, "pbSingleFile");
			this.pbSingleFile.Name = "pbSingleFile";
			this.pbSingleFile.TabStop = false;
			// 
			// rdbSingleFile
			// 
			resources.ApplyResources(this.rdbSingleFile, "rdbSingleFile");
			this.rdbSingleFile.Name = "rdbSingleFile";
			this.rdbSingleFile.TabStop = true;
			// 
			// rdbMultiFile
			// 
			resources.ApplyResources(this.rdbMultiFile, "rdbMultiFile");
			this.rdbMultiFile.Name = "rdbMultiFile";
			this.rdbMultiFile.TabStop = true;
			// 
			// pbSuspendStorage
			// 
			resources.ApplyResources(this.pbSuspendStorage, "pbSuspendStorage");
			this.pbSuspendStorage.Name = "pbSuspendStorage";
			this.pbSuspendStorage.TabStop = false;
			// 
			// pbSplitRecording
			// 
			resources.ApplyResources(this.pbSplitRecording, "pbSplitRecording");
			this.pbSplitRecording.Name = "pbSplitRecording";
			this.pbSplitRecording.TabStop = false;
			// 
			// chkSplitRecording
			// 
			resources.ApplyResources(this.chkSplitRecording, "chkSplitRecording");
			this.chkSplitRecording.Name = "chkSplitRecording";
			this.chkSplitRecording.UseVisualStyleBackColor = true;
			// 
			// chkSuspendAtStart
			// 
			resources.ApplyResources(this.chkSuspendAtStart, "chkSuspendAtStart");
			this.chkSuspendAtStart.Name = "chkSuspendAtStart";
			this.chkSuspendAtStart.UseVisualStyleBackColor = true;
			// 
			// groupBox2
			// 
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Controls.Add(this.rdbAfterClose);
			this.groupBox2.Controls.Add(this.rdbImmediate);
			this.groupBox2.Controls.Add(this.chkDeleteAfterMerge);
			this.groupBox2.Controls.Add(this.chkAutoMergeEnable);
			this.groupBox2.Controls.Add(this.panel2);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// rdbAfterClose
			// 
			resources.ApplyResources(this.rdbAfterClose, "rdbAfterClose");
			this.rdbAfterClose.Name = "rdbAfterClose";
			this.rdbAfterClose.TabStop = true;
			// 
			// rdbImmediate
			// 
			resources.ApplyResources(this.rdbImmediate, "rdbImmediate");
			this.rdbImmediate.Name = "rdbImmediate";
			this.rdbImmediate.TabStop = true;
			// 
			// chkDeleteAfterMerge
			// 
			resources.ApplyResources(this.chkDeleteAfterMerge, "chkDeleteAfterMerge");
			this.chkDeleteAfterMerge.Name = "chkDeleteAfterMerge";
			this.chkDeleteAfterMerge.UseVisualStyleBackColor = true;
			// 
			// chkAutoMergeEnable
			// 
			resources.ApplyResources(this.chkAutoMergeEnable, "chkAutoMergeEnable");
			this.chkAutoMergeEnable.Name = "chkAutoMergeEnable";
			this.chkAutoMergeEnable.UseVisualStyleBackColor = true;
			this.chkAutoMergeEnable.CheckedChanged += new System.EventHandler(this.RecordingStorageEnable_CheckedChanged);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.tbAnotherStorageLocation);
			this.panel2.Controls.Add(this.lbPerceptionStorageLocation);
			this.panel2.Controls.Add(this.rdbUseCurrentStorageLocation);
			this.panel2.Controls.Add(this.rdbUseUserSelectedStorageLocation);
			this.panel2.Controls.Add(this.btnBrowse);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// tbAnotherStorageLocation
			// 
			resources.ApplyResources(this.tbAnotherStorageLocation, "tbAnotherStorageLocation");
			this.tbAnotherStorageLocation.Name = "tbAnotherStorageLocation";
			this.tbAnotherStorageLocation.Validating += new System.ComponentModel.CancelEventHandler(this.AnotherStorageLocation_Validating);
			// 
			// lbPerceptionStorageLocation
			// 
			resources.ApplyResources(this.lbPerceptionStorageLocation, "lbPerceptionStorageLocation");
			this.lbPerceptionStorageLocation.Name = "lbPerceptionStorageLocation";
			// 
			// rdbUseCurrentStorageLocation
			// 
			resources.ApplyResources(this.rdbUseCurrentStorageLocation, "rdbUseCurrentStorageLocation");
			this.rdbUseCurrentStorageLocation.Name = "rdbUseCurrentStorageLocation";
			this.rdbUseCurrentStorageLocation.TabStop = true;
			this.rdbUseCurrentStorageLocation.CheckedChanged += new System.EventHandler(this.UseCurrentStorageLocation_CheckedChanged);
			// 
			// rdbUseUserSelectedStorageLocation
			// 
			resources.ApplyResources(this.rdbUseUserSelectedStorageLocation, "rdbUseUserSelectedStorageLocation");
			this.rdbUseUserSelectedStorageLocation.Name = "rdbUseUserSelectedStorageLocation";
			this.rdbUseUserSelectedStorageLocation.TabStop = true;
			this.rdbUseUserSelectedStorageLocation.CheckedChanged += new System.EventHandler(this.UseUserSelectedStorageLocation_CheckedChanged);
			// 
			// btnBrowse
			// 
			resources.ApplyResources(this.btnBrowse, "btnBrowse");
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new System.EventHandler(this.Browse_Click);
			// 
			// RecordingsControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.grpServer);
			this.Name = "RecordingsControl";
			resources.ApplyResources(this, "$this");
			this.grpServer.ResumeLayout(false);
			this.grpServer.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbStorageSettings)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbMultiFiles)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbSingleFile)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbSuspendStorage)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbSplitRecording)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Container for components that need disposal; the tooltip is registered with it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox grpServer;
		private System.Windows.Forms.CheckBox chkShowAdvancedRecordingActions;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox chkSplitRecording;
		private System.Windows.Forms.CheckBox chkSuspendAtStart;
		private System.Windows.Forms.PictureBox pbSuspendStorage;
		private System.Windows.Forms.PictureBox pbSplitRecording;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox pbMultiFiles;
		private System.Windows.Forms.PictureBox pbSingleFile;
		private System.Windows.Forms.RadioButton rdbSingleFile;
		private System.Windows.Forms.RadioButton rdbMultiFile;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.PictureBox pbStorageSettings;
		private System.Windows.Forms.CheckBox chkStoreSettings;
		private System.Windows.Forms.Label lblSplitRollover;
		private System.Windows.Forms.TextBox edtSplitRollover;
		private System.Windows.Forms.CheckBox chkSplitRollover;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.ComponentModel.BackgroundWorker backgroundWorker1;
		private System.Windows.Forms.CheckBox chkAutoMergeEnable;
		private System.Windows.Forms.CheckBox chkDeleteAfterMerge;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.RadioButton rdbUseCurrentStorageLocation;
		private System.Windows.Forms.RadioButton rdbUseUserSelectedStorageLocation;
		private System.Windows.Forms.Label lbPerceptionStorageLocation;
		private System.Windows.Forms.TextBox tbAnotherStorageLocation;
		private System.Windows.Forms.RadioButton rdbAfterClose;
		private System.Windows.Forms.RadioButton rdbImmediate;
	}
}
