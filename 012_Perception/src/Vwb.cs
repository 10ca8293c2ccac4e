/*
 * Loads and saves a workbench file made of separate regions (options, workbench layout, user
 * preferences, recording settings, engine settings, hardware configuration and restrictions),
 * chosen by NssRegion flags. Open first tears down the current recordings and hardware, then reads
 * each flagged region in a fixed order: options and user mode come first, so the mode read from
 * the file decides whether acquisition settings are loaded. Progress is raised through the
 * Initializing event and, during Open only, also written to an XML log. Engine settings and
 * mainframe blobs are applied off the UI thread while the UI thread waits in short slices and
 * pumps messages. Save writes each flagged region into an Nss container, and most regions catch
 * their own errors so a failing region does not stop the rest.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using Microsoft.Win32;
using Perception.Common.Diagnostics;

using Microsoft.VisualBasic;
using Perception.Cloud;
using Perception.Common;
using Perception.Controls;
using Perception.Core;
using Perception.Core.Diagnostics;
using Perception.Core.Serialization;
using Perception.EngineCommon;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.Interfaces;
using Perception.NSS;
using Perception.PNRF.Settings;
using Perception.Serialization;
using Perception.Win32;
using Perception.XmlTools;

namespace Perception
{
    /// <summary>
    /// Reached only through the lazily created Instance; the constructor is private, and the
    /// instance keeps the load logger, the running progress total and the last NodeReplacer between
    /// calls.
    /// </summary>
    internal class Vwb {
    	
    	
    	 #region Events

		/// <summary>
		/// Raised for each progress step of a load: by Open and FinishOpen directly, by
		/// ProgressNotifier callbacks registered under "LoadVwb", and by engine Initializing
		/// callbacks while engine settings load.
		/// </summary>
		public event EventHandler<ProgressEventArgs> Initializing;
 
		/// <summary>
		/// Raised by FinishOpen after its final progress step. FireInitializingFinished first sets
		/// the stored total to 100.
		/// </summary>
		public event EventHandler InitializingFinished;
		 
		/// <summary>
		/// Stores the event's TotalPercentage as the running total, so that later internal progress
		/// reports from HandleInternalProgress carry it. It then writes the step to the XML logger,
		/// which exists only while Open runs, and raises Initializing.
		/// </summary>
		private void FireInitializing(ProgressEventArgs ProgressEventArgs)
		{
 			m_iTotalProgressPercentage = ProgressEventArgs.TotalPercentage;
			
			if (m_Logger != null)
			{
				m_Logger.AddEntry(ProgressEventArgs.EntryType,
					                ProgressEventArgs.ActionInfo,
					                ProgressEventArgs.LocalizedActionInfo,
					                ProgressEventArgs.Category);
			}
			
			// Copies the delegate to a local first, so a handler that unsubscribes between the
			// null check and the call cannot make the invocation fail.
			EventHandler<ProgressEventArgs> handler = Initializing;
			if (handler != null)
			    handler(this, ProgressEventArgs);
		}
		
		/// <summary>
		/// Sets the stored total to 100, so any internal progress reported after this point carries
		/// a total of 100.
		/// </summary>
		private void FireInitializingFinished(EventArgs EventArgs)
		{
			m_iTotalProgressPercentage = 100;
			
			EventHandler handler = InitializingFinished;
			if (handler != null)
			    handler(this, EventArgs);
		}
		 
		/// <summary>
		/// Notifier arguments hold only the action's own percentage, so the total is taken from the
		/// last fired step. For example, after a step with total 20, an internal report of 40% is
		/// raised as action 40 with total 20.
		/// </summary>
		private void HandleInternalProgress(object Sender, Common.EventArgs.ProgressNotifierEventArgs EventArgs)
		{
    		ProgressEventArgs Args = new ProgressEventArgs(EventArgs.ActionPercentage,
    											EventArgs.ActionInfo,
    											EventArgs.LocalizedActionInfo,
    											EventArgs.Category,
    											EventArgs.EntryType,
    											m_iTotalProgressPercentage);
    	
            FireInitializing(Args);
		}
		
		#endregion
    	
        #region Singleton

        /// <summary>
        /// Creates the instance on first access. There is no locking, so creation relies on the
        /// first access not racing with another thread.
        /// </summary>
        public static Vwb Instance
        {
            get 
            {
                if (m_Instance == null)
                    m_Instance = new Vwb();
                
                return m_Instance;
            }
        }
        
        /// <summary>
        /// The log directory is fixed here to Folders.Diagnostics, and Open writes LoadVwb.xml into
        /// it.
        /// </summary>
        private Vwb()
        {
        	this.m_strLogsDirectory = Folders.Diagnostics;
        }

        #endregion
        

		/// <summary>
		/// Walks the MDI children of every workbook and applies one action to each contained sheet.
		/// When CloseManuallyCreatableSheets is set, any sheet whose type is manually creatable is
		/// closed and skipped instead. A NotImplementedException from one sheet is swallowed, so
		/// the walk continues with the next child.
		/// </summary>
		public void ConfigSheets(SheetConfigAction Action, bool CloseManuallyCreatableSheets)
		{
			foreach (Workbook Workbook in GlobalManager.Instance.InternalWorkbench)
			{
				// Null entries in the workbench collection are skipped.
				if (Workbook == null)
					continue;
				else
				foreach (Form MdiChild in Workbook.MdiChildren)
				{
					try
					{
						// Children that hold no sheet come back as null and are skipped.
						Sheets.ISheet frm = Misc.GetContainedSheet(MdiChild);
						
						if (frm == null)
							continue;
						else
						{
							// Only the Default action needs ICommon; a sheet that does not
							// implement it is left alone for Default but still gets AutoConfig.
							ICommon frmCommon = frm as ICommon;
							Sheets.ManuallyCreateType createtype = Misc.IsManuallyCreatableSheet(frm.GetType());
							// Closing takes precedence over Action: a closed sheet never receives
							// Default or AutoConfig.
							if (CloseManuallyCreatableSheets && createtype != Sheets.ManuallyCreateType.None)
							{
								// MdiForm children are closed through Close(false); other forms
								// use the standard Form.Close.
								MdiForm MdiForm = MdiChild as MdiForm;
								if (MdiForm != null)
									MdiForm.Close(false);
								else
									MdiChild.Close();
								
								continue;
							}
							
							switch (Action)
							{
							    case SheetConfigAction.Default:
								    // Default runs only when the sheet reports that the Default
								    // option can currently execute.
								    if (frmCommon != null && frmCommon.CanExecute(CommonOption.Default))	
									    frmCommon.Default();
								    break;
								    
							    case SheetConfigAction.AutoConfig:
								    frm.AutoConfig();
								    break;
							}
						}
					}
					catch (NotImplementedException){}
				}
			}
		}
		    
		#region Initiate Vwb - New Empty Workbench

        /// <summary>
        /// Closes the recordings and hardware of the currently loaded VWB,
        /// closes the additional workbooks and resets the primary workbook
        /// to a new empty workbench.
        /// </summary>
        public void New()
        {
        	IWorkbook primaryWorkbook;
        	
        	// Discards the primary workbook returned by the out overload.
        	New(out primaryWorkbook);
        }
        
        /// <summary>
        /// Tears down in this order: clear displays, close the active recording and all recordings,
        /// disconnect hardware, pump messages, close every non-primary workbook, reset acquisition
        /// defaults, and reset sheets while closing manually creatable ones. Only then is the
        /// primary workbook set up again. PrimaryWorkbook comes back null when the primary is not a
        /// Workbook, and in that case the UI setup steps are skipped.
        /// </summary>
        public void New(out IWorkbook PrimaryWorkbook)
        {
        	Misc.ClearDisplays();
            GlobalManager.Instance.CloseActiveRecording();
            Misc.CloseRecordings();
            Misc.DisconnectHardware(true);
            // Pumps pending window messages after disconnecting, before any workbook is closed or
            // reset.
            Application.DoEvents();
            
            //Unhook the workbooks from the secondary workbench
            List<IWorkbook> AdditionalWorkbooks = GlobalManager
														.Instance
														.InternalWorkbench
                                                        .FindAll(Workbook => !(Workbook is PrimaryWorkbook));
            
            if(AdditionalWorkbooks != null)
            {
                // Only entries that are a concrete Workbook are closed, through Close(false);
                // other IWorkbook implementations stay in the workbench.
                foreach(IWorkbook Workbook in AdditionalWorkbooks)
                    if(Workbook as Workbook != null)
                        ((Workbook)Workbook).Close(false);
            }

            //Set Default Properties
            GlobalManager.Instance.AcquisitionSystem.SetDefaultSetting();
            // Passing true closes manually creatable sheets, and every remaining sheet is reset to
            // its defaults.
            ConfigSheets(SheetConfigAction.Default, true);

            // Hook The Primary Workbench
            Workbook Primary = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook;
            // Assigned before the null check, so the caller receives null when the primary
            // workbook is not a Workbook.
            PrimaryWorkbook = Primary;
            if (Primary == null)
                return;
            
            //Set Tab Order
            Primary.SetTabOrder();
            
            //Activate the appropriate sheet.
            Primary.ActivateCorrectSheet(null);
            
            //Reset StatusBar
            Primary.DXperience.StatusBar.Init(false);
            
            // Menu setup runs last, after tab order, active sheet and status bar have been reset.
            Primary.DXperience.MenuBars.SetupWorkbook();
        }

        #endregion
        
        #region  Open Workbench

        public void Open(string FileName)
        {
        	// Shows the dialog and uses the default region set of the next overload.
        	Open(FileName, true);
        }

        /// <summary>
        /// The default region set leaves out UserPreferences, so a plain open does not load
        /// workbench settings through WorkbenchSettingsHelper.
        /// </summary>
        public void Open(string FileName, bool ShowDialog)
        {
            Open(FileName,
                    NssRegion.Acquisition |
                    NssRegion.Workbench |
                    NssRegion.Settings |
                    NssRegion.Recording |
                    NssRegion.HardwareConfig |
                    NssRegion.SensorDatabase |
                    NssRegion.Restrictions, ShowDialog, true);
        }

        public void Open(string FileName, NssRegion Flags)
        {
            // Shows the dialog and allows a user-mode change.
            Open(FileName, Flags, true, true);
        }

        public void Open(string FileName, NssRegion Flags, bool ShowDialog, bool ChangeUserMode)
        {
            bool cancelRequested = false;
            // Runs the full load and discards the cancel flag.
            Open(FileName, Flags, ShowDialog, ChangeUserMode, out cancelRequested);
        }

        /// <summary>
        /// Main load. After resetting statistics and starting the log, it tears down the current
        /// session, opens the Nss file, and reads the flagged regions in this order: Settings,
        /// Workbench, UserPreferences, Recording, Acquisition, then Restrictions. Any exception is
        /// rethrown wrapped with the file name. The finally block always disposes the file,
        /// restores the cursor, runs FinishOpen when no update action is active, and closes the
        /// log; this also happens on early returns. VwbBackup.Loaded runs only when the method
        /// neither returns early nor throws.
        /// </summary>
        public void Open(string FileName, NssRegion Flags, bool ShowDialog, bool ChangeUserMode, out bool cancelRequested)
        {
            cancelRequested = false;
            Stopwatch sw = Stopwatch.StartNew();
            // Reset metrics and dump performance metrics for previous data source.
            CheckForDataSourceStatistics(FileName);

            // Header for the XML log of this load: action name, product name, version and start
            // time.
            LogInfo Info = new LogInfo("Load Vwb", Application.ProductName, Application.ProductVersion, DateTime.Now);
            if (m_Logger != null)
            {
                // A logger left over from an earlier call is disposed before it is replaced.
                m_Logger.Dispose();
            }
            
            m_Logger = new XmlTools.Logger(Path.Combine(m_strLogsDirectory, "LoadVwb.xml"), Info, null);
            // Each step carries two texts: the invariant-culture resource string goes to
            // ActionInfo, and the generated resource property supplies the localized text.
            System.Resources.ResourceManager rm = Perception.VwbProgress.Resources.ResourceManager;
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.InvariantCulture;
            // Forwards ProgressNotifier reports under "LoadVwb" to HandleInternalProgress for the
            // length of the load. The finally block unregisters with a new delegate that has the
            // same target and method, which compares equal.
            ProgressNotifier.RegisterCallBack("LoadVwb", new ProgressNotifierDelegate(HandleInternalProgress));
            
            // First step of the load, with a total of 0.
            FireInitializing(new ProgressEventArgs(0,
                                                    string.Format(rm.GetString("IDS_OPEN_LOAD_VWB", culture), FileName),
                                                    string.Format(Perception.VwbProgress.Resources.IDS_OPEN_LOAD_VWB, FileName),
                                                    "",
                                                    XmlTools.Enumerations.EntryType.Title,
                                                    0));

            // While true, the finally block reinitializes restrictions. It is cleared only after
            // the restrictions region has actually been loaded.
            bool bClosing = true;
            // The wait cursor is shown for the whole load, and the saved cursor is put back in the
            // finally block.
            Cursor SavedCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            
            Nss NssFile = null;

            try
            {
                // When an automatic merge is pending, the method returns without loading anything;
                // the finally block still runs FinishOpen and resets restrictions.
                if (GlobalManager.Instance.BlockedOnPendingAutoMerge())
                    return;
                
                BusyReason BusyReason;
                // A busy application aborts the load. The empty exception reaches the catch below
                // and is rethrown wrapped with the load error text.
                if (Misc.IsPerceptionBusy(out BusyReason))
                    throw new Exception();

                // Same teardown as New, done before the file is opened so no recording or hardware
                // stays attached to the old workbench.
                GlobalManager.Instance.CloseActiveRecording();
                Misc.CloseRecordings();
                Misc.DisconnectHardware(true);
                Application.DoEvents();
                
                GCSupport.CollectNow();
 
                // The Nss file stays open for all regions below and is disposed in the finally
                // block.
                NssFile = Nss.OpenNssFile(FileName);

                // Options region: holds the user mode and the multiple-workbooks marker. It is
                // read before any other region.
                if ((Flags & NssRegion.Settings) == NssRegion.Settings)
                {
                    FireInitializing(new ProgressEventArgs(50,
                                                            rm.GetString("IDS_OPEN_OPTIONS_READ", culture),
                                                            Perception.VwbProgress.Resources.IDS_OPEN_OPTIONS_READ,
                                                            "Options",
                                                            XmlTools.Enumerations.EntryType.Title, 5));

                    bool bOk = true;
                    string ErrorMsg = null;
                    // If the file has no settings region, Mode stays Simulator. The user-mode step
                    // below can then switch a non-Simulator session to Simulator.
                    UserMode Mode = UserMode.Simulator;

                    Stream Stream;
                    if (NssFile.Open(NssRegion.Settings, out Stream))
                    {
                        bool Cancellation;
                        // A malformed options document throws from XmlDocument.Load, and Open then
                        // fails with the wrapped load error.
                        bOk = ReadWorkbenchOptions(Stream, out ErrorMsg, out Cancellation, out Mode);

                        Stream.Close();

                        // Stops the load without error when cancellation is reported; the finally
                        // block still finishes the open.
                        if (Cancellation)
                            return;
                    }
                    
                    // A refused options region logs an error step, falling back to the generic
                    // unknown-error text when no message was given, and then fails the whole load.
                    if (!bOk)
                    {
                        if (string.IsNullOrEmpty(ErrorMsg))
                            ErrorMsg = Perception.Properties.Resources.IDS_VWB_LOAD_UNKNOWNERROR;
                        
                        FireInitializing(new ProgressEventArgs(100,
                                                                string.Format(rm.GetString("IDS_OPEN_OPTIONS_READ_FAIL", culture), ErrorMsg),
                                                                string.Format(Perception.VwbProgress.Resources.IDS_OPEN_OPTIONS_READ_FAIL, ErrorMsg),
                                                                "Options",
                                                                XmlTools.Enumerations.EntryType.Error, 8));

                        throw new Exception(ErrorMsg);
                    }

                    // The mode changes only when the caller allows it, the file's mode differs,
                    // and one of the two development options is licensed. Otherwise only an
                    // informational step is logged.
                    if (GlobalManager.Instance.UserMode != Mode && ChangeUserMode)
                    {
                        if (UserModeChangedAllowed())
                        {
                            FireInitializing(new ProgressEventArgs(75,
                                                                    string.Format("Changing Usermode to: {0}", Mode),
                                                                    "",
                                                                    "Options",
                                                                    XmlTools.Enumerations.EntryType.Title, 8));

                            GlobalManager.Instance.UserMode = Mode;

                            // Blocks the calling thread for 100 ms after setting the new mode,
                            // before reporting it.
                            System.Threading.Thread.Sleep(100);

                            FireInitializing(new ProgressEventArgs(90,
                                                                    string.Format("Usermode set to: {0}", Mode),
                                                                    "",
                                                                    "Options",
                                                                    XmlTools.Enumerations.EntryType.Title, 10));
                        }
                        else
                        {
                            FireInitializing(new ProgressEventArgs(90,
                                                                    string.Format("Usermode change is not allowed."),
                                                                    "",
                                                                    "Options",
                                                                    XmlTools.Enumerations.EntryType.Title, 10));
                        }
                    }
                    
                    FireInitializing(new ProgressEventArgs(100,
                                                            rm.GetString("IDS_OPEN_OPTIONS_READ_SUCCESS", culture),
                                                            Perception.VwbProgress.Resources.IDS_OPEN_OPTIONS_READ_SUCCESS,
                                                            "Options",
                                                            XmlTools.Enumerations.EntryType.Title, 10));
                }


                // Workbench region: the formats are tried newest first (V6, then V3, then V2). A
                // file with none of them is reset to an empty workbench through New, which tears
                // down and resets the session once more.
                if ((Flags & NssRegion.Workbench) == NssRegion.Workbench)
                {
                    FireInitializing(new ProgressEventArgs(25,
                                                            rm.GetString("IDS_OPEN_WORKBENCH", culture),
                                                            Perception.VwbProgress.Resources.IDS_OPEN_WORKBENCH,
                                                            "Workbench",
                                                            XmlTools.Enumerations.EntryType.Title, 11));

                    // V6 state is deserialized directly. This happens only after members are
                    // reinitialized and garbage is collected, with messages pumped for up to 5000
                    // ms.
                    if (NssFile.ContainsWorkbenchV6())
                    {
                        FireInitializing(new ProgressEventArgs(50,
                                                                rm.GetString("IDS_OPEN_WORKBENCHV6", culture),
                                                                Perception.VwbProgress.Resources.IDS_OPEN_WORKBENCHV6,
                                                                "Workbench",
                                                                XmlTools.Enumerations.EntryType.Title, 12));
                        
                        // Re-Initialize Of The Primary Members
                        GlobalManager.Instance.ReInitMembers();
                        Application.DoEvents();
                        
                        //Get Rid Of Any Rebooted Hardware.
                        GCSupport.CollectNowAndDoEvents(5000);
                        
                        Stream WorkbenchState;
                        // A missing V6 stream is logged as an error step, but the load goes on
                        // with the remaining regions.
                        if (NssFile.Open(NssRegion.Workbench, out WorkbenchState))
                        {
                            // Load Workbench
                            SetWorkbenchState(WorkbenchState, NssFile.FileName);
                            // Commit Update
                            //==============
                            WorkbenchState.Close();
                        }
                        else
                        {
                            FireInitializing(new ProgressEventArgs(75,
                                                                    rm.GetString("IDS_OPEN_WORKBENCHV6_FAIL", culture),
                                                                    Perception.VwbProgress.Resources.IDS_OPEN_WORKBENCHV6_FAIL,
                                                                    "Workbench",
                                                                    XmlTools.Enumerations.EntryType.Error, 18));
                        }
                    }
                    else if (NssFile.ContainsWorkbenchV3())
                    {
                    	// V3 gets the same reinitialization as V6. Its XML is first rewritten by
                    	// NodeReplacer and then loaded by the same SetWorkbenchState.
                    	FireInitializing(new ProgressEventArgs(50,
                                                                rm.GetString("IDS_OPEN_WORKBENCHV3", culture),
                                                                Perception.VwbProgress.Resources.IDS_OPEN_WORKBENCHV3,
                                                                "Workbench",
                                                                XmlTools.Enumerations.EntryType.Title, 12));
                    	
                    	// Re-Initialize Of The Primary Members
                        GlobalManager.Instance.ReInitMembers();
                        Application.DoEvents();
                        
                        //Get Rid Of Any Rebooted Hardware.
                        GCSupport.CollectNowAndDoEvents(5000);
                        
                        Stream WorkbenchState;
                        if (NssFile.Open(NssRegion.WorkbenchV3, out WorkbenchState))
                        {
                        	// The replacer is kept in a field, so it outlives this load until the
                        	// next V3 file replaces it.
                        	m_NodeReplacer = new NodeReplacer(WorkbenchState);
                        	m_NodeReplacer.ReplaceAllNodes();
                        	
                        	// From here on, WorkbenchState refers to the replacer's output stream;
                        	// this is the stream that gets deserialized and closed.
                        	WorkbenchState = m_NodeReplacer.ToStream();
                        	
                            // Load Workbench
                            SetWorkbenchState(WorkbenchState, NssFile.FileName);
                            // Commit Update
                            //==============
                            WorkbenchState.Close();
                        }
                        else
                        {
                            FireInitializing(new ProgressEventArgs(75,
                                                                    rm.GetString("IDS_OPEN_WORKBENCHV3_FAIL", culture),
                                                                    Perception.VwbProgress.Resources.IDS_OPEN_WORKBENCHV3_FAIL,
                                                                    "Workbench",
                                                                    XmlTools.Enumerations.EntryType.Error, 18));
                        }
                    }
                    else if(NssFile.ContainsWorkbenchV2())
                    {
                        // V2 skips the member reinitialization and garbage collection. Its XML is
                        // handed to the active sheet instead of being deserialized.
                        FireInitializing(new ProgressEventArgs(50,
                                                                rm.GetString("IDS_OPEN_WORKBENCHV2", culture),
                                                                Perception.VwbProgress.Resources.IDS_OPEN_WORKBENCHV2,
                                                                "Workbench",
                                                                XmlTools.Enumerations.EntryType.Title, 12));

                        Stream WorkbenchState;
                        if (NssFile.Open(NssRegion.WorkbenchV2, out WorkbenchState))
                        {
                            ConfigureWorkbenchV2(WorkbenchState);

                            // Commit Update
                            //==============
                            WorkbenchState.Close();
                        }
                        else
                        {
                            FireInitializing(new ProgressEventArgs(75,
                                                                    rm.GetString("IDS_OPEN_WORKBENCHV2_FAIL", culture),
                                                                    Perception.VwbProgress.Resources.IDS_OPEN_WORKBENCHV2_FAIL,
                                                                    "Workbench",
                                                                    XmlTools.Enumerations.EntryType.Error, 18));
                        }
                    }
                    else
                    {
                        // No recognizable workbench format: the session is reset to an empty
                        // workbench instead of being loaded.
                        New();
                    }
                    
                    FireInitializing(new ProgressEventArgs(100,
                                                            rm.GetString("IDS_OPEN_WORKBENCH_END", culture),
                                                            Perception.VwbProgress.Resources.IDS_OPEN_WORKBENCH_END,
                                                            "Workbench",
                                                            XmlTools.Enumerations.EntryType.Title, 20));
                }

                // User preferences are read by WorkbenchSettingsHelper from the file name, not
                // from a stream of the already opened Nss file.
                if ((Flags & NssRegion.UserPreferences) == NssRegion.UserPreferences)
                {
					FireInitializing(new ProgressEventArgs(50,
                                                            rm.GetString("IDS_OPEN_SETTINGS", culture),
                                                            Perception.VwbProgress.Resources.IDS_OPEN_SETTINGS,
                                                            "Settings",
                                                            XmlTools.Enumerations.EntryType.Title, 22));
                    
					WorkbenchSettingsHelper.LoadWorkbenchSettings(FileName);
					
					FireInitializing(new ProgressEventArgs(100,
                                                            rm.GetString("IDS_OPEN_SETTINGS_SUCCESS", culture),
                                                            Perception.VwbProgress.Resources.IDS_OPEN_SETTINGS_SUCCESS,
                                                            "Settings",
                                                            XmlTools.Enumerations.EntryType.Title, 25));
                }

                // Recording manager settings, if the region exists. A missing region is skipped
                // without an error step.
                if ((Flags & NssRegion.Recording) == NssRegion.Recording)
                {
                    FireInitializing(new ProgressEventArgs(50,
                                                            rm.GetString("IDS_OPEN_RECMAN", culture),
                                                            Perception.VwbProgress.Resources.IDS_OPEN_RECMAN,
                                                            "RecordingManager",
                                                            XmlTools.Enumerations.EntryType.Title, 26));
                    
                    Stream RecordingState;
                    if (NssFile.Open(NssRegion.Recording, out RecordingState))
                    {
                        SetRecordingSettings(RecordingState);
                        RecordingState.Close();
                    }
                    
                    FireInitializing(new ProgressEventArgs(100,
                                                            rm.GetString("IDS_OPEN_RECMAN_END", culture),
                                                            Perception.VwbProgress.Resources.IDS_OPEN_RECMAN_END,
                                                            "RecordingManager",
                                                            XmlTools.Enumerations.EntryType.Title, 28));
                }

                // Acquisition loading is skipped in Viewer mode. Because Settings ran first, this
                // tests the mode that may just have been taken from the file.
                if ((Flags & NssRegion.Acquisition) == NssRegion.Acquisition && GlobalManager.Instance.UserMode != UserMode.Viewer)
                {
                	FireInitializing(new ProgressEventArgs(50,
                                                            rm.GetString("IDS_OPEN_ACQSYS", culture),
                                                            Perception.VwbProgress.Resources.IDS_OPEN_ACQSYS,
                                                            "AcquisitionSystem",
                                                            XmlTools.Enumerations.EntryType.Title, 30));
                    
                    try
                    {
						// Mainframe connection handling is stopped while engine settings and blobs
						// load, and the finally block below starts it again whatever happens.
						MainframeConnectionHelper.Instance.Stop();

                        // Acquisition settings come from a PNRF settings provider built on the
                        // file name; an empty list takes the warning branch below.
                        var settings = new PNRFSettingsProvider(FileName).Settings;
                        
                        if (settings.Count > 0)
                        {
                            IReadOnlyList<Tuple<string, string>> ReplacedMainframes;
                            
                            // May show a dialog when ShowDialog is set. It returns the engine
                            // settings stream, the cancel choice, and pairs of replaced mainframe
                            // names.
                            Stream stream = new VWBLoader().LoadVWB(settings, ShowDialog, m_Logger, out cancelRequested, out ReplacedMainframes);
                            
                            // On cancel, the session is reset to an empty workbench and Open
                            // returns; the outer finally still runs FinishOpen.
                            if (cancelRequested)
                            {
                                stream.Close();
                                New();
                                return;
                            }
                            
                            if (stream != null)
                            {
								// Rewinds so SetEngineSettings reads from the start.
								stream.Seek(0, SeekOrigin.Begin);
								try
								{
                                    // Named auto-reset event shared with SetEngineSettings. If
                                    // creating it throws, the failure is asserted and the existing
                                    // event is opened instead.
                                    s_WaitEventHandle = new EventWaitHandle(false, EventResetMode.AutoReset, "EngineSettings");
								}
								catch (Exception exception)
								{
                                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exception);
                                    s_WaitEventHandle = EventWaitHandle.OpenExisting("EngineSettings");
								}

                                // Clears any earlier signal, so only this load's SetEngineSettings
                                // can end the wait below.
                                s_WaitEventHandle.Reset();
                                // The engine loads on a thread-pool thread. Meanwhile the UI
                                // thread checks the event every 100 ms and pumps messages in
                                // between. SetEngineSettings signals the event in its finally
                                // block, so a failed load also ends this loop.
                                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(SetEngineSettings), stream);
                                while (!s_WaitEventHandle.WaitOne(100, false))
                                {
                                    System.Windows.Forms.Application.DoEvents();
                                }

                                // Closed only after the worker has signalled, so the stream is not
                                // closed while SetEngineSettings may still be reading it.
                                stream.Close();

                                // Listeners hear about mainframe substitutions only when the
                                // loader reported at least one.
                                if (ReplacedMainframes != null && ReplacedMainframes.Count > 0)
                                {
                                    GlobalEvents.FireMainframesReplaced(ReplacedMainframes);
                                }
                            }

                            // A null list becomes empty, so LoadBlobs can always enumerate it.
                            if (ReplacedMainframes == null)
                            {
                                ReplacedMainframes = new List<Tuple<string, string>>();
                            }

                            // Load blobs.
                            LoadBlobs(settings, ReplacedMainframes);
                        }
                        else
                        {
                            // No acquisition settings in the file: a warning step is logged with
                            // total 90, and no blobs are loaded.
                            FireInitializing(new ProgressEventArgs(75,
                                                                    rm.GetString("IDS_OPEN_ACQSYS_FAIL", culture),
                                                                    Perception.VwbProgress.Resources.IDS_OPEN_ACQSYS_FAIL,
                                                                    "AcquisitionSystem",
                                                                    XmlTools.Enumerations.EntryType.Warning, 90));
                        }
                    }
                    catch (Exception exception)
                    {
                        // Any failure in the acquisition part, including a faulted blob task, is
                        // asserted and swallowed; the load continues with restrictions.
                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exception);
                    }
                    finally
                    { 
                    	MainframeConnectionHelper.Instance.Start();
                    }
                    
                    // Closing step of the acquisition part, total 95.
                    FireInitializing(new ProgressEventArgs(95,
                                                            rm.GetString("IDS_OPEN_ACQSYS_END", culture),
                                                            Perception.VwbProgress.Resources.IDS_OPEN_ACQSYS_END,
                                                            "AcquisitionSystem",
                                                            XmlTools.Enumerations.EntryType.Title, 95));
                }

                // Runs after every region that can change layout, so each workbook drops docking
                // panes left empty by the load.
                foreach (Workbook wb in GlobalManager.Instance.InternalWorkbench)
                { if (wb != null) { wb.CleanEmptyDockingPanes(); } }

                // Restrictions are loaded last. Only a successfully opened region clears bClosing
                // and so skips the reinitialization in the finally block.
                if ((Flags & NssRegion.Restrictions) == NssRegion.Restrictions)
                {
                    Stream restrictionState;
                    if (NssFile.Open(NssRegion.Restrictions, out restrictionState))
                    {
                        SetRestrictions(restrictionState);
                        restrictionState.Close();
                        bClosing = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, even one after restrictions were applied, makes the finally block
                // reinitialize restrictions.
                bClosing = true;
                // The message combines the file name without its path, a newline and the inner
                // message; the original exception is kept as the inner exception.
                throw new Exception(
                                        String.Format(
                                                        Perception.Properties.Resources.IDS_VWB_LOADERROR,
                                                        Path.GetFileName(FileName), Environment.NewLine, ex.Message),
                                        ex);
            }
            finally
            {
                // Null when the failure happened before or during opening the file.
                if(NssFile != null)
                    NssFile.Dispose();

                Cursor.Current = SavedCursor;
                if (bClosing)
                    // Restore Restrictions
                    //=====================
                    PerceptionObjectManager.Instance.RestrictionsObjectManager.ReInit();

                // When an update action is in progress, InitializingFinished is not raised from
                // here.
                if (UpdatePerformanceManager.CurrentAction == UpdatePerformanceManager.Action.None)
                    FinishOpen(FileName);

                // Ends the XML log. Clearing the field afterwards stops FireInitializing from
                // logging progress raised outside a load.
                if(m_Logger != null)
                    m_Logger.Dispose();
                
                m_Logger = null;
                ProgressNotifier.UnregisterCallBack("LoadVwb", new ProgressNotifierDelegate(HandleInternalProgress));
            }
            sw.Stop();
            // Reached only when no return or exception left the try block.
            VwbBackup.Loaded(this, FileName);
        }

        /// <summary>
        /// Builds a map from original to replacement mainframe names; a later pair with the same
        /// original name overwrites an earlier one. It then starts one task per MainframeBlob
        /// setting and waits in 100 ms slices, pumping messages in between. If a task faults,
        /// WaitAll throws and the exception reaches the acquisition catch in Open.
        /// </summary>
        private void LoadBlobs(IReadOnlyCollection<ISettingsInfo> settings, IReadOnlyList<Tuple<string, string>> replacedMainframes)
        {
            Dictionary<string, string> replacements = new Dictionary<string, string>();
            foreach (Tuple<string, string> tuple in replacedMainframes)
            {
                replacements[tuple.Item1] = tuple.Item2;
            }

            List<System.Threading.Tasks.Task> tasks = new List<System.Threading.Tasks.Task>();
            foreach (ISettingsInfo setting in settings)
            {
                if (setting.SettingsType == SettingsInfoType.MainframeBlob)
                    tasks.Add(System.Threading.Tasks.Task.Factory.StartNew(() => LoadBlob(setting, replacements)));
            }

            bool done = false;
            while (!done)
            {
                // With no blob settings the task array is empty, and WaitAll returns true at once.
                done = System.Threading.Tasks.Task.WaitAll(tasks.ToArray(), TimeSpan.FromMilliseconds(100));
                Application.DoEvents();
            }
        }

        /// <summary>
        /// The blob's first mainframe name is the lookup key. When it has no replacement,
        /// TryGetValue leaves the value null and BlobLoader falls back to the original name.
        /// </summary>
        private void LoadBlob(ISettingsInfo item, Dictionary<string, string> replacements)
        {
            string replacement;
            replacements.TryGetValue(item.MainframeNames[0], out replacement);
            BlobLoader loader = new BlobLoader(item, replacement);
            loader.Load(GlobalManager.Instance.AcquisitionSystem);
        }

        /// <summary>
        /// Applies one blob's settings to the mainframe with the target name, which is the
        /// replacement when one is given and the blob's first mainframe name otherwise.
        /// </summary>
        private class BlobLoader
        {
            ISettingsInfo _settings;
            string _replacement;
            public BlobLoader(ISettingsInfo item, string replacement)
            {
                _settings = item;
                _replacement = replacement;
                if (String.IsNullOrEmpty(replacement))
                    _replacement = item.MainframeNames[0];
            }
            internal void Load(CtrlAcquisitionSystem acqsys)
            {
                // If the mainframe is not already present, it is connected through its
                // configuration with the blob settings, and each of its recorders is added to the
                // acquisition groups. If it is present, the settings go to its configured boot,
                // when it has one.
                CtrlMainFrame mf = acqsys.MainFrames[_replacement];
                if (mf == null)
                {
                    // The ref argument receives the connected mainframe. When it stays null, no
                    // recorders are added.
                    acqsys.Configuration.CfgMainFrames[_replacement].Connect(string.Empty, string.Empty, string.Empty, _settings.Settings, ref mf);
                    if (mf != null)
                    {
                        var groups = acqsys.Groups;
                        foreach (CtrlRecorder rec in mf.Recorders)
                        {
                            acqsys.Groups.AddRecorderToGroup(rec);
                        }
                    }
                }
                else
                {
                    // Skipped silently when the mainframe has no configured boot.
                    mf.CtrlConfiguredBoot?.ApplySettings(_settings.Settings);
                }
            }
        }

        /// <summary>
        /// Raises the last progress step (95) and then InitializingFinished. Exceptions thrown by
        /// handlers are reported instead of rethrown, so they cannot escape Open's finally block.
        /// </summary>
        internal void FinishOpen(string FileName)
        {
            try
            {
                System.Resources.ResourceManager rm = Perception.VwbProgress.Resources.ResourceManager;
                System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.InvariantCulture;
                FireInitializing(new ProgressEventArgs(95,
                                            string.Format(rm.GetString("IDS_OPEN_LOAD_VWB_END", culture), FileName),
                                            string.Format(Perception.VwbProgress.Resources.IDS_OPEN_LOAD_VWB_END, FileName),
                                            "",
                                            XmlTools.Enumerations.EntryType.Title,
                                            95));

                FireInitializingFinished(EventArgs.Empty);
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
            }
        }

        private bool UserModeChangedAllowed()
        {
            // Either of the two development options is enough to allow a user-mode change while
            // loading.
            return SecurityKeyHelper.Instance.OptionAllowed((int) SharedEnums.VehicleOptions.AllowFlightUnitForDevelopment)
                || SecurityKeyHelper.Instance.OptionAllowed((int) SharedEnums.VehicleOptions.AllowSimulatorForDevelopment);
        }

        /// <summary>
        /// FDB Data Source Statistics Collection and Logging
        /// </summary>
        /// <param name="Path"></param>
        private static void CheckForDataSourceStatistics(string Path)
        {
            // Only acts while statistics collection is enabled. Each load dumps the statistics
            // gathered since the previous load and then resets collection for the new path. For
            // example, the first load finds index 0, writes nothing and moves to 1; the second
            // load writes FDBDataSourceDiagnosticsVwb-1.csv and moves to 2.
            if(DataSourceStatistics.Instance.Enabled)
            {
                if(s_LogIndex > 0)
                {
                    // This is not the first time dumping stats, so dump stats for old VHC
                    using(StreamWriter sw = new StreamWriter(System.IO.Path.Combine(Folders.Diagnostics, string.Format("FDBDataSourceDiagnosticsVwb-{0}.csv", s_LogIndex))))
                    {
                        DataSourceStatistics.Instance.Dump(sw);
                    }
                }

                s_LogIndex++;
                DataSourceStatistics.Instance.Reset(Path);
            }
        }

        #endregion

        #region Save Workbench

        internal void SaveAs(string FileName)
        {
            // Saves the same region set that the plain Open loads, so UserPreferences is not
            // written.
            SaveAs(FileName,
                    NssRegion.Acquisition |
                    NssRegion.Workbench |
                    NssRegion.Settings |
                    NssRegion.Recording |
                    NssRegion.HardwareConfig |
                    NssRegion.SensorDatabase |
                    NssRegion.Restrictions);
        }
        
        internal void SaveAs(string FileName, NssRegion Flags)
        {
            // VwbBackup is notified only when the save did not throw.
            SaveVwbAs(FileName, Flags);
            VwbBackup.Saved(this, FileName);
        }

        /// <summary>
        /// Creates a new Nss file and writes the flagged regions into it. Most regions catch their
        /// own errors, so the wrapping COMException mostly comes from creating the file or from the
        /// user-preferences step. The file is disposed on every path.
        /// </summary>
        internal void SaveVwbAs(string FileName, NssRegion Flags)
        {
            Nss NssFile = null;

            try
            {
                NssFile = Nss.CreateNssFile(FileName);

                Save(NssFile, Flags);
            }
            catch (Exception ex)
            {
                throw new COMException(Perception.Properties.Resources.IDS_MSG_SAVEWORKBENCH_NSSFAILED, ex);
            }
            finally
            {
                if(NssFile != null)
                    NssFile.Dispose();
            }
        }

        internal void SaveInto(RecordingInterface.IRecording Recording, NSS.INSSStorage Root, NSS.INSSStorage System)
        {
            // Same default region set as SaveAs, written into the storages of a recording.
            SaveInto(Recording, Root, System,
                    NssRegion.Acquisition |
                    NssRegion.Workbench |
                    NssRegion.Settings |
                    NssRegion.Recording |
                    NssRegion.HardwareConfig |
                    NssRegion.SensorDatabase |
                    NssRegion.Restrictions);
        }

        /// <summary>
        /// Builds the Nss container from the recording's storages instead of a file. Failures are
        /// traced with their stack trace before being wrapped like SaveVwbAs failures.
        /// </summary>
        internal void SaveInto(RecordingInterface.IRecording Recording, NSS.INSSStorage Root, NSS.INSSStorage System, NssRegion Flags)
        {
            Nss NssFile = null;

            try
            {
                NssFile = Nss.CreateFrom(Recording, Root, System);

                Save(NssFile, Flags);
            }
            catch (Exception ex)
            {
                Trace.TraceError("'{0}' {1}", Perception.Properties.Resources.IDS_MSG_SAVEWORKBENCH_NSSFAILED, ex.StackTrace);
                throw new COMException(Perception.Properties.Resources.IDS_MSG_SAVEWORKBENCH_NSSFAILED, ex);
            }
            finally
            {
                if(NssFile != null)
                	NssFile.Dispose();
            }
        }
        
        /// <summary>
        /// Writes regions in a fixed order: options, workbench, user preferences, recording, engine
        /// settings, hardware configuration, restrictions. Each region is timed by a
        /// DurationLogger. A null stream from a getter means that region is left out. Except for
        /// user preferences, a region's failure is asserted and the next region still runs.
        /// </summary>
        private void Save(Nss NssFile, NssRegion Flags)
        {
            if ((Flags & NssRegion.Settings) == NssRegion.Settings)
            {
            	using (new DurationLogger("WorkbenchOptions", 500))
            	{
		            Stream Stream = null;
		            
		            try
		            {
		                // Built on the primary workbook's UI thread. It is null when there is no
		                // primary workbook or building failed.
		                Stream = GetWorkbenchOptions();
		                if (Stream != null)
		                    NssFile.Save(NssRegion.Settings, Stream);
		            }
		            catch (Exception ex)
		            {
		                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
		            }
		            finally
		            {
		                if (Stream != null)
		                    Stream.Close();
		            }
            	}
            }
            
            if ((Flags & NssRegion.Workbench) == NssRegion.Workbench)
            {
            	using (new DurationLogger("Workbench", 500))
           		{
		            Stream Stream = null;
		            try
		            {
		                // The file name goes into the serialization context of the workbook
		                // surrogate.
		                Stream = GetWorkbenchState(NssFile.FileName);

		                if (Stream != null)
		                    NssFile.Save(NssRegion.Workbench, Stream);
		            }
		            catch (Exception ex)
		            {
		                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
		            }
		            finally
		            {
		                if (Stream != null)
		                    Stream.Close();
		            }
           		}
            }
            
			if ((Flags & NssRegion.UserPreferences) == NssRegion.UserPreferences)
			{
				using (new DurationLogger("WorkbenchSettings", 500))
           		{
					// This step has no local catch, so its exceptions reach the COMException
					// wrapper of the caller.
					WorkbenchSettingsHelper.SaveWorkbenchSettings(NssFile);
           		}
			}
            
            if ((Flags & NssRegion.Recording) == NssRegion.Recording)
            {
            	using (new DurationLogger("WorkbenchRecording", 500))
            	{
		            Stream Stream = null;
		            
		            try
		            {
		                // Null when the recording manager does not support IPersistStreamInit.
		                Stream = GetRecordingSettings();
		                if (Stream != null)
		                    NssFile.Save(NssRegion.Recording, Stream);
		            }
		            catch (Exception ex)
		            {
		                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
		            }
		            finally
		            {
		                if (Stream != null)
		                    Stream.Close();
		            }
            	}
            }
            
            if ((Flags & NssRegion.Acquisition) == NssRegion.Acquisition)
            {
            	using (new DurationLogger("Settings", 500))
            	{
		            Stream Stream = null;
		            try
		            {
		                // Null when the acquisition system reports nothing to save for engine
		                // settings.
		                Stream = GetEngineSettings();
		                if (Stream != null)
		                    NssFile.Save(NssRegion.Acquisition, Stream);
		            }
		            catch (Exception ex)
		            {
		                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
		            }
		            finally
		            {
		                if (Stream != null)
		                    Stream.Close();
		            }
            	}
            }
            
            if ((Flags & NssRegion.HardwareConfig) == NssRegion.HardwareConfig)
            {
            	using (new DurationLogger("HardwareConfiguration", 500))
            	{
		            Stream Stream = null;
		            try
		            {
		                // Null when the acquisition system reports nothing to save for hardware.
		                Stream = GetHardwareConfiguration();
		                if (Stream != null)
		                    NssFile.Save(NssRegion.HardwareConfig, Stream);
		            }
		            catch (Exception ex)
		            {
		                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
		            }
		            finally
		            {
		                if (Stream != null)
		                    Stream.Close();
		            }
            	}
            }

            if ((Flags & NssRegion.Restrictions) == NssRegion.Restrictions)
            {
            	using (new DurationLogger("Restrictions", 500))
            	{
		            Stream Stream = null;
		            try
		            {
		                // Getter failures are already asserted inside GetRestrictions and come
		                // back as null.
		                Stream = GetRestrictions();

		                if (Stream != null)
		                    NssFile.Save(NssRegion.Restrictions, Stream);
		            }
		            catch (Exception ex)
		            {
		                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
		            }
		            finally
		            {
		                if (Stream != null)
		                    Stream.Close();
		            }
            	}
            }
        }

        /// <summary>
        /// Writes a Configuration document whose Mainframes element holds the concatenated offline
        /// configuration fragments of all mainframes. Mainframes with no fragment add nothing, and
        /// with none at all the element stays empty. Setting InnerXml parses the combined text, so
        /// a fragment that is not well-formed XML makes this throw.
        /// </summary>
        public void SaveHardwareConfigurationToStream(Stream saveStream)
        {
            XmlDocument SettingsDocument = new XmlDocument();
            
            //Configuration Node
            XmlNode ConfigurationNode = SettingsDocument.CreateNode(XmlNodeType.Element, "Configuration", "");
            SettingsDocument.AppendChild(ConfigurationNode);
            
            // XmlDocument.Save to a stream uses the declared encoding, so the bytes come out as
            // UTF-16.
            XmlDeclaration xDec = SettingsDocument.CreateXmlDeclaration("1.0", "UTF-16", null);
            SettingsDocument.InsertBefore(xDec, SettingsDocument.DocumentElement);
            
            //Mainframes Node
            XmlNode MainframesNode = SettingsDocument.CreateNode(XmlNodeType.Element, "Mainframes", "");
            // Starts as null; concatenating a string onto null yields that string, so the first
            // fragment needs no special case.
            string Config = null;
            foreach (ILO.Engine.CtrlMainFrame MainFrame in GlobalManager.Instance
                                                                     .AcquisitionSystem
                                                                     .MainFrames)
            {
                if (MainFrame != null)
                {
                    string MfConfiguration = MainFrame.OfflineConfiguration ;
                    
                    if (!String.IsNullOrEmpty(MfConfiguration))
                        Config += MfConfiguration;
                }
            }
            
            if (!String.IsNullOrEmpty(Config))
                MainframesNode.InnerXml = Config;

            ConfigurationNode.AppendChild(MainframesNode);

            SettingsDocument.Save(saveStream);
        }

        /// <summary>
        /// Returns the hardware document rewound to its start, or null when nothing should be saved
        /// or writing fails.
        /// </summary>
        private Stream GetHardwareConfiguration()
        {
            try
            {
                if (!GlobalManager.Instance.AcquisitionSystem.ShouldSave(true))
                    return null;

                Stream xmlStream = new MemoryStream(1024);
                SaveHardwareConfigurationToStream(xmlStream);
                xmlStream.Seek(0, SeekOrigin.Begin);
                return xmlStream;
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return null;
            }
        }

        /// <summary>
        /// Must run on the primary workbook's UI thread. From another thread it re-invokes itself
        /// there and blocks on EndInvoke for the result. The document holds a timestamp attribute,
        /// the current user mode as its enum name, the license ID (or "Unavailable"), and an empty
        /// ContainsMultipleWorkbooks marker when the workbench has more than one workbook.
        /// </summary>
        private Stream GetWorkbenchOptions()
        {
        	Workbook Primary = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook;
        	if (Primary == null)
        		return null;
            if (Primary.InvokeRequired)
            {
                StreamDelegate del = new StreamDelegate(GetWorkbenchOptions);
                IAsyncResult results = Primary.BeginInvoke(del);
                return Primary.EndInvoke(results) as Stream;
            }

            try
            {
                XmlDocument SettingsDocument = new XmlDocument();
                
                //Options Node
                XmlNode OptionsNode = SettingsDocument.CreateNode(XmlNodeType.Element, "Options", "");
                SettingsDocument.AppendChild(OptionsNode);
                
                XmlAttribute timestamp = SettingsDocument.CreateAttribute("timestamp");
                // Formatted with the current culture's default date and time pattern.
                timestamp.Value = DateTime.Now.ToString();
                SettingsDocument.DocumentElement.Attributes.Append(timestamp);
                
                XmlDeclaration xDec = SettingsDocument.CreateXmlDeclaration("1.0", "UTF-16", null);
                SettingsDocument.InsertBefore(xDec, SettingsDocument.DocumentElement);
                    
                //User Mode Node
                XmlNode SimulatorNode = SettingsDocument.CreateNode(XmlNodeType.Element, "UserMode", "");
                SimulatorNode.InnerText = Convert.ToString(GlobalManager.Instance.UserMode);
                OptionsNode.AppendChild(SimulatorNode);

                XmlNode LicenseID = SettingsDocument.CreateNode(XmlNodeType.Element, "LicenseID", "");
                if (SecurityKeyHelper.Instance != null)
                {
                    LicenseID.InnerText = SecurityKeyHelper.Instance.LicenseID;
                }
                else
                {
                    LicenseID.InnerText = "Unavailable";
                }
                OptionsNode.AppendChild(LicenseID);

                // Only the presence of this marker matters; ReadWorkbenchOptions then requires the
                // MultipleWorkbooks option to be licensed.
                if(GlobalManager.Instance.InternalWorkbench.Count > 1)
                {
                    XmlNode MultiWbNode = SettingsDocument.CreateNode(XmlNodeType.Element, "ContainsMultipleWorkbooks", "");
                    OptionsNode.AppendChild(MultiWbNode);
                }

                
                
                Stream xmlStream = new MemoryStream(1024);
                SettingsDocument.Save(xmlStream);
                xmlStream.Seek(0, SeekOrigin.Begin);
                return xmlStream;                
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return null;
            }
        }

        /// <summary>
        /// Mode starts as the current user mode, so a document without a root element changes
        /// nothing and succeeds. Otherwise ReadUserMode overwrites Mode even when its own result is
        /// false, so a document without a valid UserMode yields Simulator. Cancelled is always
        /// returned false. A malformed document throws from Load.
        /// </summary>
        internal static bool ReadWorkbenchOptions(Stream pStream, out string ErrorMessage, out bool Cancelled, out UserMode Mode)
        {
            bool ok = true;

            ErrorMessage = null;
            Cancelled = false;
            Mode = GlobalManager.Instance.UserMode; 

            XmlDocument SettingsDocument = new XmlDocument();
            SettingsDocument.Load(pStream);
            if (SettingsDocument.DocumentElement == null)
                return true;

            // Read UserMode value.
            //=====================
            ReadUserMode(SettingsDocument, out Mode);

            if (!ok)
                return ok;

            XmlNode MultiWorkbookNode = SettingsDocument.SelectSingleNode("/Options/ContainsMultipleWorkbooks");
            
            if(MultiWorkbookNode != null)
            {
                // A file saved with several workbooks loads only when the MultipleWorkbooks option
                // is licensed; otherwise the load fails with that message.
                ok = SecurityKeyHelper.Instance.OptionAllowed((int)SharedEnums.VehicleOptions.MultipleWorkbooks);
                if(ok == false)
                    ErrorMessage = Perception.Properties.Resources.IDS_VWB_LOAD_MULTIWORKBOOK;
            }
            
            return ok;
        }

        /// <summary>
        /// Sets Mode to Simulator first, so every false return leaves Simulator behind. The value
        /// is accepted only when the UserMode type converter says it is valid. The enum name
        /// written by GetWorkbenchOptions, for example "Simulator", converts back to the same mode.
        /// </summary>
        private static bool ReadUserMode(XmlDocument Xml, out UserMode Mode)
        {
        	Mode = UserMode.Simulator;
        	
            if(Xml == null)
                return false;

            try
            {
                // Selecto UserMode node.
                //=======================
                XmlNode UserModeNode = Xml.SelectSingleNode("/Options/UserMode");
                string UserModeValue = UserModeNode == null ? null : UserModeNode.InnerText;

                // Converto from string to UserMode.
                //==================================
                System.ComponentModel.TypeConverter modeConverter = TypeDescriptor.GetConverter(typeof(UserMode));
                if (!string.IsNullOrEmpty(UserModeValue) && modeConverter.IsValid(UserModeValue))
                {
                    Mode = (UserMode)modeConverter.ConvertFrom(UserModeValue);
                    return true;
                }
                else
                {
                	return false;
                }
            }
            catch (Exception ex)
            {
            	percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            	return false;
            }
        }

        /// <summary>
        /// Hands the parsed V2 workbench XML to whichever sheet is active. With no active sheet the
        /// data is ignored, and errors are asserted rather than thrown.
        /// </summary>
        private void ConfigureWorkbenchV2(Stream WorkbenchData)
        {
            try
            {
            	
            	
                Sheets.IActiveSheet Tool = Perception.CSI.Support.Sheets.Active.Sheet;
                if (Tool == null)
                    return;
   
                XmlDocument SettingsDocument = new XmlDocument();
                SettingsDocument.Load(WorkbenchData);
                
                Tool.ConfigureWorkbenchV2(SettingsDocument);
            }
            catch (Exception ex)
            {
            	percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        /// <summary>
        /// Must run on the primary workbook's UI thread, re-invoking itself there when called from
        /// another thread. It serializes the whole internal workbench to XML. Workbook objects go
        /// through WorkbookSurrogate, whose context carries the target file name, under a
        /// "perception" document element with a "workbench" root, stamped with the product version.
        /// </summary>
        private Stream GetWorkbenchState(string strFileName)
        {
            Workbook Primary = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook;
            if (Primary == null)
                return null;

            if (Primary.InvokeRequired)
            {
                StreamDelegateFile del = new StreamDelegateFile(GetWorkbenchState);
                IAsyncResult results = Primary.BeginInvoke(del, strFileName);
                return Primary.EndInvoke(results) as Stream;
            }
            
            try
            {
                WorkbookSurrogate OurSurrogate = new WorkbookSurrogate();
                SurrogateSelector thisSelector = new SurrogateSelector();
                
                StreamingContext OurContext = new StreamingContext(StreamingContextStates.All, strFileName);
                
                thisSelector.AddSurrogate(typeof(Workbook), OurContext, OurSurrogate);
                XmlFormatter sf = new XmlFormatter(thisSelector, OurContext);
                sf.DocumentElementName = "perception";
                sf.ObjectRootName = "workbench";
                sf.Version = Application.ProductVersion;
                Stream WorkbenchStream = new MemoryStream(1024);
                sf.Serialize(WorkbenchStream, GlobalManager.Instance.InternalWorkbench);
                WorkbenchStream.Seek(0, SeekOrigin.Begin);
                return WorkbenchStream;
            }
            catch (Exception ex)
            {
            	percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return null;
            }
        }

        /// <summary>
        /// Deserializes with the same surrogate setup used for saving. The result is passed first
        /// to Clone with the current internal workbench, then to ReInitWorkbench. If the stream
        /// does not yield a Workbench, the cast gives null, the Clone call throws, and the failure
        /// is asserted without changing anything further.
        /// </summary>
        private void SetWorkbenchState(Stream Stream, string strFileName)
        {
            try
            {
                WorkbookSurrogate OurSurrogate = new WorkbookSurrogate();
                 SurrogateSelector thisSelector = new SurrogateSelector();
                
                StreamingContext OurContext = new StreamingContext(StreamingContextStates.All, strFileName);
                
                thisSelector.AddSurrogate(typeof(Workbook), OurContext, OurSurrogate);
                IFormatter sf = new XmlFormatter(thisSelector, OurContext);

                Workbench Workbench = sf.Deserialize(Stream) as Workbench;
                Workbench.Clone(GlobalManager.Instance.InternalWorkbench);
                
                // Re-Initialize Of The Primary Members
                GlobalManager.Instance.ReInitWorkbench(Workbench);
                
                foreach(IWorkbook Wb in GlobalManager.Instance.InternalWorkbench)
                {
                    Workbook TypedWb = Wb as Workbook;
                    if(TypedWb != null)
                    {
                        // Unhook runs before Hook for each workbook, so hooks from the previous
                        // state are removed before new ones are set. PostLoad runs only after its
                        // hooks are in place.
                        TypedWb.Unhook(); 
                        //Set all the hooks' parent objects based off Files property and name.
                        TypedWb.Hook();
                        TypedWb.PostLoad();
                    }
                }
            }
            catch (Exception ex)
            {
            	percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        /// <summary>
        /// Serializes the recording manager through its COM IPersistStreamInit interface into a
        /// PersistStream, clearing its dirty state. It returns the stream rewound, or null when the
        /// interface is missing or saving fails.
        /// </summary>
        private Stream GetRecordingSettings()
        {
            try
            {
                Core.Serialization.PersistStream xmlStream = new Core.Serialization.PersistStream();

                if (!(GlobalManager.Instance.RecordingManager is IPersistStreamInit))
                    return null;

                ((IPersistStreamInit)GlobalManager.Instance.RecordingManager).Save(xmlStream, true);

                xmlStream.Seek(0, SeekOrigin.Begin);
                return xmlStream;
            }
            catch (Exception ex)
            {
            	percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return null;
            }
        }

        /// <summary>
        /// The recording manager needs a PersistStream. Any other stream is copied in full into a
        /// new one, which this method owns and closes. The source stream's position is restored
        /// after the copy.
        /// </summary>
        private void SetRecordingSettings(Stream Stream)
        {
            bool streamOwned = false;
            Core.Serialization.PersistStream xmlStream = null;

            try
            {
                xmlStream = Stream as Core.Serialization.PersistStream;
                if (xmlStream == null)
                {
                    streamOwned = true;

                    long OriginalPosition = Stream.Position;
                    Stream.Seek(0, SeekOrigin.Begin);
                    byte[] buf = new byte[Stream.Length];
                    Stream.Read(buf, 0, buf.Length);
                    Stream.Position = OriginalPosition;
                    xmlStream = new Core.Serialization.PersistStream();
                    xmlStream.Capacity = buf.Length;
                    xmlStream.Write(buf, 0, buf.Length);
                    xmlStream.Seek(0, SeekOrigin.Begin);
                }

                if (!(GlobalManager.Instance.RecordingManager is IPersistStreamInit))
                    return;

                ((IPersistStreamInit)GlobalManager.Instance.RecordingManager).Load(xmlStream);
            }
            catch (Exception ex)
            {
            	percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            finally
            {
                if (streamOwned && xmlStream != null)
                    xmlStream.Close();
            }
        }

        /// <summary>
        /// Named event shared by Open and SetEngineSettings: Open waits on it, and
        /// SetEngineSettings sets it when its load ends.
        /// </summary>
        private static EventWaitHandle s_WaitEventHandle = null;

        private void HookEngineEvents()
        {
            // Subscribed only while SetEngineSettings loads, so engine progress is forwarded just
            // during that load.
            GlobalManager.Instance.AcquisitionSystem.Initializing += new ILO.Engine.CtrlAcquisitionSystem.InitializingDelegate(Acqsys_Initializing);
        }

        private void UnhookEngineEvents()
        {
            // A new delegate for the same method and target compares equal, so this removes the
            // earlier subscription.
            GlobalManager.Instance.AcquisitionSystem.Initializing -= new ILO.Engine.CtrlAcquisitionSystem.InitializingDelegate(Acqsys_Initializing);
        }

        /// <summary>
        /// Failure takes precedence over warning when both flags are set. The engine's total is
        /// scaled into the 30–90 band of the overall load: 0 becomes 30, 50 becomes 60, 100 becomes
        /// 90, and 55 becomes 63 after truncation.
        /// </summary>
        private void Acqsys_Initializing(object sender, ILO.Engine.CtrlAcquisitionSystemInitAction Action, int ActionPercentage, string ActionInfo, string ActionInfoLocal, int TotalPercentage)
        {
            XmlTools.Enumerations.EntryType EntryType = XmlTools.Enumerations.EntryType.Title;
            if ((Action & ILO.Engine.CtrlAcquisitionSystemInitAction.csInitFailed) == ILO.Engine.CtrlAcquisitionSystemInitAction.csInitFailed)
                EntryType = XmlTools.Enumerations.EntryType.Error;
            else if ((Action & ILO.Engine.CtrlAcquisitionSystemInitAction.csWarning) == ILO.Engine.CtrlAcquisitionSystemInitAction.csWarning)
                EntryType = XmlTools.Enumerations.EntryType.Warning;

            ProgressEventArgs Args = new ProgressEventArgs(ActionPercentage,
                                                            ActionInfo,
                                                            ActionInfoLocal,
                                                            "Engine",
                                                            EntryType,
                                                            (int)(TotalPercentage * 0.6) + 30);

            FireInitializing(Args);
        }

        private Stream GetRestrictions()
        {
            try
            {
                // Failures are asserted and turned into null, so Save skips the region.
                return PerceptionObjectManager.Instance.RestrictionsObjectManager.GetRestrictionsStream();
            }
            catch (Exception ex)
            {
            	percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return null;
            }
        }

        /// <summary>
        /// An argument that is not a Stream is passed on as null. After the restrictions are set,
        /// new items are checked against the primary workbook's UI, when a primary Workbook exists.
        /// </summary>
        private void SetRestrictions(object objStream)
        {
            try
            {
            	PerceptionObjectManager.Instance.RestrictionsObjectManager.SetRestrictionsStream(objStream as Stream);

                Workbook Primary = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook;
                if (Primary != null)
                    PerceptionObjectManager.Instance.RestrictionsObjectManager.CheckNewItems(Primary.DXperience);
            }
            catch (Exception ex)
            {
            	percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        private Stream GetEngineSettings()
        {
            try
            {
                // The engine settings check passes false, while the hardware check passes true.
                if (!GlobalManager.Instance.AcquisitionSystem.ShouldSave(false))
                    return null;

                Core.Serialization.PersistStream xmlStream = new Core.Serialization.PersistStream();
                
                // The PersistStream is created before this check, so a missing interface also
                // leads to a null return.
                if (!(GlobalManager.Instance.AcquisitionSystem is IPersistStreamInit))
                    return null;
                
                ((IPersistStreamInit)GlobalManager.Instance.AcquisitionSystem).Save(xmlStream, true);
                
                xmlStream.Seek(0, SeekOrigin.Begin);
                return xmlStream;
            }
            catch (Exception ex)
            {
            	percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                return null;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread queued by Open. It reports connection start, copies the
        /// stream into an owned PersistStream when needed, hooks engine progress events, and loads
        /// the acquisition system through IPersistStreamInit. Every exit, including the early
        /// return and any failure, goes through the finally block. A null or non-Stream argument
        /// throws inside the try, which is asserted, and the finally block still releases the
        /// caller.
        /// </summary>
        private void SetEngineSettings(object objStream)
        {
        	bool streamOwned = false;
        	Core.Serialization.PersistStream xmlStream = null;
        	
            try
            {
                Stream Stream = objStream as Stream;
                
                ConnectionTracer.FireConnectionStartedEvent(this);

                xmlStream = Stream as Core.Serialization.PersistStream;
            	if (xmlStream == null)
            	{
            		// Only a copy made here is closed by this method; a PersistStream passed in
            		// stays open for the caller to close.
            		streamOwned = true;
            		
            		long OriginalPosition = Stream.Position;
					Stream.Seek(0, SeekOrigin.Begin);
					byte[] buf = new byte[Stream.Length];
					Stream.Read(buf, 0, buf.Length);
					Stream.Position = OriginalPosition;
            		
						xmlStream = new Core.Serialization.PersistStream();
						xmlStream.Capacity = buf.Length;
						xmlStream.Write(buf, 0, buf.Length);
            		
						xmlStream.Seek(0, SeekOrigin.Begin);
            	}
            	
            	// Hooked before Load so engine progress during the load reaches FireInitializing.
            	HookEngineEvents();
            	
                if (!(GlobalManager.Instance.AcquisitionSystem is IPersistStreamInit))
                    return;

                ((IPersistStreamInit)GlobalManager.Instance.AcquisitionSystem).Load(xmlStream);
            }
            catch (Exception ex)
            {
            	percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            finally
            {
            	try
            	{
	            	if (streamOwned && xmlStream != null)
	            		xmlStream.Close();
	                
	                UnhookEngineEvents();
	                
	                ConnectionTracer.FireConnectionFinishedEvent(this);
	                // Must be reached on every path, because Open keeps pumping messages until
	                // this event is set. The surrounding catch ensures an earlier failure in this
	                // block only asserts.
	                s_WaitEventHandle.Set();
            	}
            	catch (Exception ex)
            	{
            		percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            	}
            }
        }
		#endregion
		
		#region Private Vars
 
		/// <summary>
		/// Created by Instance on first access.
		/// </summary>
		private static Vwb m_Instance;
		/// <summary>
		/// Exists only during Open, created at its start and disposed in its finally block;
		/// FireInitializing logs only while it is set.
		/// </summary>
		private XmlTools.Logger m_Logger;
		private readonly string m_strLogsDirectory;
		/// <summary>
		/// Total of the last fired progress step, reused for internal progress reports;
		/// FireInitializingFinished sets it to 100.
		/// </summary>
		private int m_iTotalProgressPercentage;
		
        /// <summary>
        /// Replacer of the most recent V3 workbench load, kept until the next one.
        /// </summary>
        private NodeReplacer m_NodeReplacer;

        /// <summary>
        /// Counts loads while statistics are enabled; it numbers the CSV dump of the previous load.
        /// </summary>
        private static int s_LogIndex = 0;

		#endregion
    	
		#region Delegates
		private delegate void UsermodeDelegate(Form Owner, UserMode Mode);
		/// <summary>
		/// Lets GetWorkbenchOptions re-invoke itself on the primary workbook's UI thread.
		/// </summary>
		private delegate Stream StreamDelegate();
		/// <summary>
		/// Lets GetWorkbenchState re-invoke itself with its file name on the primary workbook's UI
		/// thread.
		/// </summary>
		private delegate Stream StreamDelegateFile(string strFileName);
		#endregion
    }
}
