using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraBars;

using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Controls;
using Perception.Dialogs;
using Perception.Dialogs.Threads;
using Perception.Properties;
using Perception.Sheets;
using Perception.EngineCommon;
using Perception.Win32;



namespace Perception
{
	using Engine = Perception.ILO.Engine;
	internal abstract class Misc
	{
		#region Mainframe extensions

		/// <summary>
		/// Cheics if there is at least one main frame connected with diskless mode
		/// </summary>
		public static bool CheckPCStorageAvailable()
		{
			// True as soon as one main frame stores to the PC.
			foreach (Engine.CtrlMainFrame MainFrame in EngineHelper.Engine.MainFrames)
				if (MainFrame.DiskLocation == Engine.CtrlDiskLocation.CtrlDiskLocationPC)
					return true;
			return false;
		}

		public static bool CheckChannelsAvailable()
		{
			Engine.CtrlGroup group = GlobalManager.Instance.AcquisitionSystem.Groups.GroupAll;
			if (group == null)
				return false;
			// True when any recorder in the all-recorders group has at least one analog or event
			// channel.
			foreach (Engine.CtrlRecorder Recorder in group.Recorders)
			{
				if (Recorder != null)
				{
					if (Recorder.Channels != null && Recorder.Channels.Count > 0)
						return true;
					if (Recorder.EventChannels != null && Recorder.EventChannels.Count > 0)
						return true;
				}
			}

			return false;
		}

		public static bool CheckSequencerPresent()
		{
			return GlobalManager.Instance.AcquisitionSystem.Sequencer != null;
		}

		public static bool CheckSequencerReady()
		{
			return GlobalManager.Instance.AcquisitionSystem.SequencerState == Engine.SequencerStatus.CtrlSysSeqStatus_Ready;
		}
		#endregion Mainframe extensions

		#region MdiClient check
		public static MdiClient FindMDIClient(Form ParentForm)
		{
			if (ParentForm == null)
			{
				return null;
			}

			foreach (Control control in ParentForm.Controls)
			{
				// Only direct children are checked. The first MdiClient found is returned.
				if (control is MdiClient)
				{
					return control as MdiClient;
				}
			}

			return null;
		}
		#endregion MdiClient check

		#region Sheet retrieval
		public static ISheet GetContainedSheet(Form form)
		{
			if (form == null)	
			{
				return null;
			}

			// Try a safe cast of Form to a MdiForm
			MdiForm mdiForm = form as MdiForm;
			if (mdiForm != null)
			{
				// An MdiForm answers with its Sheet property even when that is null. The fallbacks
				// below are not tried for it.
				return mdiForm.Sheet;
			}

			// Otherwise, if a sheet is in the active control, return it.
			if (form.ActiveControl is ISheet)
			{
				return form.ActiveControl as ISheet;
			}

			// As a last attempt, return the first sheet contained within this form.
			foreach (Control control in form.Controls)
			{
				if (control is ISheet)
				{
					return control as ISheet;
				}
			}

			// Otherwise, fail.
			return null;
		}
		#endregion Sheet retrieval

		#region ID Generation

		#region Try Generate ID

		/// <summary>
		/// Try to generate an ID, an exception free wrapper around <see cref="Misc.GenerateId"/>
		/// </summary>
		/// <param name="StartId">Initial ID value</param>
		/// <param name="Table">Containing ID table</param>
		/// <param name="PrimeSize">ID search area</param>
		/// <param name="NewId">Generated ID, -1 on error</param>
		/// <returns>true when ID generated and ok, false on exception or prime size violation</returns>
		public static bool TryGenerateId(int StartId, Hashtable Table, int PrimeSize, out int NewId)
		{
			try
			{
				NewId = GenerateId(StartId, Table, PrimeSize);

				// GenerateId returns -1 when the range is exhausted, so -1 is treated as failure
				// even without an exception.
				return (NewId != -1);
			}
			catch (System.Exception Exception)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(Exception);

				NewId = -1;

				return false;
			}
		}
		#endregion Try Generate ID

		#region Generate ID

		/// <summary>
		/// Generate a unique 'random' ID on demand
		/// </summary>
		/// <param name="StartId">ID to begin searching from</param>
		/// <param name="Table">table with IDs to search in</param>
		/// <param name="PrimeSize">size of ID range to search in, counts from <paramref name="StartId"/></param>
		/// <returns>a valid ID, -1 when no ID is generated</returns>
		/// <remarks>for internal use only!</remarks>
		public static int GenerateId(int StartId, Hashtable Table, int PrimeSize)
		{
			const int MinimumSize = 5;

			// Rejects a PrimeSize of 5 or less, so the range always holds at least 6 values.
			if (PrimeSize <= MinimumSize)
			{
				throw new ArgumentOutOfRangeException("PrimeSize", PrimeSize, string.Format("Argument PrimeSize out of range, must be larger than {0}", MinimumSize));
			}

			// Last ID in the inclusive search range: StartId 100 with PrimeSize 11 gives 110.
			int EndSearchID = StartId + PrimeSize - 1;

			// Seeding from the current millisecond means two calls within the same millisecond
			// start from the same value.
			Random RandomGenerator = new Random(DateTime.Now.Millisecond);

			// Random.Next excludes its upper bound, so the first pick is never EndSearchID itself,
			// though later probes can land on it.
			int RandomId = RandomGenerator.Next(StartId, EndSearchID);

			int Iteration = 0;

			// Step size is 1 to 5, derived from the starting value: e.g. RandomId 23 gives 5 - 3 =
			// 2, RandomId 25 gives 5 - 0 = 5. It never reaches 0, so the probe always moves.
			int Prime = MinimumSize - (RandomId % MinimumSize);

			// Make sure we do not use the same Id twice
			while (Table.Contains(RandomId))
			{
				// Gives up after PrimeSize probes and returns -1. With steps greater than 1, some
				// free values in the range may never be probed.
				if (++Iteration > PrimeSize)
				{
					return -1;
				}

				RandomId += Prime;

				if (RandomId > EndSearchID)
				{
					// Wraps past the end back to the start of the range: with StartId 100,
					// PrimeSize 11 (EndSearchID 110) and RandomId 113, the next probe is 100 + 3 -
					// 1 = 102.
					RandomId = (StartId + (RandomId - EndSearchID)) - 1;
				}
			}

			return RandomId;
		}
		#endregion Generate ID

		#endregion ID Generation

		#region ReleaseComObject
		public static bool ReleaseComObject(object Obj)
		{
			try
			{
				if (Obj == null || !Marshal.IsComObject(Obj))
				{
					return false;
				}
				// Only one reference-count release is done here, not a full release.
				Marshal.ReleaseComObject(Obj);

				return true;
			}
			catch (System.Exception Exception)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(Exception);

				return false;
			}
		}
		#endregion ReleaseComObject

		#region Manual creation of sheet management

		/// <summary>
		/// Check if a sheet can be manually created
		/// </summary>
		/// <param name="SheetType">the sheet type to check</param>
		/// <returns>true when creatable sheet</returns>
		/// <remarks>this method should now be obsolete and should not be used except internally. Use the SheetManager functions instead</remarks>
		public static ManuallyCreateType IsManuallyCreatableSheet(Type SheetType)
		{
			// Rejects null, abstract and interface types, and types that do not implement ISheet,
			// before asking the SheetManager.
			if (SheetType == null || SheetType.IsInterface || SheetType.IsAbstract || !typeof(ISheet).IsAssignableFrom(SheetType))
				return ManuallyCreateType.None;

			ISheetInformationProvider InfoProvider = SheetManager.Instance.GetSheetInfoProvider(SheetType);

			if (InfoProvider == null)
			{
				// No info provider, so sheet is impossible to manually create
				return ManuallyCreateType.NotRequested;
			}

			return InfoProvider.ManuallyCreatable;
		}
		#endregion Manual creation of sheet management

		#region Opening of sheets

		#region Sheet Creation

		/// <summary>
		/// Checks if a sheet can be created (deprecated)
		/// </summary>
		public static bool CanCreateSheet(Type SheetType, ManuallyCreateType ManuallyCreatable)
		{
			try
			{
				switch (ManuallyCreatable)
				{
					case ManuallyCreateType.None:

						return false;

					case ManuallyCreateType.NotRequested:

						return false;

					case ManuallyCreateType.Multiple:

						return true;

					case ManuallyCreateType.OneSheetMaximum:

						// OneSheetMaximum allows creation only while no sheet of exactly this type
						// is open. Derived types are counted separately.
						return GetSheetInstanceCount(SheetType) == 0;

					default:

						return false;
				}
			}
			catch (System.Exception Exception)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(Exception);

				return false;
			}
		}

		/// <summary>
		/// Count the number of existing instances of a sheet type
		/// </summary>
		/// <param name="SheetType">the type of sheet to check</param>
		/// <returns>number of instances</returns>
		/// <remarks>A return of 0 means no existing instance</remarks>
		public static int GetSheetInstanceCount(Type SheetType)
		{
			List<Type> results = SheetManager.Instance.ConvertAll<Type>((Converter<ISheet, Type>)
				(sheet =>
					{
						return sheet.GetType();
					}
				)
			);

			if (results == null || results.Count == 0)
			{
				return 0;
			}

			// Matches exact types only, so subclasses of SheetType are not counted.
			List<Type> matches = results.FindAll((Type type) => type == SheetType);

			if (matches == null || matches.Count == 0)
			{
				return 0;
			}

			return matches.Count;
		}
		#endregion Sheet Creation

		#endregion Opening of sheets

		#region Set Workbook Titles
		public static void SetWorkbookTitles()
		{
			foreach (var wb in GlobalManager.Instance.InternalWorkbench)
			{
				var book = wb as Workbook;
				if (book != null)
				{
					SetWorkbookTitle(book);
				}
			}
		}

		public static void SetWorkbookTitle(Workbook Workbook)
		{
			if (Workbook == null)
				return;

			if (Workbook.InvokeRequired)
			{
				// Re-enters on the form's UI thread, because setting Text must happen on the
				// thread that owns the control.
				Workbook.BeginInvoke(new WorkbookDelegate(SetWorkbookTitle), new object[] { Workbook });
				return;
			}

			string strVwb = GlobalManager.Instance.Workbench.CurrentVwb;
			if (string.IsNullOrEmpty(strVwb))
			{
				strVwb = Resources.IDS_UNTITLED;
			}
			else
			{
				// Only the file name is shown in the title, not the full path.
				strVwb = (new System.IO.FileInfo(strVwb)).Name;
			}
			Workbook.Text = GetWorkbookTitle(Workbook.UserName, strVwb);
		}

		private static string GetWorkbookTitle(string userName, string strVwb)
		{
			string name = string.Format(Resources.IDS_APP_TITLE, strVwb, userName);

			// did we hide the version number?
			if (!CommandLineSupport.HideVersionNumber)
			{
				// no, so get and display the version information

				FileVersionInfo v = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);

				int major = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major;
				int minor = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Minor;
				int build = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Build;
				int revision = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Revision;
				// Minor is zero-padded: version 3.5 is shown as "3.05".
				string version = $"{major}.{minor:D2}";

				// append information for private builds
				if (v.IsPrivateBuild || v.IsPreRelease || v.IsSpecialBuild)
				{
					// Pre-release, private and special builds show the full file version, for
					// example "3.05.00123.0004".
					version = string.Format("{0}.{1:D2}.{2:D5}.{3:D4}",
						v.FileMajorPart, v.FileMinorPart, v.FileBuildPart, v.FilePrivatePart);
				}

				if (!string.IsNullOrEmpty(version))
				{
					name += " " + version;
				}

				// also append private build information from internal name
				if (!string.IsNullOrEmpty(v.InternalName))
				{
					// append short date or private tag
					if (v.InternalName.Contains("$Env:"))
						name += " private";
					else
						name += " " + v.InternalName;
				}
			}

			return name;
		}
		#endregion

		#region Re(show) / Hide workbooks
		private static void DisposeBookRegion(Workbook book)
		{
			// Detaches the region before disposing it, so the form never holds a disposed Region.
			Region rgn = book.Region;
			if (rgn != null)
			{
				book.Region = null;
				rgn.Dispose();
			}
		}

		internal static void HideWorkbooks()
		{
			var book = GlobalManager.Instance.Workbench.PrimaryWorkbook as Workbook;
			if (book == null)
				return;

			if (book.InvokeRequired)
			{
				// Re-enters on the form's UI thread, because setting Region must happen on the
				// thread that owns the control.
				book.BeginInvoke(new EmptyDelegate(HideWorkbooks));
				return;
			}

			var wbs = GlobalManager.Instance.InternalWorkbench;

			foreach (Workbook wb in wbs)
			{
				DisposeBookRegion(wb);
				// A 1×1 region clips each window to a single pixel, which hides it without
				// changing its visible state. ShowWorkbooks undoes this by clearing the region.
				wb.Region = new Region(new Rectangle(0, 0, 1, 1));
			}
		}

		internal static void ShowWorkbooks()
		{
			var wbPrimary = GlobalManager.Instance.Workbench.PrimaryWorkbook as Workbook;
			if (wbPrimary == null)
				return;

			wbPrimary.InvokeOnUI(() => ShowWorkbooksUI());
		}

		private static void ShowWorkbooksUI()
		{
			var wbPrimary = GlobalManager.Instance.Workbench.PrimaryWorkbook as Workbook;
			var wbs = GlobalManager.Instance.InternalWorkbench;

			foreach (Workbook wb in wbs)
			{
				DisposeBookRegion(wb);
				if (wb is PrimaryWorkbook)
				{
					wb.Activate();
				}
			}
		}
		#endregion

		#region HardDisk Disconnect

		private class DisconnectThreadInfo
		{
			public EventWaitHandle m_Handle;
			public Engine.CtrlMainFrame m_itfMain;
			public Engine.CtrlAcquisitionSystem m_acqSys;
			public Engine.CtrlGroup m_itfGroup;
			public DisconnectThreadInfo(Engine.CtrlAcquisitionSystem acqSys, EventWaitHandle Handle)
			{
				m_acqSys = acqSys;
				m_Handle = Handle;
			}

			public DisconnectThreadInfo(Engine.CtrlMainFrame Main, EventWaitHandle Handle)
			{
				m_itfMain = Main;
				m_Handle = Handle;
			}

			public DisconnectThreadInfo(Engine.CtrlGroup Group, EventWaitHandle Handle)
			{
				m_itfGroup = Group;
				m_Handle = Handle;
			}
		}

		#region Support variables

		static bool m_SupressDialogs;
		static EventWaitHandle s_hWaitEventHandle;
		static EventWaitHandle[] s_hWaitEventHandleMainFrame;
		static EventWaitHandle[] s_hWaitEventHandleGroup;
		#endregion

		public static bool SupressDialogs
		{
			private get
			{
				return m_SupressDialogs;
			}
			set
			{
				m_SupressDialogs = value;
			}
		}

		public static void DisconnectHardware(bool showDialog)
		{
			DisconnectHardware(showDialog, Resources.IDS_MSG_DISCONNECT_HARDWARE);
		}

		private static void DisconnectThread(object obj)
		{
			DisconnectThreadInfo Info = obj as DisconnectThreadInfo;
			EventWaitHandle Handle = Info.m_Handle;
			Engine.CtrlAcquisitionSystem acqSys = Info.m_acqSys;
			// Starts at 1 so that the finally block still waits one second when the work fails
			// before counting main frames.
			int MainFrames = 1;
			try
			{
				if (acqSys == null)
				{
					return;
				}

				MainFrames = DisconnectMainframes(acqSys);
				ClearGroups(acqSys);
			}
			catch (System.Exception Exception)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(Exception);
			}
			finally
			{
				// Runs in finally so the finished events always pair with the started events
				// raised in DisconnectHardware, even when an exception occurs.
				ConnectionTracer.FireGroupChangeFinishedEvent(null);
				ConnectionTracer.FireDisconnectionFinishedEvent(null);

				// leave one second per main frame (5 max) for hardware disconnection in order to allow engine to fade out
				for (int i = 0; i < Math.Min(5, MainFrames); i++)
				{
					Thread.Sleep(1000);
					Application.DoEvents();
				}
				if (Handle != null)
				{
					// Signalled last, after the waits, so the progress dialog waiting on this
					// handle only closes once the whole teardown is finished.
					Handle.Set();
				}
			}
		}

		private static void ClearGroups(Engine.CtrlAcquisitionSystem acq)
		{
			var groups = acq.Groups;
			if (groups != null)
			{
				while (groups.Count > 0)
				{
					// The collection is 1-based. Each Remove must shrink Count, or this loop never
					// ends. A null entry at index 1 is skipped without removal, so the loop relies
					// on it not staying null.
					var itfGroup = groups[1];
					if (itfGroup != null)
					{
						itfGroup.Remove();
					}
				}
			}
			groups = null;
		}

		private static void RemoveGroups(Engine.CtrlAcquisitionSystem acq)
		{
			var itfGroups = acq.Groups;
			if (itfGroups == null)
				return;

			int iIndexGroup = itfGroups.Count;
			if (iIndexGroup <= 0)
				return;

			// handle individual groups

			DisconnectThreadInfo[] ThreadMgr = new DisconnectThreadInfo[iIndexGroup];

			s_hWaitEventHandleGroup = new EventWaitHandle[iIndexGroup];

			// Create thread infrastructure

			for (int iCnt = 0; iCnt < iIndexGroup; iCnt++)
			{
				s_hWaitEventHandleGroup[iCnt] = new EventWaitHandle(false, EventResetMode.ManualReset);
				s_hWaitEventHandleGroup[iCnt].Reset();
				// Engine collections are 1-based, so thread slot iCnt maps to group iCnt + 1.
				ThreadMgr[iCnt] = new DisconnectThreadInfo(itfGroups[iCnt + 1], s_hWaitEventHandleGroup[iCnt]);
			}

			// Fire off threads to disconnect

			for (int iCnt = 0; iCnt < ThreadMgr.Length; iCnt++)
			{
				ThreadPool.QueueUserWorkItem(new WaitCallback(RemoveSingleGroup), ThreadMgr[iCnt]);
			}

			// wait for all observation threads to complete whilst servicing the WindowsEvent Loop

			while (!WaitHandle.WaitAll(s_hWaitEventHandleGroup, 100, false))
			{
				Application.DoEvents();
			}

			// release any allocated resources

			for (int iCnt = 0; iCnt < s_hWaitEventHandleGroup.Length; iCnt++)
			{
				s_hWaitEventHandleGroup[iCnt].Close();
				s_hWaitEventHandleGroup[iCnt] = null;
			}
			s_hWaitEventHandleGroup = null;
			ThreadMgr = null;
		}

		private static void RemoveSingleGroup(object ThreadInfo)
		{
			DisconnectThreadInfo DInfo = ThreadInfo as DisconnectThreadInfo;
			if (DInfo == null)
			{
				return;
			}

			// Run in a try-catch() block to ensure eventhandles are signalled at all times

			try
			{
				// disconnect group from main frame

				if (DInfo.m_itfGroup != null)
				{
					DInfo.m_itfGroup.Remove();
				}
			}
			catch (System.Exception Exception)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(Exception);
			}
			// The handle is set outside the try so the waiting loop is released even when Remove
			// throws.
			DInfo.m_itfGroup = null;

			// signal our event handler that we're ready

			if (DInfo.m_Handle != null)
			{
				DInfo.m_Handle.Set();
			}
		}

		private static int DisconnectMainframes(Engine.CtrlAcquisitionSystem acq)
		{
			var itfMFs = acq.MainFrames;
			if (itfMFs == null)
				return 0;

			int iIndexMain = itfMFs.Count;
			if (iIndexMain <= 0)
				return 0;

			// handle individual main frames

			DisconnectThreadInfo[] ThreadMgr = new DisconnectThreadInfo[iIndexMain];

			s_hWaitEventHandleMainFrame = new EventWaitHandle[iIndexMain];

			// Create thread infrastructure

			for (int iCnt = 0; iCnt < iIndexMain; iCnt++)
			{
				s_hWaitEventHandleMainFrame[iCnt] = new EventWaitHandle(false, EventResetMode.ManualReset);
				s_hWaitEventHandleMainFrame[iCnt].Reset();
				// Engine collections are 1-based, so thread slot iCnt maps to main frame iCnt + 1.
				ThreadMgr[iCnt] = new DisconnectThreadInfo(itfMFs[iCnt + 1], s_hWaitEventHandleMainFrame[iCnt]);
			}

			// Fire off threads to disconnect

			for (int iCnt = 0; iCnt < ThreadMgr.Length; iCnt++)
			{
				ThreadPool.QueueUserWorkItem(new WaitCallback(DisconnectSingleMainframe), ThreadMgr[iCnt]);
			}

			// wait for all observation threads to complete whilst servicing the WindowsEvent Loop

			while (!WaitHandle.WaitAll(s_hWaitEventHandleMainFrame, 100, false))
			{
				Application.DoEvents();
			}

			// release any allocated resources

			for (int iCnt = 0; iCnt < s_hWaitEventHandleMainFrame.Length; iCnt++)
			{
				s_hWaitEventHandleMainFrame[iCnt].Close();
				s_hWaitEventHandleMainFrame[iCnt] = null;
			}
			s_hWaitEventHandleMainFrame = null;
			ThreadMgr = null;

			return iIndexMain;
		}

		private static void DisconnectSingleMainframe(object ThreadInfo)
		{
			DisconnectThreadInfo DInfo = ThreadInfo as DisconnectThreadInfo;
			if (DInfo == null)
			{
				return;
			}

			if (DInfo.m_itfMain != null)
			{
				// Run in a try-catch() block to ensure eventhandles are signalled at all times

				try
				{
					// disconnect main frame

					DInfo.m_itfMain.Disconnect();
				}
				catch (System.Exception Exception)
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION(Exception);
				}
				DInfo.m_itfMain = null;
			}

			// signal our even handler that we're ready
			if (DInfo.m_Handle != null)
			{
				DInfo.m_Handle.Set();
			}

			// A collection is forced after each main frame is disconnected, after the handle is
			// signalled.
			GCSupport.CollectNow();
		}

		/// <summary>
		/// Disconnect all CtrlFrames present
		/// </summary>
		/// <param name="showDialog">Should the disconnection dialog be shown?</param>
		/// <param name="message">Dialog message to show</param>
		public static void DisconnectHardware(bool showDialog, string message)
		{
			#region Prepare
			Engine.CtrlAcquisitionSystem acq = GlobalManager.Instance.AcquisitionSystem;
			if (acq == null)
				return;

			// Without main frames there is nothing worth a dialog for. Only leftover groups still
			// need clearing, and with neither there is nothing to do.
			if (acq.MainFrames.Count <= 0)
			{
				showDialog = false;

				if (acq.Groups.Count <= 0)
				{
					return;
				}
			}

			UpdatePerformanceManager.FireBeginDeferUpdatesEvent(UpdatePerformanceManager.Action.RecorderSettings);
			ConnectionTracer.FireDisconnectionStartedEvent(null);
			ConnectionTracer.FireGroupChangeStartedEvent(null);

			#endregion

			#region Main disconnection thread

			// Created before the worker is queued, because both the worker and the progress dialog
			// use this same handle.
			s_hWaitEventHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
			s_hWaitEventHandle.Reset();

			// call asynchronous method to dump disconnection in different thread
			ThreadPool.QueueUserWorkItem(new WaitCallback(DisconnectThread), new DisconnectThreadInfo(acq, s_hWaitEventHandle));
			#endregion

			#region Progress Dialog
			// SupressDialogs can hide the dialog, but it is still created and shown modally so
			// that this call blocks until the handle is signalled.
			bool showProgressDialog = showDialog && !SupressDialogs;

			// Call the ProgressDialog controlling the disconnection
			try
			{
				ProgressInfo info = new ProgressInfo(false);
				info.Message = message;
				ProgressWaitDialog progressDialog = new ProgressWaitDialog(s_hWaitEventHandle, info, showProgressDialog);
				progressDialog.ShowDialog();
				progressDialog.Dispose();
			}
			catch (System.Exception Exception)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(Exception);
			}

			if (s_hWaitEventHandle != null)
			{
				s_hWaitEventHandle.Close();
			}		// ensure all event handles are closed so the GC can collect this as soon as possible
			s_hWaitEventHandle = null;

			// Ends the deferral started in Prepare. It runs after the dialog returns, even if the
			// dialog threw.
			UpdatePerformanceManager.FireEndDeferUpdatesEvent(UpdatePerformanceManager.Action.RecorderSettings);

			// Force a garbage collect
			GCSupport.CollectNow();
			#endregion
		}
		#endregion HardDisk Disconnect

		#region Check Perception Busy
		public static bool IsPerceptionBusy(out BusyReason Reason)
		{
			BusyReason loadBusyReason =
				System.Threading.Tasks.Task.Factory.
				StartInMtaAndReturnResult<BusyReason>(IsPerceptionBusyInternal);
			Reason = loadBusyReason;

			// Paused State is alway also RecordingActive State, so don't
			// warn users when Paused ONLY State
			bool isBusy = (Reason != 0 && Reason != BusyReason.Paused);

			return isBusy;
		}

		internal static BusyReason IsPerceptionBusyInternal()
		{
			// Begins as Unknown, and the state flags below are ORed onto it. If the acquisition
			// system cannot be created, Unknown is returned, which IsPerceptionBusy treats as busy
			// unless it equals 0 or Paused.
			BusyReason reason = BusyReason.Unknown;

			Engine.CtrlAcquisitionSystem acq =
			Engine.CtrlAcquisitionSystemFactory.Create();
			if (acq == null)
				return reason;

			int obsActive, recActive, stoActive, paused, unused;
			acq.Groups.GroupAll.
				GetAcquisitionState(out obsActive, out recActive,
				out stoActive, out paused, out unused);

			// obsActive == number of observations running
			// recActive == number of recordings running
			if ((obsActive > 0) || (recActive > 0))
				reason |= BusyReason.RecordingActive;

			// paused == number of recordings paused
			if (paused > 0)
				reason |= BusyReason.Paused;

			#region check all connected main frames for active storage

			var mainFrames = acq.MainFrames;

			foreach (Engine.CtrlMainFrame mainFrame in mainFrames)
			{
				if (mainFrame.StorageActive)
				{
					reason |= BusyReason.StorageActive;
					break;
				}
			}
			#endregion

			return reason;
		}

		internal static bool IsPerceptionIdle()
		{
			int obsActive, recActive, stoActive, paused, unused;

			Engine.CtrlAcquisitionSystem acq =
			Engine.CtrlAcquisitionSystemFactory.Create();
			if (acq == null)
				return true;

			acq.Groups.GroupAll.
				GetAcquisitionState(out obsActive, out recActive,
				out stoActive, out paused, out unused);
			// Unlike IsPerceptionBusyInternal, this counts stoActive and any paused recording as
			// not idle.
			if ((obsActive + recActive + paused + stoActive) > 0)
				return false;

			#region check all connected main frames for active storage

			var mainFrames = acq.MainFrames;

			foreach (Engine.CtrlMainFrame mainFrame in mainFrames)
			{
				if (mainFrame.StorageActive)
					return false;
			}
			#endregion

			return true;
		}
		#endregion Check Perception Busy

		#region Close / Clear recordings, displays

		public static void CloseRecordings()
		{
			var rm = GlobalManager.Instance.RecordingManager;

			// Runs once per recording open at the start and always closes index 1, the first entry
			// of the 1-based collection. A null entry or a failed close is not retried, so later
			// recordings can stay open.
			for (int i = rm.OpenRecordings.Count; i > 0; i--)
			{
				try
				{
					var rmrec = rm.OpenRecordings[1];
					if (rmrec == null)
						continue;
					rm.OpenRecordings.CloseRecording(rmrec.FullPath, rmrec.ReferenceName);
				}
				catch (Exception Exception)
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION(Exception);
				}
			}
		}

		internal static void ClearDisplays()
		{
			try
			{
				foreach (Components.IDisplay i in ComponentManager.Instance.GetAllOfType<Components.IDisplay>())
				{
					var ci = i as Components.IComComponent;
					if (ci == null)
						continue;
					var display = ci.ComInterface as TimeDisplayLib.ITimeDisplay;
					if (display == null)
						continue;
					var layout = display.Layout;
					if (layout == null)
						continue;
					var pages = layout.Pages;
					if (pages != null)
					{
						// Deletes from the last page downwards so the 1-based indices of the pages
						// not yet deleted stay valid.
						for (int ckPage = pages.Count; ckPage > 0; ckPage--)
						{
							pages[ckPage].Delete();
						}
					}
				}
			}
			catch (Exception Exception)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(Exception);
			}
		}
		#endregion

		/// <summary>
		/// Protected constructor on an abstract class: the members are used statically.
		/// </summary>
		protected Misc()
		{
		}

		#region Delegate Declarations
		private delegate void EmptyDelegate();

		private delegate void WorkbookDelegate(Workbook Workbook);
		#endregion
	}
}
