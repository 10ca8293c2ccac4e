namespace Perception
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Configuration;
	using System.Drawing;
	using System.IO;
	using System.Linq;
	using System.Runtime.Serialization;
	using System.Threading;
	using System.Windows.Forms;

	using Microsoft.Win32;

	using Perception.Common;
	using Perception.Common.UserControls;
	using Perception.Controls;
	using Perception.Core.Diagnostics;
	using Perception.DataSrc.Core;
	using Perception.Dialogs;
	using Perception.DXperience;
	using Perception.ILO;
	using Perception.ILO.Engine;
	using Perception.ILO.Interops.Engine;
	using Perception.Properties;
	using Perception.RTFormulaDatabase;
	using Perception.SensorManagement;
	using Perception.Sheets;
	using Perception.UserKeys;
	using Perception.Win32;

	using PerceptionCommon;

	/// <summary>
	/// Summary description for Workbench.
	/// </summary>
	class PrimaryWorkbook : Workbook, IPrimaryWorkbook
	{
		protected bool m_bCanExitApplication = true;
		private SensorManager m_objSensorManager = SensorManager.Instance;

		#region Constructors...
		public PrimaryWorkbook()
		{
			// Any critical condition log left from an earlier run is shown and removed while the
			// workbook is being constructed, before any hooks are attached.
			CriticalConditionLogProcess();
		}
		#endregion //Constructors...

		public override void Hook()
		{
			base.Hook();

			this.Load += new EventHandler(PrimaryWorkbook_Load);
			SecurityKeyHelperWinforms.Instance.KeyErrorOccured += new SecurityKeyHelper.KeyErrorEventHandler(SecurityKey_KeyErrorOccured);

			// [07/03/2019 FSW 3128/5535 Over=temperature alarms do not stop the recording]
			// Warn users about recently added fatal conditions and restricted start scan conditions in the Software Manual.
			CtrlAcquisitionSystem acqSystem = GlobalManager.Instance.AcquisitionSystem;
			if (acqSystem != null)
			{
				acqSystem.OverTemperature_Error += AcqSystem_OverTemperature_Error;
				acqSystem.OverVoltage_Error += AcqSystem_OverVoltage_Error;
				acqSystem.UnderVoltage_Error += AcqSystem_UnderVoltage_Error;
			}

			GlobalManager.Instance.UserModeChanged += GlobalManager_UserModeChanged;

			CtrlAcquisitionSystem.MessageBoxNeeded += CtrlAcquisitionSystem_MessageBoxNeeded;

			// [09/17/2019 - FSW 3281/5778 Power Cycling Causes Recordings To Lose data]
			// The main frame needs to stop recording and transferring to the hard disk when the
			// system starts to shutdown.
			SystemEvents.PowerModeChanged += OnPowerChange;
		}

		public override void Unhook()
		{
			base.Unhook();

			this.Load -= new EventHandler(PrimaryWorkbook_Load);
			SecurityKeyHelperWinforms.Instance.KeyErrorOccured -= new SecurityKeyHelper.KeyErrorEventHandler(SecurityKey_KeyErrorOccured);

			// [07/03/2019 FSW 3128/5535 Over=temperature alarms do not stop the recording]
			// Warn users about recently added fatal conditions and restricted start scan conditions in the Software Manual.
			CtrlAcquisitionSystem acqSystem = GlobalManager.Instance.AcquisitionSystem;
			if (acqSystem != null)
			{
				acqSystem.OverTemperature_Error -= AcqSystem_OverTemperature_Error;
				acqSystem.OverVoltage_Error -= AcqSystem_OverVoltage_Error;
				acqSystem.UnderVoltage_Error -= AcqSystem_UnderVoltage_Error;
			}

			GlobalManager.Instance.UserModeChanged -= GlobalManager_UserModeChanged;

			CtrlAcquisitionSystem.MessageBoxNeeded -= CtrlAcquisitionSystem_MessageBoxNeeded;

			SystemEvents.PowerModeChanged -= OnPowerChange;
		}

		private bool GetShowUnsupportedMessage(string item)
		{
			bool showMessage = true;

			try
			{
				// A missing setting key throws rather than returning null. The property is then
				// registered with a default of true, and the read is tried once more.
				showMessage = Convert.ToBoolean(Properties.Settings.Default[item]);
			}
			catch
			{
				AddSettingsPropertyAndReloadIt(item);

				try
				{
					showMessage = Convert.ToBoolean(Properties.Settings.Default[item]);
				}
				catch
				{
					// doesn't exist
				}
			}

			// If both reads fail, the result stays true, so the warning is still shown.
			return showMessage;
		}

		// DFF 7616 - Utilize new Mainframe checkbox and save value in User.Config file
		// Added so that old user.config files are converted to the current version.
		// Required due to modifications in the Thermometer subsystem
		private void AddSettingsPropertyAndReloadIt(string item)
		{
			try
			{
				// Need to save the current settings first
				Properties.Settings.Default.Save();
				SettingsProperty prop = new SettingsProperty(item);
				// New properties default to true, so the warning is shown until the user ticks
				// "don't show again".
				prop.DefaultValue = true;
				prop.PropertyType = typeof(bool);
				prop.Provider = Properties.Settings.Default.Providers["LocalFileSettingsProvider"];
				prop.Attributes.Add(typeof(UserScopedSettingAttribute), new UserScopedSettingAttribute());

				Properties.Settings.Default.Properties.Add(prop);

				// Reload the current settings
				Properties.Settings.Default.Reload();
			}
			catch
			{
				// Exception thrown..
			}
		}

		private string GetShowUnsupportedMessagePropertyName(MessageBoxAction action, string mainframeName)
		{
			if (action == MessageBoxAction.UnsupportedMainframe)
			{
				return "WarnForUnsupportedQX";
			}

			DiagnosticsLogger.Assert(true, string.Format("Unexpected enum value {0}", action));
			// Actions other than UnsupportedMainframe produce a property name that does not exist.
			// GetShowUnsupportedMessage then creates it on demand with a default of true.
			return "Huh_" + mainframeName;
		}

		private void CtrlAcquisitionSystem_MessageBoxNeeded(MessageBoxAction Action, object[] CaptionParams,
			object[] MessageParams, CtrlAcquisitionSystem.MessageBoxDelegateResultCallback callback)
		{
			// In silent mode no dialog is shown and the callback is never invoked.
			if (ProgramProvider.SilentMode)
			{
				return;
			}

			// If we are not in the GUI thread do an BeginInvoke and get out
			if (InvokeRequired)
			{
				// BeginInvoke does not wait, so when called from a worker thread the callback runs
				// later on the UI thread and not before this method returns.
				BeginInvoke(new CtrlAcquisitionSystem.MessageBoxDelegate(CtrlAcquisitionSystem_MessageBoxNeeded), new object[] { Action, CaptionParams, MessageParams, callback });
				return;
			}

			switch (Action)
			{
				case MessageBoxAction.Sample_Width:

					string strCaption = string.Format("{0}",
						(CaptionParams != null && CaptionParams.Length > 0) ? CaptionParams[0] : string.Empty);

					string strMessage = string.Format(Resources.IDS_ILO_MESSAGE_SAMPLEWIDTH, System.Environment.NewLine);

					DialogResult result = PerceptionMessageBox.Show(this,
						strMessage,
						strCaption,
						PerceptionMessageBoxButtons.YesNo,
						PerceptionMessageBoxIcon.Warning,
						MessageBoxDefaultButton.Button1);

					if (callback != null)
					{
						callback(result);
					}

					break;

				case MessageBoxAction.UnsupportedMainframe:

					#region UnsupportedMainframe

					string caption = string.Empty;
					string mainframeName = string.Empty;

					// CaptionParams and MessageParams are indexed without a null check in this
					// case, unlike in the Sample_Width case.
					if (CaptionParams.Length >= 1)
					{
						caption = CaptionParams[0].ToString();
					}

					// The mainframe name is read from the second message parameter. The first
					// message parameter is not used.
					if (MessageParams.Length > 1)
					{
						mainframeName = MessageParams[1].ToString();
					}

					string propertyName = GetShowUnsupportedMessagePropertyName(Action, caption);

					if (!GetShowUnsupportedMessage(propertyName))
					{
						// Don't show the message..
					}
					else
					{
						// Show message
						using (EndOfLifeMessageBox eolMessageBox = new EndOfLifeMessageBox(caption, Action, mainframeName))
						{
							eolMessageBox.ShowDialog(this);

							// The setting stores the inverse of the checkbox, so ticking "don't
							// show again" writes false and suppresses later warnings.
							Properties.Settings.Default[propertyName] = !eolMessageBox.DontShowAgain;

							// [03/23/2021 BUG - 7194 Error message window pop-ups every time perception is started]
							// use apply to prevent the modal message box from showing constantly. Save this value to the
							// settings so it will remember that the user has selected it over time.
							Properties.Settings.Default.Save();
						}
					}

					#endregion

					break;
			}
		}

		/// <summary>
		/// IsLoading checks the current Performance Manager action
		/// to see if the application is in its loading state
		/// </summary>
		private bool IsLoading()
		{
			// Based on the action set the moment the form sets the defering to true, we can determine if we're loading.

			switch (UpdatePerformanceManager.CurrentAction)
			{
				case UpdatePerformanceManager.Action.Load:
				case UpdatePerformanceManager.Action.AddSheetsDataToSheets:
				case UpdatePerformanceManager.Action.ScanNotReady:
					return true;

				case UpdatePerformanceManager.Action.None:
				case UpdatePerformanceManager.Action.AlarmValueChanged:
				case UpdatePerformanceManager.Action.InitializeDisplaySensors:
				case UpdatePerformanceManager.Action.CalibrationPointsDownloaded:
				case UpdatePerformanceManager.Action.MainframeDisplaysUpdate:
				case UpdatePerformanceManager.Action.NewCalibrationReceived:
					return false;

				default:
					percLib32.PERC_ASSERT(false, string.Format("Unhandled action {0} in switch statement", UpdatePerformanceManager.CurrentAction), percLib32.PercSeverity.PERC_SEVERITY_ERROR);
					return false;
			}
		}


		/// <summary>
		/// Handle the User Mode change event
		/// </summary>
		private void GlobalManager_UserModeChanged(UserMode oldMode, UserMode newMode)
		{
			// ignore calls when loading the PERC file on startup
			if (IsLoading())
			{
				// Mode changes that arrive while a file is loading are ignored. IsLoading decides
				// this from the current deferral action.
				return;
			}

			// We only need to deal with the scenario where we are changing from definer config mode to simple config mode
			// We don't need to do anything for exist Definer or Exit Simple config mode as we are already closed
			if (oldMode != UserMode.DefinerConfiguration)
			{
				return;
			}

			// If we are not in the GUI thread, bounce out
			if (InvokeRequired)
			{
				BeginInvoke(new UserModeChangeDelegate(GlobalManager_UserModeChanged), new object[] { oldMode, newMode });
				return;
			}

			// The visibility the window had before is captured so that it is restored in finally
			// even if rebuilding the panes throws.
			bool IsVisible = Visible;
			try
			{
				// hide the workbook while we switch pane layouts
				Visible = false;

				List<DockPanelPlus> dockPanelsThatWereCreated;

				DXperience.DockingPanes.InitializePanes(false, null, out dockPanelsThatWereCreated);

				DXperience.MenuBars.UserModeChanged(newMode);

				// Deserialize Sheet data - Constructors are explicitly not fired, and we do not respond to INotifyPropertyChanged
				SheetManager.Instance.ReInit();
			}
			catch (Exception exception)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exception);
			}
			finally
			{
				// unhide the workbook
				Visible = IsVisible;
				// A sheet is reactivated after every rebuild, including one that failed.
				ActivateCorrectSheet(null);
			}
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			// Unhook the event
			Unhook();
			// Call base classes function
			base.OnHandleDestroyed(e);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			// Call base classes function
			base.OnHandleCreated(e);

		}

		/// <summary>
		/// Close the workbook
		/// </summary>
		public override void Close()
		{
			Close(true, true);
		}

		public void Close(bool AskConfirmation, bool CanExitApplication)
		{
			// This flag decides whether OnFormClosed ends the UI thread. Close(false, false)
			// closes the window without exiting the application.
			m_bCanExitApplication = CanExitApplication;
			// Call our function that has been modified
			base.Close(AskConfirmation);
		}

		private int WaitForResult(CtrlAsyncCommand CmdState)
		{
			// This loop polls with no timeout, so it blocks the calling thread until the command
			// reports it has executed. The numeric result is returned, but no caller shown here
			// uses it.
			while (CmdState.State != CtrlCommandState.comCmdExecuted)
			{
				Thread.Sleep(200);
			}

			return (int)CmdState.Result;
		}

		/// <summary>
		/// EndRecordingAndStorage
		/// </summary>
		private void EndRecordingAndStorage()
		{
			Cursor savedCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			int iPreTrigCount;
			int iRecWaitCount;
			int iAcquiringCount;
			int iRecordingCount;
			int iError;

			// Stop group capture on all mainframes
			GlobalManager.Instance.AcquisitionSystem.Groups.GroupAll.GetAcquisitionState(
				out iPreTrigCount, out iRecWaitCount, out iAcquiringCount, out iRecordingCount, out iError);

			// The stop command is sent only when some group is pre-triggered, waiting to record,
			// or recording. A group that is only acquiring is left running.
			if (iPreTrigCount > 0 || iRecWaitCount > 0 || iRecordingCount > 0)
			{
				CtrlAsyncCommand objAsyncCmd = GlobalManager.Instance.AcquisitionSystem.Groups.GroupAll.Stop();
				WaitForResult(objAsyncCmd);
				objAsyncCmd.Dispose();
			}

			// now wait for storage to end if active
			foreach (CtrlMainFrame objMainFrame in GlobalManager.Instance.AcquisitionSystem.MainFrames)
			{
				// This waits only for mainframes that store to their own disk. Storage to any
				// other location is not waited for here.
				while (objMainFrame.StorageActive && objMainFrame.DiskLocation == CtrlDiskLocation.ctrlDiskMainFrame)
				{
					Thread.Sleep(500);
				}
			}
			Cursor.Current = savedCursor;
		}

		/// <summary>
		/// Stops the recording if Busy called by RemoteComm. Calls CtrlGroup.StopCapture using UI thread.This stops
		/// the flow of data and ends the recording immediately.
		/// </summary>
		/// <returns>Return if actually ended the recording</returns>
		public bool StopRecordingIfBusy()
		{
			BusyReason reason;
			bool busyRecording = Misc.IsPerceptionBusy(out reason);
			bool endedRecording = false;
			// A manual recording is never stopped by this method, even when the application
			// reports itself busy.
			bool isNotManual = (Perception.Controls.AcquisitionController.Instance.GetAcquisitionState() != Perception.Controls.Enums.SimpleAcquisitionState.RecordingManual);
			bool pauseFlagActive = reason.HasFlag(BusyReason.Paused);

			if ((busyRecording || pauseFlagActive) && isNotManual)
			{
				// Check to see if any mainframe is recording to Main Frame or Hard Disk.
				foreach (CtrlMainFrame mainFrame in CtrlAcquisitionSystemFactory.Create().MainFrames)
				{
					CtrlDiskLocation diskLocation = mainFrame.DiskLocation;
					// The return value is true only when some mainframe stores to the mainframe
					// disk or the hard disk. Otherwise nothing is stopped, even when the
					// application is busy.
					if (diskLocation == CtrlDiskLocation.ctrlDiskMainFrame || diskLocation == CtrlDiskLocation.ctrlDiskHardDisk)
					{
						endedRecording = true;
						break;
					}
				}

				if (endedRecording == true)
				{
					// Stop recording and transfering data to main frame or hard disk.
					EndRecordingAndStorage();
				}
			}

			return endedRecording;
		}

		/// <summary>
		/// Used to end the recording and block until the recording is finished before closing the workbook.
		/// Called from WM_QUERYENDSESSION.
		/// </summary>
		protected override void InternalClose()
		{
			// Recording is stopped before Cleanup so that storage finishes before the workbook is
			// torn down.
			StopRecordingIfBusy();

			// this is a blocking call; store will complete before returning
			Cleanup();
		}

		/// <summary>
		/// Handles OnPowerChange events.
		/// </summary>
		private void OnPowerChange(object sender, PowerModeChangedEventArgs e)
		{
			bool recordingStopped = false;

			// [09/17/2019 - FSW 3281/5778 Power Cycling Causes Recordings To Lose data]
			Thread t = new Thread(new ThreadStart(() =>
			{
				// Only Suspend stops recording and disconnects. Every power mode, Resume and
				// StatusChange included, is still logged.
				if (e.Mode == PowerModes.Suspend)
				{
					// Stop recording and transferring if the mainframe is about to shutdown due to a system
					// power state change.
					recordingStopped = StopRecordingIfBusy();

					foreach (CtrlMainFrame objMainFrame in GlobalManager.Instance.AcquisitionSystem.MainFrames)
					{
						objMainFrame.Disconnect();
					}
				}

				percLib32.PERC_LOG($"System power event: '{e.Mode}';recordingStopped={recordingStopped}", percLib32.PercLogCategory.Testing);
			}));

			t.Start();
			// The handler blocks on Join until the worker thread has stopped recording and
			// disconnected the mainframes. Because of this, the power change is not acknowledged
			// before storage has ended.
			t.Join();
		}

		/// <summary>
		/// WndProc Handler for WM_POWERBROADCAST
		/// </summary>
		private void HandlePowerBroadcast(ref Message m)
		{
			// PBT_APMQUERYSUSPEND
			if (m.WParam.ToInt32() == 0)
			{
				HandlePowerBroadcastQuery(ref m);
			}
		}

		/// <summary>
		/// Deny the suspend query while Perception is busy.
		/// </summary>
		private void HandlePowerBroadcastQuery(ref Message m)
		{
			// The busy reason is not used here. Any busy state denies the request.
			if (Misc.IsPerceptionBusy(out BusyReason reason))
			{
				// Deny query because Busy (BROADCAST_QUERY_DENY)
				m.Result = new IntPtr(0x424D5144);
			}
		}

		/// <summary>
		/// WndProc to handle WM_POWERBROADCAST.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			// Call base first
			base.WndProc(ref m);

			switch (m.Msg)
			{
				case 0x0218: // WM_POWERBROADCAST
					HandlePowerBroadcast(ref m);
					break;
			}
		}

		/// <summary>
		/// Handles form closed event.
		/// </summary>
		/// <param name="e">Passed up to be handled in the base class.</param>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// Call the base class.
			base.OnFormClosed(e);

			// Only exit application if the user closes the Main window.
			if (e.CloseReason == CloseReason.UserClosing && this.m_bCanExitApplication)
			{
				Application.ExitThread();
			}
		}

		internal static void RestoreWorkbookLayout(Workbook workbook)
		{
			if (workbook == null)
			{
				return;
			}

			// The form needs to maximize / minimize after all the settings regarding autohide, etc, have been applied
			if (Properties.Settings.Default.WindowMaximized)
			{
				workbook.WindowState = FormWindowState.Maximized;
			}
			else if (Properties.Settings.Default.WindowMinimized)
			{
				workbook.WindowState = FormWindowState.Minimized;
			}

			Point location = Properties.Settings.Default.WindowLocation;
			Size size = Properties.Settings.Default.WindowSize;
			// With no saved size, for example on the first run, the default bounds from the
			// designer are kept.
			if (size.IsEmpty)
			{
				return;
			}

			// make sure the application is visible before restoring
			Rectangle virtualScreen = new Rectangle(int.MaxValue, int.MaxValue, int.MinValue, int.MinValue);
			foreach (Screen screen in Screen.AllScreens)
			{
				virtualScreen = Rectangle.Union(virtualScreen, screen.Bounds);
			}

			// Only the top-left corner is checked. A saved location outside every screen moves the
			// window to the virtual screen's origin, and the saved size is kept.
			if (!virtualScreen.Contains(location))
			{
				location = virtualScreen.Location;
			}

			workbook.SetBounds(location.X, location.Y, size.Width, size.Height);
		}

		private static void SaveWorkbookLayout(Workbook workbook)
		{
			if (workbook == null)
			{
				return;
			}

			// Do not save a maximized or minimized rectangle
			// Store if Workbook is Maximized or Minimized
			if (workbook.WindowState == FormWindowState.Maximized)
			{
				Properties.Settings.Default.WindowLocation = workbook.RestoreBounds.Location;
				Properties.Settings.Default.WindowSize = workbook.RestoreBounds.Size;
				Properties.Settings.Default.WindowMaximized = true;
				Properties.Settings.Default.WindowMinimized = false;
			}
			else if (workbook.WindowState == FormWindowState.Normal)
			{
				Properties.Settings.Default.WindowLocation = workbook.Location;
				Properties.Settings.Default.WindowSize = workbook.Size;
				Properties.Settings.Default.WindowMaximized = false;
				Properties.Settings.Default.WindowMinimized = false;
			}
			else
			{
				Properties.Settings.Default.WindowLocation = workbook.RestoreBounds.Location;
				Properties.Settings.Default.WindowSize = workbook.RestoreBounds.Size;
				Properties.Settings.Default.WindowMaximized = false;
				Properties.Settings.Default.WindowMinimized = true;
			}

			// save the file
			Properties.Settings.Default.Save();
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The layout is saved before base processing, even when closing is later cancelled.
			SaveWorkbookLayout(this);
			base.OnFormClosing(e);
		}

		/// <summary>
		/// Handle the Closing event
		/// This method is duplicated and overriden in SecondaryWorkbook.cs. If you make changes to this method you should make sure to make them there too!
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			bool DoSave = false;

			// should we show a confirmation
			if (m_bShowCloseConfirmation)
			{
				// [DFF 5153,5155] Was checking bool IsAutoSaving
				if (GlobalManager.Instance.BlockedOnPendingAutoMerge())
				{
					e.Cancel = true;
				}
				else
				{
					BusyReason busyReason;
					// DFF 5274 Add Busy confirmation on Closing
					if (Misc.IsPerceptionBusy(out busyReason))
					{
						DialogResult result = PerceptionMessageBox.Show(this, string.Format(Resources.IDS_CONFIRM_EXIT_PERCEPTION_BUSY, System.Environment.NewLine), Application.ProductName,
																		MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
						e.Cancel = (result == DialogResult.No);
					}
					else if (GlobalManager.Instance.DefinerMode || SaveAllowed())
					{
						// if asking to save the file then do so without prompting
						DialogResult result = PerceptionMessageBox.Show(this, string.Format(Resources.IDS_CONFIRM_EXIT_PERCEPTION, System.Environment.NewLine), Application.ProductName,
						PerceptionMessageBoxButtons.YesNoCancel, PerceptionMessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

						e.Cancel = (result == DialogResult.Cancel);
						DoSave = (result == DialogResult.Yes);
					}
					else
					{
						// the file cannot be saved, so do not offer to save it.
						DialogResult result = PerceptionMessageBox.Show(this, string.Format(Resources.IDS_CONFIRM_EXIT_PERCEPTION_NO_SAVE, System.Environment.NewLine), Application.ProductName,
																		MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

						e.Cancel = (result == DialogResult.No);
						DoSave = false;
					}
				}
			}

			// don't display the confirmation in case closing was aborted
			m_bShowCloseConfirmation = false;

			// should we save and cleanup
			if (!e.Cancel)
			{
				// save the changes?
				if (DoSave)
				{
					// If GlobalManager.Instance.InternalWorkbook.Name is populated with an existing file, Save else Save As
					GlobalManager.Instance.InternalWorkbench.Save(this);
				}
				// Cleanup runs only when the close goes ahead, and it runs after the optional
				// save.
				InternalClose();
			}

			base.OnClosing(e);
		}

		/// <summary>
		/// Determines if the Save and Save As Workbench menus are restricted
		/// </summary>
		/// <returns>bool</returns>
		private bool SaveAllowed()
		{
			// What restrictions are set?
			if (PerceptionObjectManager.Instance.RestrictionsObjectManager.ContainsRestrictions)
			{
				// Is Save Restricted
				MenuItemData objMenuItemData = new MenuItemData(Resources.IDS_MENU_FILE_SAVE);
				// A nonzero restriction value counts as restricted. Saving is refused only when
				// both Save and Save As are restricted.
				bool bSaveRestricted = 0 !=
					(int)PerceptionObjectManager.Instance.RestrictionsObjectManager.GetRestriction(objMenuItemData.ID);

				// Is Save As Restricted
				objMenuItemData = new MenuItemData(Resources.IDS_MENU_FILE_SAVEAS);
				bool bSaveAsRestricted = 0 !=
					(int)PerceptionObjectManager.Instance.RestrictionsObjectManager.GetRestriction(objMenuItemData.ID);

				// Are both restricted
				if (bSaveRestricted && bSaveAsRestricted)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// SecuriyKeyHelper eventhandler is called when a security key error occurs.
		/// </summary>
		private void SecurityKey_KeyErrorOccured(object Sender, KeyError Error, int buildFile, int buildKey)
		{
			// No key Error then get out
			if (Error == KeyError.NoError)
			{
				return;
			}

			if (InvokeRequired)
			{
				// Invoke is used here instead of BeginInvoke, so the raising thread waits for the
				// dialog to be answered, and Application.Exit may already have been called when it
				// resumes.
				Invoke(new SecurityKeyHelper.KeyErrorEventHandler(SecurityKey_KeyErrorOccured), new object[] { Sender, Error, buildFile, buildKey });
				return;
			}

			// If ShowKeyError returns false, the whole application exits.
			if (!SecurityKeyHelperWinforms.Instance.ShowKeyError(this, Error, buildFile, buildKey))
			{
				Application.Exit();
			}
		}

		#region Event handlers...

		/// <summary>
		/// The Internal Workbench has been cleared
		/// </summary>
		protected override void InternalWorkbench_Cleared(object Sender, EventArgs E)
		{
			// If we are not in the GUI thread do an BeginInvoke and get out
			if (InvokeRequired)
			{
				BeginInvoke(new EventHandler(InternalWorkbench_Cleared), new object[] { Sender, E });
				return;
			}

			// Close without confirmation plus close the application..
			Close(false, false);
		}

		#region PrimaryWorkbook_Load Event Handler...
		private void PrimaryWorkbook_Load(object sender, EventArgs e)
		{
			// could be disposed if library is missing, in which case, we just exit
			if (this.IsDisposed) return;

			if (DXperience == null) return;
			if (DXperience.DockingPanes == null) return;

			bool IsVisible = Visible;
			Visible = false;

			// Create the unique Sheets before laying out the panes
			SheetManager.Instance.CreateSheets();

			// [DFF 3898/3899 - 09/08/09] Below is the focus of FSW 3898 and FSW 3899.
			// Deserialize the docking panes as soon as this form is loaded. Since the form
			// is not loaded yet, the call to Size will not have been made yet, so the newly
			// created DockPanels will not be dirtied. Since this is done during the Load event
			// handler, the docking panes will be known and loaded at startup.
			List<DockPanelPlus> dockPanelsThatWereCreated = new List<DockPanelPlus>();

			if (!DXperience.DockingPanes.IsDisposed)
			{
				DXperience.DockingPanes.InitializePanes(m_bDeserializingDXperience, m_lstSerializedPanes, out dockPanelsThatWereCreated);
			}

			Visible = IsVisible;

			// Ensure that the Nav Panel is visible whenever we start.
			foreach (DockPanelPlus dockPanel in dockPanelsThatWereCreated)
			{
				dockPanel.Visibility = DevExpress.XtraBars.Docking.DockVisibility.Visible;
			}

			// Activate a sheet...
			ActivateCorrectSheet(null);
		}
		#endregion
		#endregion

		#region IProgram Interface...

		public override void Initialize(IProgram iProgram)
		{
			// Store program class
			m_IProgram = iProgram;

			// FSW 4062 - Setting the user name programatically
			SetUserName(WorkbookType.PrimaryWorkbook.ToString());

			// Inject the program interface into the singleton object.
			Perception.Processing.AutomationProcess.Instance.ProgramInterface = iProgram;
		}
		#endregion

		#region ISerializable Members

		/// <summary>
		/// Constructor for Serialization. Nothing is done because OnSerialized is listening for Serializing events.
		/// </summary>
		/// <param name="info">The serialization info</param>
		/// <param name="context">The streaming context</param>
		protected PrimaryWorkbook(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			info.AddValue("ValueLoggerSerializer", new Perception.Controls.ValueLogger.ValueLoggerSerializer(), typeof(Perception.Controls.ValueLogger.ValueLoggerSerializer));
			info.AddValue("GUIReportToWordAction", Perception.Processing.Actions.GUIReportToWordAction.Instance);
			info.AddValue("GUIQuickReportToWordAction", Perception.Processing.Actions.GUIQuickReportToWordAction.Instance);
			info.AddValue("ActionListManager", Perception.Processing.ActionListManager.Instance, typeof(Perception.Processing.ActionListManager));
			info.AddValue("UserKeyManagerSerializer", new UserKeyManagerSerializer(), typeof(UserKeyManagerSerializer));
			info.AddValue("ActionsManagerSerializer", new ActionsManagerSerializer(), typeof(ActionsManagerSerializer));

			info.AddValue("NumberFormatting", new DataSourceFormattingCache());
		}
		#endregion

		/// <summary>
		/// EndDeferUpdates class override to signal check after mainframe is ready.
		/// </summary>
		/// <param name="action">The purpose of EndDeferUpdates</param>
		internal override void EndDeferUpdates(UpdatePerformanceManager.Action action)
		{
			base.EndDeferUpdates(action);

			// Load is tested as a flag, so a combined action that includes Load still triggers the
			// calibration check.
			if ((action & UpdatePerformanceManager.Action.Load) == UpdatePerformanceManager.Action.Load)
			{
				// Wait until the mainframe is connected then load any sensors that are from the sensor database and find if there is a new calibration available.
				CheckConnectedSensorsCalibration();
			}
		}

		/// <summary>
		/// Checks the sensors of the setup that come from the sensor database for an expired calibration.
		/// </summary>
		private void CheckConnectedSensorsCalibration()
		{
			if (m_objSensorManager == null)
			{
				return;
			}

			// The handlers are removed first, so that repeated calls never subscribe twice. They
			// are re-added only while the database is still loading.
			m_objSensorManager.DatabaseCollectionChanged -= m_objSensorManager_DatabaseCollectionChanged;
			m_objSensorManager.ErrorOccurred -= m_objSensorManager_ErrorOccurred;

			// if the new Sensor Database Format has not been loaded yet
			// we will delay the check till after ti has been finished.
			if (m_objSensorManager.LoadingDB)
			{
				m_objSensorManager.DatabaseCollectionChanged += m_objSensorManager_DatabaseCollectionChanged;
				m_objSensorManager.ErrorOccurred += m_objSensorManager_ErrorOccurred;
				return;
			}

			List<ISensor> lstSensorsInSetup = new List<ISensor>();

			// The sensors being used by the channels
			CtrlGroup objGroupAll = GlobalManager.Instance.AcquisitionSystem.Groups.GroupAll;
			if (objGroupAll != null)
			{
				foreach (CtrlRecorder objRecorder in objGroupAll.Recorders)
				{
					foreach (CtrlChannel objChannel in objRecorder.Channels)
					{
						string strSensorUniqueID = string.Empty;
						CtrlChannelSensorType ctrlSensorType = default(CtrlChannelSensorType);
						CtrlChannelSensorDataSource dataSource = CtrlChannelSensorDataSource.ctrlSensorSource_Generic;
						bool bIsSensorLibIDFound = false;
						bool bIsSensorXferFcnIDFound = false;
						CtrlChannelLinearizationType ctrlChannelLinType = default(CtrlChannelLinearizationType);
						double[] arrLinCoefs = null;
						CtrlSensorStatus expirationStatus = default(CtrlSensorStatus);

						// Find if any channel is using the sensor
						objChannel.GetSensorSettings(CtrlChannelSensorSettingItem.ctrlSensorUniqueId,
							ref strSensorUniqueID, ref ctrlSensorType, ref dataSource,
							ref bIsSensorLibIDFound, ref bIsSensorXferFcnIDFound,
							ref ctrlChannelLinType, ref arrLinCoefs, ref expirationStatus);

						// Found a Sensor from the database.
						if (dataSource == CtrlChannelSensorDataSource.ctrlSensorSource_Database
							&& !string.IsNullOrEmpty(strSensorUniqueID))
						{
							ISensor objSensor = m_objSensorManager.GetSensorByUniqueName(strSensorUniqueID);
							if (objSensor != null)
							{
								lock (lstSensorsInSetup)
								{
									// A sensor shared by several channels is listed once, so each
									// expired sensor appears a single time in the message.
									if (!lstSensorsInSetup.Contains(objSensor))
									{
										lstSensorsInSetup.Add(objSensor);
									}
								}
							}
						}
					}

					foreach (CtrlTimerCounterChannel objChannel in objRecorder.TimerCounterChannels)
					{
						string strSensorUniqueID = string.Empty;
						CtrlChannelSensorType ctrlSensorType = default(CtrlChannelSensorType);
						CtrlChannelSensorDataSource dataSource = CtrlChannelSensorDataSource.ctrlSensorSource_Generic;
						bool bIsSensorLibIDFound = false;
						bool bIsSensorXferFcnIDFound = false;
						CtrlChannelLinearizationType ctrlChannelLinType = default(CtrlChannelLinearizationType);
						double[] arrLinCoefs = null;
						CtrlSensorStatus expirationStatus = default(CtrlSensorStatus);

						// Find if any channel is using the sensor
						objChannel.GetSensorSettings(CtrlChannelSensorSettingItem.ctrlSensorUniqueId,
							ref strSensorUniqueID, ref ctrlSensorType, ref dataSource,
							ref bIsSensorLibIDFound, ref bIsSensorXferFcnIDFound,
							ref ctrlChannelLinType, ref arrLinCoefs, ref expirationStatus);

						// Found a Sensor from the database.
						if (dataSource == CtrlChannelSensorDataSource.ctrlSensorSource_Database
							&& !string.IsNullOrEmpty(strSensorUniqueID))
						{
							ISensor objSensor = m_objSensorManager.GetSensorByUniqueName(strSensorUniqueID);
							if (objSensor != null && !lstSensorsInSetup.Contains(objSensor))
							{
								lstSensorsInSetup.Add(objSensor);
							}
						}
					}
				}
			}

			DateTime Now = DateTime.Now;

			List<string> sensorNames = new List<string>();
			foreach (ISensor objSensor in lstSensorsInSetup)
			{
				// A minimum value for either date means the date is unset, and such sensors are
				// never reported. A sensor is reported only when its calibration date and its
				// expiration date are both in the past.
				if (objSensor.CalibrationDate != DateTime.MinValue && objSensor.CalibrationDate < Now)
				{
					if (objSensor.CalibrationExpiration != DateTime.MinValue && objSensor.CalibrationExpiration < Now)
					{
						sensorNames.Add(objSensor.UniqueName);
					}
				}
			}

			if (sensorNames.Count > 0)
			{
				string strSensorNames = string.Empty;
				sensorNames.ForEach((string sensorname) => { strSensorNames += System.Environment.NewLine + sensorname; });
				string strMessage = string.Format(Resources.IDS_SENSOR_CAL_DATE_EXPIRED_TEXT, Environment.NewLine, strSensorNames);
				NotificationManager.NotifyUser(NotificationType.Critical, NotifyType.OK, Resources.IDS_SENSORMANAGEMENT_CAPTION, strMessage, strMessage);
			}
		}

		private void m_objSensorManager_ErrorOccurred()
		{
			// On error go back to the list of sensors and check the calibrations date.
			CheckConnectedSensorsCalibration();
		}

		/// <summary>
		/// When the database collection is replaced then check the setup to see if there is a calibration expiring.
		/// </summary>
		private void m_objSensorManager_DatabaseCollectionChanged(ISensorDatabase database)
		{
			CheckConnectedSensorsCalibration();
		}

		protected override void HookNotification()
		{
			base.HookNotification();

			// the workbook notifications are in a static class because only one instance
			// of the workbooks are allowed, but the code was written hoping to allow multiple
			// instances in the future.
			Perception.Controls.MainframeUpgraderConsumer.Instance.SetParent(this);

			NotificationConsumer.SetLocation(Workbook.FindNotificationControl(this), NotifierVerticalAlignment.Top);
			// The notification anchor is recomputed on every resize, so notifications stay at the
			// top of the window.
			NotificationConsumer.VerticalOffset = 2;
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			NotificationConsumer.SetLocation(Workbook.FindNotificationControl(this), NotifierVerticalAlignment.Top);
			NotificationConsumer.VerticalOffset = 2;
			base.OnSizeChanged(e);
		}

		protected override void UnhookNotification()
		{
			base.UnhookNotification();

			// the workbook notifications are in a static class because only one instance
			// of the workbooks are allowed, but the code was written hoping to allow multiple
			// instances in the future.
			Perception.Controls.MainframeUpgraderConsumer.Instance.SetParent(null);
			NotificationConsumer.SetLocation();
		}

		#region Chassis Critical Behavior...
		/// <summary>
		/// The MainFrame has under_voltage_error.
		/// </summary>
		void
		AcqSystem_UnderVoltage_Error(object sender,
									CtrlMainFrame MainFrame,
									CtrlNfyType Type,
									int OneBasedSlotNumber,
									CtrlHardwareElement HardwareElement,
									double Voltage)
		{
			// Ignore spurious events when no notify happened.
			if (Type == CtrlNfyType.ctrlNfyNone)
			{
				return;
			}

			// If we are not in the GUI thread do an BeginInvoke and get out
			if (InvokeRequired)
			{
				BeginInvoke(new CtrlAcquisitionSystem.UnderVoltage_ErrorDelegate
				(AcqSystem_UnderVoltage_Error), new object[] { sender,
														MainFrame,
														Type,
														OneBasedSlotNumber,
														HardwareElement,
														Voltage });
				return;
			}

			// [06/13/2019 - FSW 3819 ILO - User notification for new fatal condition]
			// DFF 7673: Warn the user of undervoltage condition without power down
			MainframeCriticalConditionNotify_NoShutdown(MainFrame, CtrlPowerdownType.ctrlPowerdown_Undervoltage, HardwareElement, Voltage);
		}

		/// <summary>
		/// Display Mainframe critical condition message to the user that DOES NOT indicate shutdown.
		/// </summary>
		/// <param name="MainFrame">The MainFrame in question.</param>
		/// <param name="ctrlPowerdownType">The kind of critical condition.</param>
		/// <param name="HardwareElement">The HardwareElement in question.</param>
		/// <param name="Measurement">The measured value.</param>
		private void MainframeCriticalConditionNotify_NoShutdown(CtrlMainFrame MainFrame,
																CtrlPowerdownType ctrlPowerdownType,
																CtrlHardwareElement HardwareElement,
																double Measurement)
		{
			// Can be Over_Temperature or Undervoltage
			string systemType = string.Empty;
			string localType = string.Empty;
			String message = string.Empty;
			String localeMsg = string.Empty;
			GetStringFromPowerdownType(ctrlPowerdownType, out systemType, out localType);

			// Each message is built twice: once from the invariant-culture resource for the system
			// text, and once in the current UI culture for the user.
			message = string.Format(Resources.ResourceManager.GetString("IDS_MAINFRAME_CRITICAL_CONDITION_NO_REBOOT_MESSAGE", System.Globalization.CultureInfo.InvariantCulture), MainFrame.Name, Environment.NewLine, systemType);
			localeMsg = string.Format(Resources.ResourceManager.GetString("IDS_MAINFRAME_CRITICAL_CONDITION_NO_REBOOT_MESSAGE", System.Globalization.CultureInfo.CurrentUICulture), MainFrame.Name, Environment.NewLine, localType);

			NotificationManager.NotifyUser(NotificationType.Warning, NotifyType.OK, Resources.IDS_MAINFRAME_CRITICAL_CONDITION_NO_REBOOT_CAPTION, message, localeMsg);
		}

		/// <summary>
		/// Display Mainframe critical condition message to the user that DOES indicate shutdown.
		/// </summary>
		/// <param name="MainFrame">The MainFrame in question.</param>
		/// <param name="ctrlPowerdownType">The kind of critical condition.</param>
		/// <param name="HardwareElement">The HardwareElement in question.</param>
		/// <param name="Measurement">The measured value.</param>
		private void MainframeCriticalConditionNotify(CtrlMainFrame MainFrame,
													CtrlPowerdownType ctrlPowerdownType,
													CtrlHardwareElement HardwareElement,
													double Measurement)
		{
			// Can be Over_Temperature or Over/Undervoltage
			string systemType = string.Empty;
			string localType = string.Empty;

			String message = string.Empty;
			String localeMsg = string.Empty;

			GetStringFromPowerdownType(ctrlPowerdownType, out systemType, out localType);

			message = string.Format(Resources.ResourceManager.GetString("IDS_MAINFRAME_CRITICAL_CONDITION_MESSAGE", System.Globalization.CultureInfo.InvariantCulture), MainFrame.Name, Environment.NewLine, systemType);
			localeMsg = string.Format(Resources.ResourceManager.GetString("IDS_MAINFRAME_CRITICAL_CONDITION_MESSAGE", System.Globalization.CultureInfo.CurrentUICulture), MainFrame.Name, Environment.NewLine, localType);

			NotificationManager.NotifyUser(NotificationType.Warning, NotifyType.OK, Resources.IDS_MAINFRAME_CRITICAL_CONDITION_CAPTION, message, localeMsg);
		}

		/// <summary>
		/// The MainFrame has over_voltage_error.
		/// </summary>
		void
		AcqSystem_OverVoltage_Error(object sender,
									CtrlMainFrame MainFrame,
									CtrlNfyType Type,
									int OneBasedSlotNumber,
									CtrlHardwareElement HardwareElement,
									double Voltage)
		{
			// Ignore spurious events when no notify happened.
			if (Type == CtrlNfyType.ctrlNfyNone)
			{
				return;
			}

			// If we are not in the GUI thread do an BeginInvoke and get out
			if (InvokeRequired)
			{
				BeginInvoke(new CtrlAcquisitionSystem.OverVoltage_ErrorDelegate
				(AcqSystem_OverVoltage_Error), new object[] { sender,
														MainFrame,
														Type,
														OneBasedSlotNumber,
														HardwareElement,
														Voltage });
				return;
			}

			// [06/13/2019 - FSW 3819]
			// DFF 7673: Warn the user of overvoltage condition
			MainframeCriticalConditionNotify(MainFrame, CtrlPowerdownType.ctrlPowerdown_Overvoltage, HardwareElement, Voltage);
		}

		/// <summary>
		/// The MainFrame has over_temperature_error
		/// </summary>
		void
		AcqSystem_OverTemperature_Error(object sender,
											CtrlMainFrame MainFrame,
											CtrlNfyType Type,
											int OneBasedSlotNumber,
											CtrlHardwareElement HardwareElement,
											double Temperature)
		{
			// Ignore spurious events when no notify happened.
			if (Type == CtrlNfyType.ctrlNfyNone)
			{
				return;
			}

			// If we are not in the GUI thread do an BeginInvoke and get out
			if (InvokeRequired)
			{
				BeginInvoke(new CtrlAcquisitionSystem.OverTemperature_ErrorDelegate
				(AcqSystem_OverTemperature_Error), new object[] { sender,
														MainFrame,
														Type,
														OneBasedSlotNumber,
														HardwareElement,
														Temperature });
				return;
			}

			// DFF 7673: Warn the user of overtemperature condition  [06/13/2019 - FSW 3819]
			MainframeCriticalConditionNotify(MainFrame, CtrlPowerdownType.ctrlPowerdown_Overtemperature, HardwareElement, Temperature);
		}

		/// <summary>
		/// The Powerdown type in either the ICD language or the Local language
		/// </summary>
		private void
		GetStringFromPowerdownType(CtrlPowerdownType Type,
									out string PowerdownTypeSystemLang,
									out string PowerdownTypeLocalLang)
		{
			PowerdownTypeLocalLang = string.Empty;
			PowerdownTypeSystemLang = string.Empty;
			// Powerdown types without a case here leave both strings empty, so the message has an
			// empty type.
			switch (Type)
			{
				case CtrlPowerdownType.ctrlPowerdown_LowBattery:
					PowerdownTypeLocalLang = Properties.Resources.ResourceManager.GetString("IDS_POWERDOWNTYPE_BATTERY_LOW", System.Globalization.CultureInfo.CurrentUICulture);
					PowerdownTypeSystemLang = Properties.Resources.ResourceManager.GetString("IDS_POWERDOWNTYPE_BATTERY_LOW", System.Globalization.CultureInfo.InvariantCulture);
					break;
				case CtrlPowerdownType.ctrlPowerdown_FormatReboot:
					PowerdownTypeLocalLang = Properties.Resources.ResourceManager.GetString("IDS_POWERDOWNTYPE_FORMATREBOOT", System.Globalization.CultureInfo.CurrentUICulture);
					PowerdownTypeSystemLang = Properties.Resources.ResourceManager.GetString("IDS_POWERDOWNTYPE_FORMATREBOOT", System.Globalization.CultureInfo.InvariantCulture);
					break;
				case CtrlPowerdownType.ctrlPowerdown_Manual:
					PowerdownTypeLocalLang = Properties.Resources.ResourceManager.GetString("IDS_POWERDOWNTYPE_MANUAL", System.Globalization.CultureInfo.CurrentUICulture);
					PowerdownTypeSystemLang = Properties.Resources.ResourceManager.GetString("IDS_POWERDOWNTYPE_MANUAL", System.Globalization.CultureInfo.InvariantCulture);
					break;
				case CtrlPowerdownType.ctrlPowerdown_Manual1Minute:
					PowerdownTypeLocalLang = Properties.Resources.ResourceManager.GetString("IDS_POWERDOWNTYPE_MANUAL_1MINUTE", System.Globalization.CultureInfo.CurrentUICulture);
					PowerdownTypeSystemLang = Properties.Resources.ResourceManager.GetString("IDS_POWERDOWNTYPE_MANUAL_1MINUTE", System.Globalization.CultureInfo.InvariantCulture);
					break;
				case CtrlPowerdownType.ctrlPowerdown_Overtemperature:
					PowerdownTypeLocalLang = Properties.Resources.ResourceManager.GetString("IDS_POWERDOWNTYPE_OVERTEMPERATURE", System.Globalization.CultureInfo.CurrentUICulture);
					PowerdownTypeSystemLang = Properties.Resources.ResourceManager.GetString("IDS_POWERDOWNTYPE_OVERTEMPERATURE", System.Globalization.CultureInfo.InvariantCulture);
					break;
				case CtrlPowerdownType.ctrlPowerdown_Overvoltage:
					PowerdownTypeLocalLang = Properties.Resources.ResourceManager.GetString("IDS_POWERDOWNTYPE_OVERVOLTAGE", System.Globalization.CultureInfo.CurrentUICulture);
					PowerdownTypeSystemLang = Properties.Resources.ResourceManager.GetString("IDS_POWERDOWNTYPE_OVERVOLTAGE", System.Globalization.CultureInfo.InvariantCulture);
					break;
				case CtrlPowerdownType.ctrlPowerdown_Reboot:
					PowerdownTypeLocalLang = Properties.Resources.ResourceManager.GetString("IDS_POWERDOWNTYPE_REBOOT", System.Globalization.CultureInfo.CurrentUICulture);
					PowerdownTypeSystemLang = Properties.Resources.ResourceManager.GetString("IDS_POWERDOWNTYPE_REBOOT", System.Globalization.CultureInfo.InvariantCulture);
					break;
				case CtrlPowerdownType.ctrlPowerdown_Undervoltage:
					PowerdownTypeLocalLang = Properties.Resources.ResourceManager.GetString("IDS_POWERDOWNTYPE_UNDERVOLTAGE", System.Globalization.CultureInfo.CurrentUICulture);
					PowerdownTypeSystemLang = Properties.Resources.ResourceManager.GetString("IDS_POWERDOWNTYPE_UNDERVOLTAGE", System.Globalization.CultureInfo.InvariantCulture);
					break;
			}
		}

		/// <summary>
		/// Create the critical condition log if a new critical condition occurred.
		/// </summary>
		private void CriticalConditionLogCreate(CtrlPowerdownType Type)
		{
			String dir = Common.Folders.Diagnostics;
			String path = System.IO.Path.Combine(dir, "CriticalConditions.txt");

			// If a log already exists and has not yet been shown, it is kept and the newer
			// condition is not written, so only the first condition since the last start is
			// reported.
			if (File.Exists(path))
			{
				return;
			}

			// Create a friendly notification string..  not much information is known here
			string systemTypeString, localeTypeString;
			GetStringFromPowerdownType(Type, out systemTypeString, out localeTypeString);
			// If the resource has no local translation, the invariant text is used, so the log
			// never has an empty local section.
			if (String.IsNullOrEmpty(localeTypeString))
				localeTypeString = systemTypeString;

			String tmpSystemTypeString = Properties.Resources.ResourceManager.GetString("IDS_GENESIS5I_MSG_POWERDOWN", System.Globalization.CultureInfo.InvariantCulture);
			String tmpLocaleTypeString = Properties.Resources.ResourceManager.GetString("IDS_GENESIS5I_MSG_POWERDOWN", System.Globalization.CultureInfo.CurrentUICulture);
			if (String.IsNullOrEmpty(tmpLocaleTypeString))
				tmpLocaleTypeString = tmpSystemTypeString;

			String tmpMessageText = String.Format(tmpSystemTypeString, DateTime.Now.ToLongDateString(), Environment.NewLine, systemTypeString);
			String tmpMessageTextLocale = String.Format(tmpLocaleTypeString, DateTime.Now.ToLongDateString(), Environment.NewLine, localeTypeString);

			// Create the Log
			System.IO.StreamWriter sw = null;
			try
			{
				// The log is written only to persist a condition across a restart.
				// CriticalConditionLogProcess reads it back from the constructor and then removes
				// it.
				sw = new System.IO.StreamWriter(path);
				sw.WriteLine("---System text---");
				sw.WriteLine(tmpMessageText);
				sw.WriteLine("---Local text---");
				sw.WriteLine(tmpMessageTextLocale);
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
			finally
			{
				if (sw != null) sw.Close();
			}
		}

		/// <summary>
		///	Check for and process a critical condition log created previously.
		/// </summary>
		private void CriticalConditionLogProcess()
		{
			String dir = Common.Folders.Diagnostics;
			String path = System.IO.Path.Combine(dir, "CriticalConditions.txt");

			if (!File.Exists(path))
			{
				return;
			}

			// Reads in the saved critical condition file contents.
			String readIn = string.Empty;
			System.IO.StreamReader sr = null;
			try
			{
				sr = new System.IO.StreamReader(path);
				readIn = sr.ReadToEnd();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
			finally
			{
				if (sr != null) sr.Close();
				// The log is deleted in the finally block even when reading fails, so a critical
				// condition is reported at most once, on the next start after it was written.
				File.Delete(path);
			}

			string readInLocString = string.Empty;
			string readInInstallString = string.Empty;

			// The saved file starts with the 17-character "---System text---" marker plus a
			// 2-character line break, so skipping 19 characters lands on the first character of
			// the system message.
			if (readIn.Length < 19)
			{
				return;
			}

			readInInstallString = readIn.Substring(19, readIn.Length - 19);
			int locIndex = readInInstallString.IndexOf("---Local text");
			if (locIndex < 2 || readIn.Length < locIndex + 19 + 18)
			{
				return;
			}
			// The system message ends with its own line break before the "---Local text---"
			// marker, so two characters are dropped from the end to leave only the message text.
			readInInstallString = readInInstallString.Substring(0, locIndex - 2);

			// Create the substring for the local language/ installation language.
			readInLocString = readIn.Substring(locIndex + 19 + 18, readIn.Length - locIndex - 19 - 18);

			Common.NotificationManager.NotifyUser(NotificationType.Critical, NotifyType.Modal, Resources.IDS_GENESIS5I_CRITICAL_CONDITION_CAPTION,
												  readInInstallString, readInLocString);
		}
		#endregion
		internal override void CleanEmptyDockingPanes()
		{
			try
			{
				this.DXperience.DockingPanes.ClearEmpty();
			}
			catch (Exception e)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrimaryWorkbook));
			this.SuspendLayout();
			// 
			// PrimaryWorkbook
			// 
			this.ClientSize = new System.Drawing.Size(723, 493);
			this.IsMdiContainer = true;
			this.Name = "Workbook";
			this.Text = "Perception";
			this.ResumeLayout(false);
		}
	}
}
