/*
 * Keeps the application's workbooks and runs the life cycle of workbench files: starting a blank
 * workbench, opening one from a dialog or a path, reverting, and saving whole files or single
 * regions. The public Open, OpenDefault and OpenExperiment methods move onto the primary
 * workbook's UI thread. OpenSynchronously then tears down displays, recordings and hardware,
 * starts a progress dialog on its own UI thread, subscribes to the loader's progress events and
 * calls the loader; the finish handlers unsubscribe and show the hidden workbooks again. Sheets
 * live in MDI child forms inside workbooks, and a static form-to-sheet map lets a form's disposal
 * destroy its sheet. Every load path begins deferring updates, and FinalizeOpenWorkbook or a
 * finally block ends it.
 */
#region Using Directives
using Perception.Common;
using Perception.CSI;
using Perception.Dialogs;
using Perception.Dialogs.Threads;
using Perception.EngineCommon;
using Perception.EngineCommon.CustomEventArgs;
using Perception.Interfaces;
using Perception.NSS;
using Perception.Serialization;
using Perception.Sheets;
using Perception.Win32;
using Perception.XmlTools;
using Perception.XmlTools.Enumerations;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
#endregion

namespace Perception
{
	/// <summary>
	/// Workbook collection that also serves as the workbench. Name lookups use string.CompareTo,
	/// which is culture-sensitive, and a workbook whose UserName is null never matches any name.
	/// </summary>
	[Serializable]
	internal class Workbench : ItemManagerBase<IWorkbook>, IWorkbench, IDisposable
	{
		/// <summary>
		/// Path of the loaded workbench, or empty when there is none, in which case Save falls back
		/// to SaveAs. Set it through CurrentVwb so the last-used list stays current.
		/// </summary>
		private string m_strCurrentVwb;
		/// <summary>
		/// Starting folder for the open and save dialogs. It begins as "My Workbench" under the
		/// user's documents folder and follows the folder of each file the user picks.
		/// </summary>
		private string m_strLastUsedVwbDir = null;
		/// <summary>
		/// Holds the backup that Revert restores. BackUpVWB fills it and Clear drops it.
		/// </summary>
		private VWBReverter m_VWBReverter = new VWBReverter();
		private VWBRecoverer m_VWBRecoverer = new VWBRecoverer();
		private bool m_bAlreadyDisposed = false;
		private IWorkbook m_ActiveWorkbook = null;
		/// <summary>
		/// Progress events that arrived while no live progress dialog existed. It is created on
		/// first use and flushed to the dialog, then emptied, at the first event that finds the
		/// dialog available.
		/// </summary>
		private List<ProgressEventArgs> m_lstTempProgress = null;
		private const string s_MyWorkbenchFolder = "My Workbench";
		/// <summary>
		/// Most entries kept in the last-used workbench list.
		/// </summary>
		private const int LU_SIZE = 10;

		/// <summary>
		/// The dialog is created inside the thread that ShowProgress starts, so this can still be
		/// null just after ShowProgress returns. Every handler checks it first.
		/// </summary>
		private static LoadVWBProgressDialog m_dlgProgress = null;
		/// <summary>
		/// Lets MdiForm_Disposed find and destroy the sheet of a closing host form. A form removed
		/// from this map no longer takes its sheet with it.
		/// </summary>
		private static Dictionary<Form, ISheet> m_dictFormSheet = new Dictionary<Form, ISheet>();

		public Workbench()
		{
			m_strLastUsedVwbDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), s_MyWorkbenchFolder);
		}

		public override void Clear()
		{
			// Drops the revert backup before the base class empties the collection.
			if (m_VWBReverter != null) m_VWBReverter.RemoveBackUp();
			base.Clear();
		}

		public override bool IsUniqueName(string Name)
		{
			// True when no workbook already carries this name. A null Name counts as unique,
			// because CompareTo(null) on a non-null string returns 1.
			return !Exists(delegate(IWorkbook workbook)
			{ return workbook.UserName != null && workbook.UserName.CompareTo(Name) == 0; });
		}

		public override bool IsUniqueName(string Name, IWorkbook Item)
		{
			// Same test, but Item itself is skipped by reference, so renaming a workbook to its
			// own current name is allowed.
			return !Exists(delegate(IWorkbook workbook)
			{ return !ReferenceEquals(workbook, Item) && workbook.UserName != null && workbook.UserName.CompareTo(Name) == 0; });
		}

		public override ReadOnlyCollection<E> GetAllOfType<E>()
		{
			// Copies the lazy filter into a list, so the returned collection is a snapshot that
			// later adds and removes do not change.
			return new ReadOnlyCollection<E>(new List<E>(GetAllOfTypeInternal<E>()));
		}

		protected override IWorkbook GetItemByName(string Name)
		{
			return Find(delegate(IWorkbook workbook)
			{ return workbook.UserName != null && workbook.UserName.CompareTo(Name) == 0; });
		}

		private IEnumerable<E> GetAllOfTypeInternal<E>()
		{
			foreach (IWorkbook i in this)
			{
				// The is check guarantees that the cast through object succeeds.
				if (i is E) yield return (E)(object)i;
			}
		}

		/// <summary>
		/// Copies only the current path and the dialog folder; workbooks are not copied. The field
		/// is written directly, so the last-used list is not touched.
		/// </summary>
		internal void Clone(Workbench SourceWorkbench)
		{
			m_strCurrentVwb = SourceWorkbench.CurrentVwb;
			m_strLastUsedVwbDir = SourceWorkbench.m_strLastUsedVwbDir;
		}

		public string DefaultVwb
		{
			get
			{
				// Quick-start workbench in the common application data folder. OpenDefault loads
				// it and SaveAsDefault writes it.
				return Path.Combine(Folders.CommonApplicationData, Perception.Properties.Resources.IDS_DEFAULT_VWB_FILENAME);
			}
		}

		private delegate void EmptyDelegate();

		/// <summary>
		/// Resets to an empty workbench on the primary workbook's thread. Invoke is synchronous, so
		/// a caller on another thread waits until the reset ends. Without a primary workbook
		/// nothing happens.
		/// </summary>
		public void New()
		{
			Workbook workbook = PrimaryWorkbook as Workbook;
			if (null == workbook) return;
			if (workbook.InvokeRequired)
			{
				workbook.Invoke(new EmptyDelegate(New));
				return;
			}
			try
			{
				// Updates stay deferred while the managers reset. The finally block ends the
				// deferral and refreshes menus even if a step throws.
				UpdatePerformanceManager.FireBeginDeferUpdatesEvent(UpdatePerformanceManager.Action.Closing);
				SheetManager.Instance.ReInit();
				PerceptionObjectManager.Instance.RestrictionsObjectManager.ReInit();
				Vwb.Instance.New();
				GlobalManager.Instance.DefinerMode = false;
				// An empty path makes the next Save ask for a file name. The value is also copied
				// to the global InternalWorkbench.
				CurrentVwb = string.Empty;
				GlobalManager.Instance.InternalWorkbench.CurrentVwb = string.Empty;
				Misc.SetWorkbookTitles();
				return;
			}
			catch (Exception ex)
			{
				// Errors are reported and swallowed, so the caller sees no failure.
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
			}
			finally
			{
				UpdatePerformanceManager.FireEndDeferUpdatesEvent(UpdatePerformanceManager.Action.Closing);
				UpdateDynamicMenuAndToolbar();
			}
		}

		private void UpdateDynamicMenuAndToolbar()
		{
			Workbook workbook = m_ActiveWorkbook as Workbook;
			// Skipped when no workbook is active or it has no DXperience host.
			if (workbook?.DXperience != null)
			{
				workbook.DXperience.MenuBars.CopyMenus(workbook.ActiveSheet);
			}
		}

		/// <summary>
		/// Asks first, with the second button as the default. Cancel leaves the current state
		/// untouched, and only OK restores the backup.
		/// </summary>
		internal void Revert(IWin32Window owner)
		{
			string msg = String.Format(Perception.Properties.Resources.IDS_MSG_REVERT, System.Environment.NewLine);
			DialogResult result = PerceptionMessageBox.Show(owner, msg, Perception.Properties.Resources.IDS_MSG_REVERT_CAPTION,
				PerceptionMessageBoxButtons.OKCancel, PerceptionMessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
			if (System.Windows.Forms.DialogResult.Cancel == result) return;
			m_VWBReverter.RevertBackUp(this);
		}

		/// <summary>
		/// The file is checked before loading, because OpenSynchronously first closes recordings
		/// and disconnects hardware. A file with no experiment, CSI or protocol region and no PNRF
		/// settings gets an error message, and the current workbench stays as it is.
		/// </summary>
		public void Open(IWin32Window Owner)
		{
			try
			{
				OpenFileDialog oDlg = new OpenFileDialog();
				oDlg.Title = Perception.Properties.Resources.IDS_OPENWORKBENCH_TITLE;
				oDlg.Filter = Perception.Properties.Resources.IDS_WORKBENCH_FILTER_LOAD;
				oDlg.InitialDirectory = m_strLastUsedVwbDir;
				oDlg.RestoreDirectory = true;
				oDlg.Multiselect = false;
				oDlg.CheckFileExists = true;

				if (oDlg.ShowDialog(Owner) == DialogResult.Cancel) return;

				string sPathName = oDlg.FileName;
				// The folder is remembered even when the file is rejected below.
				m_strLastUsedVwbDir = Path.GetDirectoryName(sPathName);
				oDlg.Dispose();

                bool bVWB = Experiment.CheckRegionExists(sPathName, NssRegion.Experiment) ||
                    Experiment.CheckRegionExists(sPathName, NssRegion.ExperimentCSI) ||
					Experiment.CheckRegionExists(sPathName, NssRegion.ProtocolConfiguration);

				// Either test is enough: a file with only PNRF settings is still opened.
				bool bPNRF = new PNRF.Settings.PNRFSettingsProvider(sPathName).Settings.Count > 0;

				if (!bVWB && !bPNRF)
				{
					PerceptionMessageBox.Show(Owner, string.Format(Perception.Properties.Resources.IDS_MSG_LOADWORKBENCH_NOVWB, sPathName),
						Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
					return;
				}

				// Runs on the caller's thread directly, without the marshalling that Open(string)
				// applies.
				OpenSynchronously(sPathName);
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				// Errors while checking or loading show the exception text to the user.
				PerceptionMessageBox.Show(Owner, ex.Message, Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// Loads the quick-start file if it exists, and returns silently if it does not. A wait
		/// dialog runs on a separate UI thread while dialogs are suppressed. After the load, the
		/// file becomes the revert backup and all acquisition groups are paused. CurrentVwb is not
		/// changed here.
		/// </summary>
		private void OpenQuickStartSynchronously()
		{
			if (!File.Exists(DefaultVwb)) return;

			Misc.HideWorkbooks();

			ProgressInfo pInfo = new ProgressInfo(false);
			pInfo.Message = Perception.Properties.Resources.IDS_MSG_QUICKSTART_PROGRESS;

			ProgressWaitDialog progressForm = new ProgressWaitDialog(null, pInfo);
			progressForm.Text = Perception.Properties.Resources.IDS_MSG_QUICKSTART_PROGRESS_CAPTION;
			Thread progressThread = PerceptionThread.CreateUIThread(delegate()
			{
				try { progressForm.ShowDialog(); }
				catch (Exception ex) { percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex); }
			}, "QuickStartDialog_Thread");
			// A background thread does not keep the process alive if the dialog is still open at
			// exit.
			progressThread.IsBackground = true;
			progressThread.Start();

			// Reset in the finally block, so a failed load does not leave dialogs suppressed.
			Misc.SupressDialogs = true;
			try
			{
				UpdatePerformanceManager.FireBeginDeferUpdatesEvent(UpdatePerformanceManager.Action.Closing);
				string vwbFile = DefaultVwb;
				Vwb.Instance.Open(vwbFile, NssRegion.Global_All, false, true);
				GlobalManager.Instance.InternalWorkbench.BackUpVWB = vwbFile;
				GlobalManager.Instance.AcquisitionSystem.Groups.GroupAll.Pause();
				return;
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
			}
			finally
			{
				Misc.SupressDialogs = false;
				Misc.ShowWorkbooks();
				// Ends the deferral begun above, and runs even after a failed load.
				FinalizeOpenWorkbook(DefaultVwb);

				if (progressForm != null)
				{
					progressForm.SafeDispose();
					progressForm = null;
				}
			}
		}

		private void OpenSynchronously(string Filename)
		{
			// Plain opens read every region, are not experiment opens and may change the user
			// mode.
			OpenSynchronously(Filename, NssRegion.Global_All);
		}

		private void OpenSynchronously(string Filename, NssRegion Region)
		{
			OpenSynchronously(Filename, Region, false, true);
		}

		private void OpenExperimentSynchronously(string Filename, NssRegion Region, bool ChangeUserMode)
		{
			// The experiment variant differs only in the progress texts and in which finish
			// handler is attached.
			OpenSynchronously(Filename, Region, true, ChangeUserMode);
		}

		/// <summary>
		/// Main loader. The order matters: defer updates, clear displays, close recordings,
		/// disconnect hardware, pump messages, collect garbage, show progress, subscribe handlers,
		/// then load. The finish handlers remove the Vwb subscriptions themselves.
		/// </summary>
		private void OpenSynchronously(string Filename, NssRegion Region, bool OpeningExperiment, bool ChangeUserMode)
		{
			try
			{
                UpdatePerformanceManager.FireBeginDeferUpdatesEvent(UpdatePerformanceManager.Action.Closing);
				Misc.ClearDisplays();

				GlobalManager.Instance.CloseActiveRecording();
				Misc.CloseRecordings();
				Misc.DisconnectHardware(true);
				// Lets window messages queued by the teardown run before the long, blocking load
				// starts.
				System.Windows.Forms.Application.DoEvents();

				MsgCounter.Reset();

				GCSupport.CollectNow();
				ShowProgress(Filename, OpeningExperiment);

                // Subscribed before Open, so progress from the very start reaches the dialog or
                // its buffer.
                Vwb.Instance.Initializing += Vwb_Initializing;
				Connection.ConnectionProgressSkippable += Connection_ProgressSkippable;
				if (OpeningExperiment)
				{
                    Vwb.Instance.InitializingFinished += Experiment_InitializingFinished;
				}
				else
				{
                    Vwb.Instance.InitializingFinished += Vwb_InitializingFinished;
				}

				bool hasErrors = false;
                // A load that reports errors leaves CurrentVwb empty, so a later Save asks for a
                // new name instead of writing over the file just opened.
                Vwb.Instance.Open(Filename, Region, true, ChangeUserMode, out hasErrors);
				GlobalManager.Instance.DefinerMode = false;

				if (hasErrors)
				{
					CurrentVwb = string.Empty;
				}
				else
				{
					CurrentVwb = Filename;
				}
				GlobalManager.Instance.InternalWorkbench.CurrentVwb = CurrentVwb;
				// The loaded path, or empty after errors, becomes the revert backup and the global
				// current path.
				GlobalManager.Instance.InternalWorkbench.BackUpVWB = CurrentVwb;
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				// As after errors: a later Save must not write the half-loaded state over the
				// previous file.
				CurrentVwb = string.Empty;
				GlobalManager.Instance.InternalWorkbench.CurrentVwb = string.Empty;
			}
			finally
			{
				// Passes the possibly empty path, and ends the deferral begun above on every path
				// through the try.
				FinalizeOpenWorkbook(CurrentVwb);
			}
			MsgCounter.DumpAndPump("End of OpenSynchronously");
		}

		/// <summary>
		/// Tells the dialog whether the current engine step can be skipped. It wraps the engine
		/// progress as an Information entry from "Engine" and then buffers and flushes it the same
		/// way Vwb_Initializing does.
		/// </summary>
		private void Connection_ProgressSkippable(object sender, ConnectionProgressSkippableEventArgs e)
		{
			if (m_dlgProgress != null) m_dlgProgress.SkippableProgress(e.SkipPossible);

			if (m_lstTempProgress == null) m_lstTempProgress = new List<ProgressEventArgs>(5);
			ProgressEventArgs pea = new ProgressEventArgs(e.Progress, e.Action, e.ActionLocal, "Engine", EntryType.Information, e.Progress);
			m_lstTempProgress.Add(pea);

			// With no live dialog the entry stays buffered, and a later event delivers it.
			if (m_dlgProgress == null || m_dlgProgress.IsDisposed) return;
			m_dlgProgress.Process(m_lstTempProgress);
			m_lstTempProgress.Clear();
		}

		/// <summary>
		/// Loads LSU.pVwb from the user's workbench folder if it exists, then clears the current
		/// path. A Save afterwards therefore goes to SaveAs and does not write back into that file.
		/// </summary>
		public void OpenLSU(IWin32Window Owner)
		{
			string sSuccessfulPNSS = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			sSuccessfulPNSS = Path.Combine(sSuccessfulPNSS, Perception.Properties.Resources.IDS_FOLDER_MYWORKBENCH);
			sSuccessfulPNSS = Path.Combine(sSuccessfulPNSS, "LSU.pVwb");

			if (!new FileInfo(sSuccessfulPNSS).Exists) return;
			try
			{
				OpenSynchronously(sSuccessfulPNSS);
				CurrentVwb = string.Empty;
				GlobalManager.Instance.InternalWorkbench.CurrentVwb = string.Empty;
				Misc.SetWorkbookTitles();
			}
			catch (Exception ex)
			{
				// Errors that get here show a generic open-failed message instead of the exception
				// text.
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				PerceptionMessageBox.Show(Owner, Perception.Properties.Resources.IDS_MSG_OPENWORKBENCH_NSSFAILED,
					Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}
		}

		/// <summary>
		/// Check if given VWB ist oldstyle (.vwb)
		/// </summary>
		/// <param name="VWB"></param>
		/// <returns></returns>
		private bool IsOldVWB(string VWB)
		{
			// Only the extension decides, with case ignored: "Test.VWB" gives true and "Test.pVwb"
			// gives false, since its extension is ".pvwb".
			if (string.IsNullOrEmpty(VWB)) return false;
			FileInfo fi = new FileInfo(VWB);
			if (fi.Extension.ToLower() == ".vwb") return true;

			return false;
		}

		/// <summary>
		/// Three cases: with no current path, ask for one; with an old-format path, ask again with
		/// the old name filled in; otherwise write to the current path.
		/// </summary>
		public void Save(IWin32Window Owner)
		{
			if (string.IsNullOrEmpty(CurrentVwb))
			{
				SaveAs(Owner);
				return;
			}
			//if VWB is old path choose saveAs
			if (IsOldVWB(CurrentVwb))
            {
				//if is old filename init value with name of current file
				SaveAs(Owner,Path.GetFileNameWithoutExtension(CurrentVwb));
				return;
			}

			// Writes straight through the loader, so titles and the last-used list are not
			// refreshed on this path.
			Vwb.Instance.SaveAs(CurrentVwb);
            
		}


        /// <summary>
        /// Writes only the hardware configuration to a file the user picks. The dialog result is
        /// returned, so callers can tell a cancel from OK. An error is shown to the user, but the
        /// result stays OK.
        /// </summary>
        public DialogResult SaveAsOfflineSetup(IWin32Window Owner)
        {
            DialogResult result = DialogResult.None;
            SaveFileDialog sFile = null;
            FileStream fStr = null;
            try
            {
                sFile = new SaveFileDialog();
                sFile.Title = Perception.Properties.Resources.IDS_OFFLINE_TITLE;
                sFile.Filter = Perception.Properties.Resources.IDS_OFFLINE_FILTER;
                string defaultFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Perception.Properties.Resources.IDS_DEFAULT_LOCATION);
                sFile.InitialDirectory = defaultFolder;
                result = sFile.ShowDialog(Owner);

                if (result == DialogResult.OK)
                {
                    FileInfo fi = new FileInfo(sFile.FileName);
                    // FileInfo.Create overwrites an existing file of the same name.
                    fStr = fi.Create();
                    if (fStr != null)
                    {
                        Vwb.Instance.SaveHardwareConfigurationToStream(fStr);
                    }
                    else
                    {
                        MessageBox.Show(Owner, Perception.Properties.Resources.IDS_OFFLINE_FILE_NO_CREATE, Application.ProductName);
                    }
                }
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                PerceptionMessageBox.Show(Owner, ex.Message, Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            finally
            {
                // Both the dialog and the stream are released on every path.
                if (sFile != null) sFile.Dispose();
                if (fStr != null) fStr.Dispose();
            }
            return result;
        }

		public DialogResult SaveAs(IWin32Window Owner)
		{
			return SaveAs(Owner, string.Empty);
		}

		/// <summary>
		/// OldVWB is a file name to show in the dialog, not a path. Empty means no name is
		/// suggested.
		/// </summary>
		public DialogResult SaveAs(IWin32Window Owner, string OldVWB)
		{
			DialogResult result = DialogResult.None;
			try
			{
				SaveFileDialog sDlg = new SaveFileDialog();
				sDlg.Title = Perception.Properties.Resources.IDS_SAVEWORKBENCH_TITLE;
				sDlg.Filter = Perception.Properties.Resources.IDS_WORKBENCH_FILTER_SAVE;
				sDlg.DefaultExt = Nss.DefaultExtenstion;

				if (Nss.UseStreamCompressionAsDefault)
				{
					// FilterIndex counts from 1, so this picks the second entry of the save filter
					// when stream compression is the default.
					sDlg.FilterIndex = 2;
				}
				else
				{
					sDlg.FilterIndex = 1;
				}
				if (!string.IsNullOrEmpty(OldVWB))
                {
					sDlg.FileName = OldVWB;
                }
				sDlg.InitialDirectory = m_strLastUsedVwbDir;
				sDlg.RestoreDirectory = true;

				result = sDlg.ShowDialog(Owner);

				if (result == DialogResult.OK)
				{
					string sPathName = sDlg.FileName;
					m_strLastUsedVwbDir = Path.GetDirectoryName(sPathName);
					// Goes through SaveAs(string), which also sets CurrentVwb, updates the
					// last-used list and refreshes the titles.
					SaveAs(sPathName);
				}
				sDlg.Dispose();
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				PerceptionMessageBox.Show(Owner, ex.Message, Application.ProductName, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}
			return result;
		}

		/// <summary>
		/// Returns null for a null type or parent, for application sheets outside Analysis mode,
		/// and when the sheet fails to initialize. It throws NotSupportedException when
		/// CheckManualCreate is true and Misc rejects the creation. The type needs a public
		/// parameterless constructor for Activator.
		/// </summary>
		public ISheet NewSheet(IWorkbook Parent, Type NewSheetType, bool CheckManualCreate)
		{
			if (NewSheetType == null) return null;
			if (Parent == null) return null;

			// user mode check
			if (GlobalManager.ApplicationMode != ApplicationMode.Analysis)
			{
				// protected calculation sheet in any user mode
				if (typeof(Perception.Sheets.IApplicationSheet).IsAssignableFrom(NewSheetType)) return null;
			}

			ManuallyCreateType createType = Misc.IsManuallyCreatableSheet(NewSheetType);
			ISheet newSheet = null;

			if (!CheckManualCreate || Misc.CanCreateSheet(NewSheetType, createType))
			{
				newSheet = (ISheet)Activator.CreateInstance(NewSheetType);
				if (!AddSheetToParent(Parent, newSheet)) return null;

				return newSheet;
			}

			// The current count goes into the message so a limit refusal can be read from the log.
			int currentCount = Misc.GetSheetInstanceCount(NewSheetType);
			throw new NotSupportedException(string.Format("Type '{0}' can not be manually created, ManualCreateType: {1}, current instance count: {2}",
				NewSheetType, createType, currentCount));
		}

		/// <summary>
		/// Steps in order: initialize the sheet against the global manager, drop it if it did not
		/// reach Open, make its name unique, host it in a form, and register it with SheetManager.
		/// The parent must be a Workbook and the sheet a UserControl, or ArgumentException is
		/// thrown.
		/// </summary>
		public bool AddSheetToParent(IWorkbook Parent, ISheet Sheet)
		{
			if (Sheet == null) return false;
			if (!(Parent is Workbook))
			{
				throw new ArgumentException(string.Format("Parent Workbook is not a valid Workbook"), "Parent");
			}
			if (!(Sheet is UserControl))
			{
				throw new ArgumentException(string.Format("Sheet is not a valid UserControl"), "Sheet");
			}

			// Close is the default, so a missing GlobalManager or an exception in Initialize
			// counts as failure, and the sheet is disposed.
			InitializeState state = InitializeState.Close;
			try
			{
				if (GlobalManager.Instance != null)
				{
					state = Sheet.Initialize(GlobalManager.Instance);
				}
				else
				{
					Trace.TraceInformation("Globalmanager is null.");
				}
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
			}

			if (state != InitializeState.Open)
			{
				if (Sheet is IDisposable) ((IDisposable)Sheet).Dispose();

				ISheetInformationProvider sheetInfo = SheetManager.Instance.GetSheetInfoProvider(Sheet.GetType());
				Trace.TraceWarning("Sheet {0} can not be initialized, InitializationState value: {1}", sheetInfo == null ? "(null)" : sheetInfo.Name, state);
				return false;
			}

			// make sure that the name is unique
			if (string.IsNullOrEmpty(Sheet.UserName) || !GlobalManager.Instance.SheetManager.IsUniqueName(Sheet.UserName))
			{
				string strNewName = GlobalManager.Instance.SheetManager.CreateUniqueName(Sheet.UserName);
				Sheet.UserName = strNewName;
			}

			// Only Open reaches this point, so the new form is shown unless the sheet is hidden.
			MoveSheetToParent(Parent, Sheet, state);

			SheetManager.Instance.Add(Sheet);

			return true;
		}

		public void MoveSheetToParent(IWorkbook Parent, ISheet Sheet, InitializeState State)
		{
			// A null parent gets a newly created and shown workbook.
			if (Parent == null) Parent = NewWorkbook();

			Workbook workBook = Parent as Workbook;
			UserControl control = Sheet as UserControl;

			if (control == null) return;

			MdiForm oldForm = control.ParentForm as MdiForm;
			if (ReferenceEquals(oldForm, Parent)) return;   // nothing to do

			// Every move builds a fresh host form under the target workbook and registers it in
			// the map before the old form goes.
			MdiForm newForm = new MdiForm();
			newForm.MdiParent = workBook;
			newForm.InitializeForm(Sheet);
			newForm.Disposed += MdiForm_Disposed;
			m_dictFormSheet.Add(newForm, Sheet);

			if (State == InitializeState.Open && Sheet.UIState != UIState.Hidden) newForm.Show();

			// destroy old form ...
			if (oldForm != null)
			{
				// The order matters: the sheet is detached and the map entry removed before Close.
				// The old form's disposal then finds no entry in MdiForm_Disposed and leaves the
				// sheet alive.
				oldForm.Sheet = null;   // if not, oldform.Dispose would destroy our UserControl                
				m_dictFormSheet.Remove(oldForm);
				oldForm.Close();
				workBook.BringToFront();
			}
		}

		/// <summary>
		/// Closing a sheet's form, for example through DeleteSheet, ends here and destroys the
		/// sheet through SheetManager. Forms not in the map, such as old forms after a move, are
		/// ignored.
		/// </summary>
		private void MdiForm_Disposed(object sender, EventArgs e)
		{
			Form form = sender as Form;
			if (!m_dictFormSheet.ContainsKey(form)) return;

			ISheet sheet = m_dictFormSheet[form];
			m_dictFormSheet.Remove(form);
			SheetManager.Instance.Destroy(sheet);
		}

		/// <summary>
		/// The workbook is added to the collection before it is initialized and shown.
		/// </summary>
		public IWorkbook NewWorkbook()
		{
			Workbook workbook = new Workbook();
			Add(workbook);
			workbook.Initialize(GlobalManager.Instance);
			workbook.Show();
			return workbook;
		}

		/// <summary>
		/// The cached workbook is kept while the collection still contains it. Otherwise the
		/// workbook is found again from Form.ActiveForm, and the result is null when no form of
		/// this application is active.
		/// </summary>
		private IWorkbook GetActiveWorkbook()
		{
			if (!Contains(m_ActiveWorkbook))
			{
				m_ActiveWorkbook = GetActiveWorkbook(Form.ActiveForm);
			}
			return m_ActiveWorkbook;
		}

		/// <summary>
		/// Follows the Owner chain, so a dialog owned by a workbook resolves to that workbook.
		/// Errors give null.
		/// </summary>
		private IWorkbook GetActiveWorkbook(Form Form)
		{
			try
			{
				if (Form == null) return null;
				IWorkbook workBook = Form as IWorkbook;
				if (workBook != null) return workBook;
				if (Form.Owner != null) return GetActiveWorkbook(Form.Owner);
				return null;
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				return null;
			}
		}

		private void ShowWorkbooks()
		{
			Misc.ShowWorkbooks();
			// The close decision runs on the progress dialog's own thread through BeginInvoke.
			if (m_dlgProgress != null) m_dlgProgress.BeginInvoke(new MethodInvoker(CloseProgressWaitDialog));
		}

		private void CloseProgressWaitDialog()
		{
			// only close progress when we don't have errors or global info is deactivated
			if (m_dlgProgress.AutoClose && !m_dlgProgress.HasErrors) CloseProgress();
			else m_dlgProgress.TopMost = true;
		}

		private Form GetParentForm(ISheet Sheet)
		{
			UserControl sheet = Sheet as UserControl;
			if (sheet == null) return null;
			return sheet.ParentForm;
		}

		/// <summary>
		/// Null when the sheet is not a UserControl or has no parent form. It throws when the form
		/// is not an MDI child of a workbook, so callers passing unhosted sheets get null, not an
		/// exception.
		/// </summary>
		private IWorkbook GetParentWorkbook(ISheet Sheet)
		{
			Form form = GetParentForm(Sheet);
			if (form == null) return null;

			if (form.MdiParent == null || !(form.MdiParent is IWorkbook))
			{
				throw new NotSupportedException(string.Format("Sheet '{0}' is not contained in a workbook", Sheet.UserName));
			}
			else return form.MdiParent as IWorkbook;
		}

		/// <summary>
		/// Closes any earlier dialog and hides the workbooks, then builds the new dialog on its own
		/// STA background thread with its own message loop. Auto-close, details visibility and size
		/// come from settings, and Progress_FormClosing writes them back.
		/// </summary>
		private void ShowProgress(string Filename, bool ExperimentProgress)
		{
			CloseProgress();

			Misc.HideWorkbooks();

			Thread tempThread = PerceptionThread.CreateUIThread(delegate()
			{
				// Sets the new thread's culture from settings, so the dialog's resources use the
				// same language as the main UI.
				ProgramCulture.SetCultureFromSettings();
				
				m_dlgProgress = new LoadVWBProgressDialog();
				if (ExperimentProgress)
				{
					m_dlgProgress.SetText(Perception.VwbProgress.Resources.IDS_OPEN_EXPERIMENT_TEXT);
					m_dlgProgress.SetTitle(string.Format(Perception.VwbProgress.Resources.IDS_OPEN_EXPERIMENT_TITLE, Path.GetFileName(Filename)));
				}
				else
				{
					m_dlgProgress.SetText(Perception.VwbProgress.Resources.IDS_OPEN_TEXT);
					m_dlgProgress.SetTitle(string.Format(Perception.VwbProgress.Resources.IDS_OPEN_TITLE, Path.GetFileName(Filename)));
				}

				m_dlgProgress.Picture = Perception.VwbProgress.Resources.LoadVWBinProgress;
				m_dlgProgress.Icon = Perception.Properties.Resources.mainicon;
				m_dlgProgress.AutoClose = Perception.Properties.Settings.Default.AutoCloseProgress;
				m_dlgProgress.ShowDetails = Perception.Properties.Settings.Default.ProgressDetailsVisible;
				m_dlgProgress.TopMost = false;

				Size newSize = Perception.Properties.Settings.Default.ProgressDialogSize;
				// An empty stored size (0, 0) means none was saved, so the designer size is kept.
				if (!newSize.IsEmpty) m_dlgProgress.Size = newSize;

				m_dlgProgress.FormClosing += new FormClosingEventHandler(Progress_FormClosing);

				// Blocks this thread in the dialog's message loop until the dialog closes.
				Application.Run(m_dlgProgress);
			}, "Progress_Thread");
			// WinForms needs a single-threaded apartment on any thread that owns forms.
			tempThread.SetApartmentState(ApartmentState.STA);
			tempThread.IsBackground = true;
			tempThread.Start();
		}

		private void CloseProgressDialog(LoadVWBProgressDialog pDialog)
		{
			if (pDialog == null || pDialog.IsDisposed) return;

			// Called from another thread, it posts itself to the dialog's thread and pauses 100 ms
			// instead of waiting for the close to finish.
			if (pDialog.InvokeRequired)
			{
				pDialog.BeginInvoke(new Action<LoadVWBProgressDialog>(CloseProgressDialog), pDialog);
				System.Threading.Thread.Sleep(100);
				return;
			}

			pDialog.Close();
			pDialog.Dispose();
			pDialog = null;
			GCSupport.CollectNow();
		}

		/// <summary>
		/// The static field is cleared at once, even if the close is still queued on the dialog's
		/// thread.
		/// </summary>
		private void CloseProgress()
		{
			CloseProgressDialog(m_dlgProgress);
			m_dlgProgress = null;
		}

		public IWorkbook ActiveWorkbook
		{
			get { return GetActiveWorkbook(); }
			// Sets the cache only; the getter drops it again once the workbook leaves the
			// collection.
			set { m_ActiveWorkbook = value; }
		}

		/// <summary>
		/// First workbook of type PrimaryWorkbook, or null. New, Open, OpenDefault and
		/// OpenExperiment do nothing when there is none.
		/// </summary>
		public IWorkbook PrimaryWorkbook
		{
			get
			{
				foreach (IWorkbook workbook in this)
				{
					if (workbook is PrimaryWorkbook) return workbook;
				}
				return null;
			}
		}

		/// <summary>
		/// Write-only: assigning a path takes a revert backup of it.
		/// </summary>
		internal string BackUpVWB { set { m_VWBReverter.MakeBackup(value); } }

		public string CurrentVwb
		{
			get { return m_strCurrentVwb; }
			// Only internal code may set the path, and each set also moves it to the top of the
			// last-used list.
			internal set
			{
				m_strCurrentVwb = value;
				StoreLUWorkbench(m_strCurrentVwb);
			}
		}

		/// <summary>
		/// check if given filename is a workbench
		/// </summary>
		internal static bool IsWorkbench(string filename)
		{
			// Case is ignored: "a.PVWB" and "b.cvwb" give true, while "c.nss" or a name without an
			// extension gives false.
			string sExtension = Path.GetExtension(filename);
			if (string.Compare(sExtension, ".pVWB", true) == 0) return true;
			if (string.Compare(sExtension, ".cVWB", true) == 0) return true;
			if (string.Compare(sExtension, ".VWB", true) == 0) return true;
			return false;
		}

		/// <summary>
		///store filepath of the last used workbench
		/// </summary>
		private static void StoreLUWorkbench(string path)
		{
			// Empty paths, as after New or a failed load, leave the list unchanged.
			if (string.IsNullOrEmpty(path)) return;

			//check if the filename is workbench
			if (!IsWorkbench(path)) return;

			//retrieve the collection of last used workbenches
			StringCollection LUCollection = Properties.Settings.Default.LUWorkbenches;

			//if not saved previously, create new collection
			if (LUCollection == null)
			{
				LUCollection = new StringCollection();
			}

			//remove the path from the collection to keep only one instance
			if(LUCollection.Contains(path))
            {
				// StringCollection.Contains compares with case, so paths differing only in case
				// are kept as separate entries.
				LUCollection.Remove(path);
            }

			//add path to the top of collection
			LUCollection.Insert(0,path);

			//retain collection size
			while (LUCollection.Count > LU_SIZE)
			{
				// With 10 entries and a new path, the insert makes 11 and RemoveAt(10) drops the
				// oldest. A path already listed only moves to the top.
				LUCollection.RemoveAt(LU_SIZE);
			}

			//save
			Properties.Settings.Default.LUWorkbenches = LUCollection;
			// Saves all user settings, not only this list.
			Properties.Settings.Default.Save();

			//add to Task bar jump menu
			TaskBar.AddRecentFile(path);



		}


		internal VWBRecoverer Recoverer { get { return m_VWBRecoverer; } }

		/// <summary>
		/// create a new sheet in Neighbours parent, if neighbour is null a new parent is created
		/// </summary>
		/// <param name="Neighbour"></param>
		/// <param name="NewSheetType"></param>
		/// <returns></returns>
		public ISheet NewSheet(ISheet Neighbour, Type NewSheetType)
		{
			// A null or unhosted neighbour gives a null workbook, and NewSheet then returns null
			// without creating anything.
			IWorkbook workbook = GetParentWorkbook(Neighbour);
			return NewSheet(workbook, NewSheetType, true);
		}

		/// <summary>
		/// create a new sheet in Parent
		/// </summary>
		public ISheet NewSheet(IWorkbook Parent, Type NewSheetType)
		{
			return NewSheet(Parent, NewSheetType, true);
		}

		public void DuplicateSheet(ISheet Sheet)
		{
			// Places the copy in the same workbook as the original.
			DuplicateSheet(Sheet, Sheet);
		}

		public void MoveSheetToParent(IWorkbook Parent, ISheet Sheet)
		{
			MoveSheetToParent(Parent, Sheet, InitializeState.Open);
		}

		public void MoveSheetToParent(ISheet Sheet, ISheet Neighbour)
		{
			// A null neighbour moves the sheet into a newly created workbook.
			if (Neighbour == null) MoveSheetToParent((IWorkbook)null, Sheet);
			else
			{
				IWorkbook workbook = GetParentWorkbook(Neighbour);
				MoveSheetToParent(workbook, Sheet);
			}
		}

		public void DuplicateSheet(ISheet Sheet, ISheet Neighbour)
		{
			// A null neighbour puts the copy in a new workbook; a neighbour outside any form does
			// nothing.
			if (Neighbour == null) DuplicateSheet(Sheet, (IWorkbook)null);
			else
			{
				IWorkbook workBook = GetParentWorkbook(Neighbour);
				if (workBook != null) DuplicateSheet(Sheet, workBook);
			}
		}

		/// <summary>
		/// Only types allowed multiple instances are copied. The copy is a deep copy made by
		/// XML-serializing the sheet into memory with a Clone context and reading it back.
		/// AddSheetToParent then gives it a unique name, since it starts with the original's name.
		/// </summary>
		public void DuplicateSheet(ISheet Sheet, IWorkbook Parent)
		{
			if (Sheet == null) return;
			if (Misc.IsManuallyCreatableSheet(Sheet.GetType()) != ManuallyCreateType.Multiple) return;
			if (Parent == null) Parent = NewWorkbook();

			MemoryStream mStr = null;
			try
			{
				mStr = new MemoryStream();
				XmlFormatter sFormatter = new XmlFormatter(null, new StreamingContext(StreamingContextStates.Clone));
				sFormatter.Serialize(mStr, Sheet);
				// Seek returns the new position; anything other than 0 stops the copy.
				if (mStr.Seek(0, SeekOrigin.Begin) != 0) return;

				ISheet newSheet = sFormatter.Deserialize(mStr) as ISheet;
				if (newSheet != null) AddSheetToParent(Parent, newSheet);

				return;
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				return;
			}
			finally
			{
				// The memory stream is closed on every path, including the early returns.
				if (mStr != null) mStr.Close();
			}
		}

		/// <summary>
		/// Closing the host form leads to MdiForm_Disposed, which destroys the sheet. A sheet
		/// without a form is left alone.
		/// </summary>
		public void DeleteSheet(ISheet Sheet)
		{
			Form parent = GetParentForm(Sheet);
			if (parent != null) parent.Close();
		}

		public bool IsTabVisible(ISheet Sheet)
		{
			Workbook workbook = GetParentWorkbook(Sheet) as Workbook;
			// Sheets outside any workbook count as not visible.
			if (null == workbook) return false;
			return workbook.DXperience.TabbedMdi.IsTabVisible(Sheet);
		}

		public void ToggleTabVisibility(ISheet Sheet, bool Visible)
		{
			try
			{
				Workbook workbook = GetParentWorkbook(Sheet) as Workbook;
				if (null == workbook) return;
				Form parentForm = GetParentForm(Sheet);
				if (parentForm == null) return;

				// The host form is disabled together with hiding its tab, and enabled again when
				// the tab is shown.
				parentForm.Enabled = Visible;
				workbook.DXperience.TabbedMdi.ToggleTabVisibility(Sheet, Visible);
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
			}
		}

		internal void ActivateNextSheet(ISheet sheet)
		{
			Workbook workbook = GetParentWorkbook(sheet) as Workbook;
			if (workbook != null) workbook.ActivateNextSheet(sheet);
		}

		internal void ActivateCorrectSheet(ISheet sheet)
		{
			Workbook workbook = GetParentWorkbook(sheet) as Workbook;
			if (workbook != null) workbook.ActivateCorrectSheet(sheet);
		}

		/// <summary>
		/// try to open the data in the named stream.
		/// If the extraction was successfully the method returns true and the data from the stream will be available as an in-memory stream.
		/// The stream is replaced by and empty stream because we have extracted the data.
		/// To get its content use either other overloads or open the nss-file directly to save the data to a separate file, then open this
		/// file with usual ways (like Workbench.Open(Filename))
		/// go to this in-memory stream's begining and use BrinaryFormatter or XmlAttribute to get your data back.
		/// </summary>
		/// <param name="FileName"></param>
		/// <param name="DataName"></param>
		/// <param name="Data"></param>
		/// <returns></returns>
		public bool LoadData(string FileName, string DataName, out System.IO.Stream Data)
		{
			// Returns false when the file cannot be opened or the named data is missing. The file
			// object is disposed on every path, while Data is the stream that NodeReplacer
			// produces.
			Data = null;
			Nss nssFile = Nss.OpenNssFile(FileName);
			if (nssFile == null) return false;

			try
			{
				if (nssFile.Open(DataName, out Data))
				{
					NodeReplacer repl = new NodeReplacer(Data);
					repl.ReplaceAllNodes();
					Data = repl.ToStream();
					repl.Dispose();
					repl = null;
					return true; //the data is in the Data stream
				}
				return false;
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				return false;
			}
			finally
			{
				nssFile.Dispose();
			}
		}

		/// <summary>
		/// Unlike the named overload, this returns the region's stream without running
		/// NodeReplacer.
		/// </summary>
		public bool LoadData(string FileName, NssRegion Region, out System.IO.Stream Data)
		{
			Data = null;
			Nss nssFile = Nss.OpenNssFile(FileName);
			if (nssFile == null) return false;

			try
			{
				return nssFile.Open(Region, out Data);
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				return false;
			}
			finally
			{
				nssFile.Dispose();
			}
		}

		/// <summary>
		/// "embeds" the given stream to the file FileName.
		/// </summary>
		/// <param name="FileName"></param>
		/// <param name="DataName"></param>
		/// <param name="Data"></param>
		/// <returns></returns>
		public bool SaveData(string FileName, string DataName, System.IO.Stream Data)
		{
			// Returns false when the file cannot be created, when Save reports failure or when it
			// throws. The file object is always disposed.
			Nss nssFile = Nss.CreateNssFile(FileName);
			if (nssFile == null) return false;

			try
			{
				return nssFile.Save(DataName, Data);
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				return false;
			}
			finally
			{
				nssFile.Dispose();
			}
		}

		public bool SaveData(string FileName, NssRegion Region, System.IO.Stream Data)
		{
			Nss nssFile = Nss.CreateNssFile(FileName);
			if (nssFile == null) return false;

			try
			{
				return nssFile.Save(Region, Data);
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				return false;
			}
			finally
			{
				nssFile.Dispose();
			}
		}

		private delegate void OpenDelegate(string Filename, NssRegion Region);
		private delegate void OpenDelegateChangeUserMode(string Filename, NssRegion Region, bool ChangeUserMode);

		public void Open(string Filename)
		{
			Open(Filename, NssRegion.Global_All);
		}

		/// <summary>
		/// Called from another thread, this only queues the load with BeginInvoke and returns at
		/// once, so the load may not have run yet. On the UI thread it loads inline.
		/// </summary>
		public void Open(string Filename, NssRegion Region)
		{
			Workbook workbook = PrimaryWorkbook as Workbook;
			if (null == workbook) return;
			if (workbook.InvokeRequired)
			{
				workbook.BeginInvoke(new OpenDelegate(OpenSynchronously), Filename, Region);
				return;
			}
			OpenSynchronously(Filename, Region);
		}

		public void OpenDefault()
		{
			Workbook workbook = PrimaryWorkbook as Workbook;
			if (null == workbook) return;
			if (workbook.InvokeRequired)
			{
				// Same marshalling as Open: queued off the UI thread, inline on it.
				workbook.BeginInvoke(new MethodInvoker(OpenQuickStartSynchronously));
				return;
			}
			OpenQuickStartSynchronously();
		}

		public void OpenExperiment(string Filename, NssRegion Region, bool ChangeUserMode)
		{
			Workbook workbook = PrimaryWorkbook as Workbook;
			if (null == workbook) return;
			if (workbook.InvokeRequired)
			{
				workbook.BeginInvoke(new OpenDelegateChangeUserMode(OpenExperimentSynchronously), Filename, Region, ChangeUserMode);
				return;
			}
			OpenExperimentSynchronously(Filename, Region, ChangeUserMode);
		}

		private delegate void SaveIntoDelegate(RecordingInterface.IRecording Recording, INSSStorage Root, INSSStorage System);

		/// <summary>
		/// Unlike SaveAs, SaveInto changes neither CurrentVwb nor the titles.
		/// </summary>
		public void SaveInto(string FileName)
		{
			SaveInto(FileName, NssRegionEx.Save_All);
		}

		public void SaveInto(string Filename, NssRegion Region)
		{
			Vwb.Instance.SaveAs(Filename, Region);
		}

		public void SaveAs(string Filename)
		{
			SaveAs(Filename, NssRegionEx.Save_All);
		}

		/// <summary>
		/// CurrentVwb changes only when the write does not throw. Titles are refreshed either way,
		/// and an exception still reaches the caller; SaveAs(owner) catches it and shows it.
		/// </summary>
		public void SaveAs(string Filename, NssRegion Region)
		{
			try
			{
				Vwb.Instance.SaveAs(Filename, Region);
				CurrentVwb = Filename;
				GlobalManager.Instance.InternalWorkbench.CurrentVwb = Filename;
			}
			finally
			{
				Misc.SetWorkbookTitles();
			}
		}

		public void SaveAsDefault()
		{
			SaveAsDefault(NssRegionEx.Save_All);
		}

		/// <summary>
		/// Writes the quick-start file without changing the current path.
		/// </summary>
		public void SaveAsDefault(NssRegion Region)
		{
			Vwb.Instance.SaveAs(DefaultVwb, Region);
		}

		public void SaveInto(RecordingInterface.IRecording Recording, INSSStorage Root, INSSStorage System)
		{
			// Does nothing without a recording that has a file name. Errors are reported and not
			// thrown.
			if (Recording == null || string.IsNullOrEmpty(Recording.Filename)) return;
			try
			{
				Vwb.Instance.SaveInto(Recording, Root, System);
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
			}
		}

		~Workbench()
		{
			// With false only the flag is set; workbooks are released only through Dispose().
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool IsDisposing)
		{
			if (m_bAlreadyDisposed) return;
			if (IsDisposing)
			{
				m_ActiveWorkbook = null;
				// Always takes the first item, since Remove shifts the rest down. Each workbook is
				// removed before it is disposed.
				while (this.Count > 0)
				{
					IWorkbook workbook = this[0];
					Remove(workbook);
					if (workbook is IDisposable) (workbook as IDisposable).Dispose();
				}
				m_VWBReverter = null;
				m_VWBRecoverer = null;
			}
			// Set in both modes, so a second call returns at once.
			m_bAlreadyDisposed = true;
		}

		/// <summary>
		/// Progress that comes before the dialog thread has built its dialog waits in the buffer
		/// and is sent with the next event.
		/// </summary>
		private void Vwb_Initializing(object sender, ProgressEventArgs e)
		{
			if (m_lstTempProgress == null) m_lstTempProgress = new List<ProgressEventArgs>(5);
			m_lstTempProgress.Add(e);

			if (m_dlgProgress == null || m_dlgProgress.IsDisposed) return;
			m_dlgProgress.Process(m_lstTempProgress);
			m_lstTempProgress.Clear();
		}

		private void Vwb_InitializingFinished(object sender, EventArgs e)
		{
			if (m_dlgProgress != null) m_dlgProgress.SetTitle(Perception.VwbProgress.Resources.IDS_OPEN_TITLE_FINISHED);

			Vwb.Instance.Initializing -= Vwb_Initializing;
			// Both Vwb handlers detach, so the next open does not get them twice.
			Vwb.Instance.InitializingFinished -= Vwb_InitializingFinished;
			InitializingFinished(sender, e);
		}

		private void Experiment_InitializingFinished(object sender, EventArgs e)
		{
			Vwb.Instance.Initializing -= Vwb_Initializing;
			Vwb.Instance.InitializingFinished -= Experiment_InitializingFinished;

			if (m_dlgProgress != null) m_dlgProgress.SetTitle(Perception.VwbProgress.Resources.IDS_OPEN_EXPERIMENT_TITLE_FINISHED);

			InitializingFinished(sender, e);
		}

		/// <summary>
		/// Shared end of a load: the connection handler detaches, the dialog is marked finished,
		/// and the workbooks are shown, which may auto-close the dialog.
		/// </summary>
		private void InitializingFinished(object sender, EventArgs e)
		{
			Connection.ConnectionProgressSkippable -= Connection_ProgressSkippable;

			if (m_dlgProgress != null) m_dlgProgress.Finished();

			ShowWorkbooks();
		}

		private void Workbook_Activated(object sender, EventArgs e)
		{
			if (!(sender is IWorkbook)) return;
			// Senders that are not workbooks leave the cache unchanged.
			m_ActiveWorkbook = sender as IWorkbook;
		}

		private void Progress_FormClosing(object sender, FormClosingEventArgs e)
		{
			LoadVWBProgressDialog progressDialog = sender as LoadVWBProgressDialog;
			if (progressDialog == null) return;

			// Detaches first, so the preferences are saved once per dialog. Errors from
			// Settings.Save are reported only.
			progressDialog.FormClosing -= Progress_FormClosing;
			Properties.Settings.Default.AutoCloseProgress = progressDialog.AutoClose;
			Properties.Settings.Default.ProgressDetailsVisible = progressDialog.ShowDetails;
			Properties.Settings.Default.ProgressDialogSize = progressDialog.Size;
			try
			{
				Properties.Settings.Default.Save();
			}
			catch (Exception ex)
			{
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
			}
		}

        /// <summary>
        /// Title errors are logged and swallowed. The finally block always completes the open with
        /// FinishOpen and ends the update deferral begun by the open methods, with an empty name
        /// after a failed load.
        /// </summary>
        internal static void FinalizeOpenWorkbook(string FileName)
        {
            try
            {            
                Misc.SetWorkbookTitles();                
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                Trace.TraceError("Finalizing open of workbook {0} failed:' {1} {2}", new object[] { FileName, ex.Message, ex.StackTrace });
            }
            finally
            {
                Vwb.Instance.FinishOpen(FileName);
                UpdatePerformanceManager.FireEndDeferUpdatesEvent(UpdatePerformanceManager.Action.Closing);
            } 
        }
	}
}
