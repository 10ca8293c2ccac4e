using System;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Security;

using Perception.XmlTools;
using Perception.ILO.Engine;
using Perception.Processing;

namespace Perception
{
    /// <summary>
    /// Answers remote get, set and command requests and registers itself with the callback manager
    /// when constructed. Results are handed back through object values, so callers must match the
    /// numeric codes used here.
    /// </summary>
    class RPCHandlers : Perception.RPC_Callback.IRPC_CallbackHandler
    {
        int m_CurrentWindowState;

        public RPCHandlers(RPC_CallbackManager manager)
        {
            manager.RegisterHandler(this);
        }

        /// <summary>The items GetItem and SetItem answer.</summary>
        public System.Collections.Generic.IEnumerable<PerceptionCommon.RPC_CallBackItem> SupportedItems => new[]
        {
            PerceptionCommon.RPC_CallBackItem.ActiveSheet, PerceptionCommon.RPC_CallBackItem.CountOfSheets, PerceptionCommon.RPC_CallBackItem.SheetName,
            PerceptionCommon.RPC_CallBackItem.IsProcessingEnabled, PerceptionCommon.RPC_CallBackItem.CurrentVWB, PerceptionCommon.RPC_CallBackItem.WindowState,
            PerceptionCommon.RPC_CallBackItem.SilentMode, PerceptionCommon.RPC_CallBackItem.ArchiveFolder,
        };

        /// <summary>The commands PerformCommand carries out.</summary>
        public System.Collections.Generic.IEnumerable<PerceptionCommon.RPC_CallBackCommand> SupportedCommands => new[]
        {
            PerceptionCommon.RPC_CallBackCommand.LoadExpTabase, PerceptionCommon.RPC_CallBackCommand.LoadNomMWBase,
            PerceptionCommon.RPC_CallBackCommand.SaveExpTab, PerceptionCommon.RPC_CallBackCommand.SaveNomMwBase,
        };

        /// <summary>
        /// The part that actually sets the Window state
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        private PerceptionCommon.RPC_CallbackResult SetWindowState(object Value)
        {
            // Only integer values are accepted; a boxed 2 arrives as Int32, a 64-bit remote
            // integer as Int64.
            if(!(Value is Int64 || Value is Int32)) return PerceptionCommon.RPC_CallbackResult.Failed;

            // Make sure to execute these commands on the correct workbook
            Workbook workb = GlobalManager.Instance.InternalWorkbench.ActiveWorkbook as Workbook;
            // Re-enters itself on the UI thread of the active workbook and returns the result from
            // there; Invoke blocks until it completes.
            if (workb.InvokeRequired) { return (PerceptionCommon.RPC_CallbackResult) workb.Invoke(new SingleObject(SetWindowState), new object[] { Value }); }

            // 0 shows, 1 hides, 2 minimises, 3 maximises; any other number changes nothing but
            // still returns Ok.
            int state = Convert.ToInt32(Value);

            // Applies the state to every workbook in the workbench, not only the active one.
            foreach(IWorkbook candidateWorkbook in GlobalManager.Instance.InternalWorkbench)
            {
                Workbook curWorkbook = candidateWorkbook as Workbook;

                if (curWorkbook != null)
                {
                    if (state == 0) // Show
                    {
                        curWorkbook.Show();
                        curWorkbook.WindowState = FormWindowState.Normal;
                    }
                    else if (state == 1) // Hide
                    {
                        curWorkbook.Hide();
                        curWorkbook.WindowState = FormWindowState.Normal;
                    }
                    else if (state == 2) // Minimize
                    {
                        curWorkbook.Show();
                        curWorkbook.WindowState = FormWindowState.Minimized;
                    }
                    else if (state == 3) // Maximize
                    {
                        curWorkbook.Show();
                        curWorkbook.WindowState = FormWindowState.Maximized;
                    }
                }
            }

            return PerceptionCommon.RPC_CallbackResult.Ok;
        }

        /// <summary>
        /// The part that actually sets the silent mode
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        private PerceptionCommon.RPC_CallbackResult SetSilentMode(object Value)
        {
            try
            {
                Common.ProgramProvider.SilentMode = Convert.ToBoolean(Value);
                return PerceptionCommon.RPC_CallbackResult.Ok;
            }
		    catch(Exception ec)
		    {
			    Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ec);
			    return PerceptionCommon.RPC_CallbackResult.Failed;
		    }
        }
        /// <summary>
        /// The part that actually gets the silent mode
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        private PerceptionCommon.RPC_CallbackResult GetSilentMode(out object Value)
        {
            Value = false;
            try { Value = Common.ProgramProvider.SilentMode; return PerceptionCommon.RPC_CallbackResult.Ok; }
		    catch(Exception ec)
		    {
			    Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ec);
			    return PerceptionCommon.RPC_CallbackResult.Failed;
		    }
        }

        /// <summary>
        /// The part that actually gets the Window state
        /// </summary>
        /// <param name="Value"></param>
        private PerceptionCommon.RPC_CallbackResult GetWindowState(out object Value)
        {
            // Left as 1 if no active workbook is found and Failed is returned.
            Value = 1;

            /// Get the attached workbook
            Workbook workb = GlobalManager.Instance.InternalWorkbench.ActiveWorkbook as Workbook;
            if (workb == null) return PerceptionCommon.RPC_CallbackResult.Failed;
            // RetreiveWindowState writes m_CurrentWindowState; Invoke (not BeginInvoke) is used so
            // the value is ready before it is read below.
            if (workb.InvokeRequired)
            {
                /// Make sure we execute everything on the Workbook thread, and wait for it to process
                workb.Invoke(new MethodInvoker(RetreiveWindowState));
            }else
            {
                RetreiveWindowState();
            }

            Value = m_CurrentWindowState;
            
            return PerceptionCommon.RPC_CallbackResult.Ok;
        }

        /// <summary>
        /// Retreive the state of the window
        /// </summary>
        private void RetreiveWindowState()
        {
            // Hidden is the result when there is no workbook, or when it is neither maximised,
            // minimised nor visible.
            m_CurrentWindowState = (int)WindowState.Hidden;

            Workbook workb = GlobalManager.Instance.InternalWorkbench.ActiveWorkbook as Workbook;
            if (workb == null) return;
            
            if (workb.WindowState == FormWindowState.Maximized) { m_CurrentWindowState = (int)WindowState.Maximized; }
            else if (workb.WindowState == FormWindowState.Minimized) { m_CurrentWindowState = (int)WindowState.Minimized; }
            else if (true == workb.Visible) { m_CurrentWindowState = (int)WindowState.Normal; }
        }

        /// <summary>
        /// Get Sheet Name By Index
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        private PerceptionCommon.RPC_CallbackResult GetSheetName( ref object Value)
        {
            // The index is checked against the sheet count, so an out-of-range index returns
            // Failed instead of throwing.
            if (!(Value is int || Value is Int64)) return PerceptionCommon.RPC_CallbackResult.Failed;

            int index = Convert.ToInt32(Value);

            if (index < 0 || index >= SheetManager.Instance.Count)
                return PerceptionCommon.RPC_CallbackResult.Failed;

            Value = SheetManager.Instance[index].UserName;
            return PerceptionCommon.RPC_CallbackResult.Ok;
        }

        /// <summary>
        /// Get the number of sheets
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        private PerceptionCommon.RPC_CallbackResult GetSheetCount(out object Value)
        {
            Value = SheetManager.Instance.Count;
            return PerceptionCommon.RPC_CallbackResult.Ok;
        }

        /// <summary>
        /// Get Sheet By Name
        /// </summary>
        /// <param name="SheetUserName"></param>
        /// <returns></returns>
        private Sheets.ISheet GetSheetByName(string SheetUserName)
        {
            // Linear search; with duplicate user names the first match wins, and the comparison is
            // case-sensitive.
            for (int i = 0; i < SheetManager.Instance.Count; ++i)
            {
                Sheets.ISheet sheet = SheetManager.Instance[i];

                if(sheet.UserName == SheetUserName)
                    return sheet;
            }

            return null;
        }

        /// <summary>
        /// Set Active Sheet By Name
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        private PerceptionCommon.RPC_CallbackResult SetActivesheet(object Value)
        {
            PerceptionCommon.RPC_CallbackResult retVal = PerceptionCommon.RPC_CallbackResult.Failed;

            // String is parameter value
            string SheetUserName = Value as string;
            // Only non-empty strings are accepted; any other value type fails.
            if (string.IsNullOrEmpty(SheetUserName))
                return retVal; //Not string set this as 2 as "Error" when gettin out

            Sheets.ISheet activeSheet = GetSheetByName(SheetUserName);
            if (activeSheet == null)
                return retVal;//No sheet found for this name, return error

            GlobalManager.Instance.InternalWorkbench.ActivateCorrectSheet(activeSheet);
            return PerceptionCommon.RPC_CallbackResult.Ok;
        }

        /// <summary>
        /// Get the name of the Active Sheet
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        private PerceptionCommon.RPC_CallbackResult GetActiveSheet(out object Value)
        {
            // Default value is null
            Value = null;
            // Default result is error
            PerceptionCommon.RPC_CallbackResult retVal = PerceptionCommon.RPC_CallbackResult.Failed;

            if (GlobalManager.Instance == null) return retVal;

            Workbench workbench = GlobalManager.Instance.InternalWorkbench;
            if (workbench == null) return retVal;

            IWorkbook workbook = workbench.ActiveWorkbook;
            if (workbook == null) return retVal;

            Sheets.ISheet activeSheet = workbook.ActiveSheet;
            if (activeSheet == null) return retVal;

            Value = activeSheet.UserName;
            return PerceptionCommon.RPC_CallbackResult.Ok;
        }
        /// <summary>
        /// Get Processing Enabled setting 
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        private PerceptionCommon.RPC_CallbackResult GetAutomationEnabled(out object Value)
        {
            // Holds the action-list lock so the Enabled flag is read consistently with other users
            // of the list.
            using (new ActionListLock(Processing.ActionListManager.Instance.RecordingAutomatedProcessingActions))
            {
                // Reported as 0 or -1 (true in the remote convention), not as a boolean.
                Value = 0; //0 if not enabled, else -1

                if (Processing.ActionListManager.Instance.RecordingAutomatedProcessingActions.Enabled)
                    Value = -1;

                return PerceptionCommon.RPC_CallbackResult.Ok;
            }
        }

        /// <summary>
        /// Set processing enabled in Perception 
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        private PerceptionCommon.RPC_CallbackResult SetAutomationEnabled(object Value)
        {
            using (new ActionListLock(Processing.ActionListManager.Instance.RecordingAutomatedProcessingActions))
            {
                // Any non-zero integer enables processing.
                if (!(Value is int || Value is Int64)) return PerceptionCommon.RPC_CallbackResult.Failed;

                // 0 non-zero is parameter value
                if (Convert.ToInt64(Value) == 0)
                    Processing.ActionListManager.Instance.RecordingAutomatedProcessingActions.Enabled = false;
                else
                    Processing.ActionListManager.Instance.RecordingAutomatedProcessingActions.Enabled = true;

                return PerceptionCommon.RPC_CallbackResult.Ok;
            }
        }

        private bool IsWritable(string path)
        {
            // Checks declared code-access permission for writing to the path; it does not check
            // file-system access rights.
            PermissionSet permSet = new PermissionSet(System.Security.Permissions.PermissionState.None);
            System.Security.Permissions.FileIOPermission writePermission = new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.Write, path);
            permSet.AddPermission(writePermission);
            return permSet.IsSubsetOf(AppDomain.CurrentDomain.PermissionSet);
        }
        private void CheckPerformanceIfNeeded(string path)
        {
            // Check to see if this drive has already been tested, if not, test.
            Perception.Controls.Disk_Performance.StorageDeviceProvider provider = Perception.Controls.Disk_Performance.StorageDeviceProvider.Instance;
            if (provider == null) return;
            Perception.Controls.Disk_Performance.StorageDevice dev = provider.GetStorageDevice(path);
            if (dev == null) return; // There's nothing we can test if we don't know what the device is.
            // NaN marks a device whose performance has not been measured yet, so each drive is
            // tested only once.
            if (double.IsNaN(dev.Performance))
            {
                dev.DoPerformanceTest(path);
            }
        }
        private bool CheckPath( string path)
        {
            if (IsWritable(path))
            {
                // Creates the folder when it is missing; an exception from creating it reaches the
                // SetItem catch and becomes Failed.
                if (!Directory.Exists(path))
                    System.IO.Directory.CreateDirectory(path);

                return true;
            }

            return false;
        }

        private PerceptionCommon.RPC_CallbackResult SetArchiveFolder(object value)
        {
            string folder = value as string;
            if (string.IsNullOrEmpty(folder)) return PerceptionCommon.RPC_CallbackResult.Failed;
            RecordingManager rtmgr = Perception.ILO.Engine.RecordingManagerFactory.Create();
            if (rtmgr == null) return PerceptionCommon.RPC_CallbackResult.Failed;

            string oldFolder = rtmgr.RemoteStorageLocation;

            // An unchanged folder returns Ok without checking the path or running the performance
            // test.
            if (oldFolder == folder) return PerceptionCommon.RPC_CallbackResult.Ok; // No change

            if (!CheckPath(folder)) 
                return PerceptionCommon.RPC_CallbackResult.Failed;

            rtmgr.RemoteStorageLocation = folder;

            // Reads the value back: if the recording manager did not take the new folder, Failed
            // is returned.
            if (rtmgr.RemoteStorageLocation != oldFolder)
            {
                // Test it if we haven't yet
                CheckPerformanceIfNeeded(folder);
                return PerceptionCommon.RPC_CallbackResult.Ok;
            }

            return PerceptionCommon.RPC_CallbackResult.Failed;
        }

        private PerceptionCommon.RPC_CallbackResult GetArchiveFolder(out object value)
        {
            RecordingManager rtmgr = Perception.ILO.Engine.RecordingManagerFactory.Create();
            value = rtmgr.RemoteStorageLocation;  
            return PerceptionCommon.RPC_CallbackResult.Ok;
        }

        private PerceptionCommon.RPC_CallbackResult GetCurrentVWB(out object Value)
        {
            Value = GlobalManager.Instance.Workbench.CurrentVwb;
            return PerceptionCommon.RPC_CallbackResult.Ok;
        }

        /// <summary>
        /// Shared between the command methods and the progress thread; it holds 0/-1 after a save
        /// and an EntryType during a load, so only one command should run at a time.
        /// </summary>
        object m_objCommandResult = null;

        // Huge pain in the behind to make sure that we have this from the same thread.
        private PerceptionCommon.RPC_CallbackResult SaveVWB( ref object Value)
        {
            try
            {
                // Force onto the right thread if we're not already
                Workbook workb = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook;
                // Invoke blocks until the save finishes on the UI thread, so m_objCommandResult is
                // set by the time it is read.
                if (workb.InvokeRequired)
                {
                    // We want to invoke to the correct thread, but ignore the result I think.
                    // the pain comes from the difference between BeginInvoke and Invoke.  With Invoke we can actually wait for the thread operation to complete.
                    workb.Invoke(new System.Threading.WaitCallback(this.SaveVWB), new object[]{Value});
                }
                else
                {
                    // Easy case.
                    SaveVWB(Value);
                }
                // Returns 0 on success or -1 if the save threw; the RPC result itself is Ok in
                // both cases.
                Value = m_objCommandResult;
                return PerceptionCommon.RPC_CallbackResult.Ok;
            }
            catch(Exception ec)
            {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ec);
                return PerceptionCommon.RPC_CallbackResult.Failed;
            }
        }

        private void SaveVWB(object Value)
        {
            // Set this to 0 always, as this is just an async call, if it fails, the Value will be set to -1 before the Callback is returned to the client.
            m_objCommandResult = 0;
            try
            {
                string oc_fileName = (string)Value;

                // A value that is not a string makes the cast throw, and that is reported as -1.
                GlobalManager.Instance.InternalWorkbench.SaveAs(oc_fileName);

                return;
            }
            catch (Exception ec)
            {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ec);
                m_objCommandResult = -1;
            }
        }

        /// <summary>
        /// Cleared by the InitializingFinished handler to stop the progress thread.
        /// </summary>
        private bool m_bListen = true;

        /// <summary>
        /// Signalled by the progress thread once its handlers are attached.
        /// </summary>
        private System.Threading.ManualResetEvent m_ListenerReady = new System.Threading.ManualResetEvent(false);

        // Huge pain in the behind to make sure that we have this from the same thread.
        private PerceptionCommon.RPC_CallbackResult SaveSettings(ref object Value)
        {
            try
            {
                // Force onto the right thread if we're not already
                Workbook workb = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook;
                if (workb.InvokeRequired)
                {
                    // We want to invoke to the correct thread, but ignore the result I think.
                    // the pain comes from the difference between BeginInvoke and Invoke.  With Invoke we can actually wait for the thread operation to complete.
                    workb.Invoke(new System.Threading.WaitCallback(this.SaveSettings), new object[]{Value});
                }
                else
                {
                    // Easy case.
                    SaveSettings(Value);
                }
                Value = m_objCommandResult;
		        return PerceptionCommon.RPC_CallbackResult.Ok;
            }
            catch(Exception ec)
            {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ec);
                return PerceptionCommon.RPC_CallbackResult.Failed;
            }
        }

        private void SaveSettings(object Value)
        {
            // The cast comes before the try, so a value that is not a string reaches the outer
            // catch on the calling thread and makes the command return Failed.
            string oc_fileName = (string)Value;

            // Set this to 0 always, as this is just an async call, if it fails, the Value will be set to -1 before the Callback is returned to the client.
            m_objCommandResult = 0;
            try
            {
                Vwb.Instance.SaveAs(oc_fileName, NssRegion.Settings);
            }
            catch (Exception ec)
            {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ec);
                m_objCommandResult = -1;
            }
        }

        private PerceptionCommon.RPC_CallbackResult LoadVWB(ref object Value)
        {
            bool oldBatch = Common.ProgramProvider.SilentMode;

            try
            {
                // Start a thread to wait for feedback on the loading from VWB
                System.Threading.Thread thd = new System.Threading.Thread(new System.Threading.ThreadStart(ListenToVWBLoadProgress_Thread));
                
                // Set before the thread starts so a value left false by an earlier load does not
                // end it at once.
                m_bListen = true;
                
                thd.Name = "RPCHandler_LoadVWB";
                m_ListenerReady.Reset();
                thd.Start();
                m_ListenerReady.WaitOne();
                /// Turn on batch mode for this load
                Common.ProgramProvider.SilentMode = true;
                /// Load the file -- WARNING -- invoke or begin invoke here -- In the next step, we can get this from the Vwb objects directly.
                LoadVWB(Value);

                ///  Wait for the thread to exit before returning
                while (thd.IsAlive)
                {
                    System.Threading.Thread.Sleep(50);
                }

                // The listener starts at Success and only moves to Failure or Warning, so the
                // mapping gives 0, -1001 or -1002.
                XmlTools.Enumerations.EntryType loadResult = (XmlTools.Enumerations.EntryType)m_objCommandResult;
                if (loadResult == XmlTools.Enumerations.EntryType.Success)
                {
                    Value = 0; // Value of 0 if the workbench is successfully created.
                }
                else if (loadResult == XmlTools.Enumerations.EntryType.Error)
                {
                    Value = -1001; // Value of -1001 if the workbook fails to be loaded.
                }
                else
                {
                    Value = -1002; // Value of -1002 if the workbook loads with warnings.
                }

                return PerceptionCommon.RPC_CallbackResult.Ok;
            }
            catch(Exception ec)
            {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ec);
                return PerceptionCommon.RPC_CallbackResult.Failed;
            }
            finally
            {
                // Restores the caller's silent mode even when the load throws.
                Common.ProgramProvider.SilentMode = oldBatch;
            }
        }

        private void LoadVWB(object Value)
        {
            string oc_fileName = (string)Value;
            GlobalManager.Instance.InternalWorkbench.Open(oc_fileName);
        }

        private PerceptionCommon.RPC_CallbackResult LoadSettings(ref object Value)
        {
            bool oldBatch = Common.ProgramProvider.SilentMode;

            try
            {
                // Start a thread to wait for feedback on the loading from VWB
                System.Threading.Thread thd = new System.Threading.Thread(new System.Threading.ThreadStart(ListenToVWBLoadProgress_Thread));

                m_bListen = true;

                thd.Name = "RPCHandlers_LoadSettings";
                m_ListenerReady.Reset();
                thd.Start();
                m_ListenerReady.WaitOne();
                /// Turn on batch mode for this load
                Common.ProgramProvider.SilentMode = true;
                /// Load the file -- WARNING -- invoke or begin invoke here -- In the next step, we can get this from the Vwb objects directly.
                LoadSettings(Value);

                ///  Wait for the thread to exit before returning
                while (thd.IsAlive)
                {
                    System.Threading.Thread.Sleep(50);
                }

                XmlTools.Enumerations.EntryType loadResult = (XmlTools.Enumerations.EntryType)m_objCommandResult;
                if (loadResult == XmlTools.Enumerations.EntryType.Success)
                {
                    Value = 0; // Value of 0 if the workbench is successfully created.
                }
                else if (loadResult == XmlTools.Enumerations.EntryType.Error)
                {
                    Value = -1001; // Value of -1001 if the workbook fails to be loaded.
                }
                else
                {
                    Value = -1002; // Value of -1002 if the workbook loads with warnings.
                }

                return PerceptionCommon.RPC_CallbackResult.Ok;
            }
            catch(Exception ec)
            {
                Perception.Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ec);
                return PerceptionCommon.RPC_CallbackResult.Failed;
            }
            finally
            {
                Common.ProgramProvider.SilentMode = oldBatch;
            }

        }

        private void LoadSettings(object Value)
        {
            string oc_fileName = (string)Value;
            // Loads only the Settings region of the file.
            Vwb.Instance.Open(oc_fileName, NssRegion.Settings, false, true);
        }

        /// <summary>
        /// Collects load progress events into m_objCommandResult until loading reports it has
        /// finished, then unhooks its handlers.
        /// </summary>
        private void ListenToVWBLoadProgress_Thread()
        {
            Perception.Win32.percLib32.PERCRegisterThreadName("ListenToVWBLoadProgress");

            // Set to success from the beginning.
            m_objCommandResult = XmlTools.Enumerations.EntryType.Success;

            Vwb.Instance.Initializing += new EventHandler<ProgressEventArgs>(Vwb_Loading);
            Vwb.Instance.InitializingFinished += new EventHandler(Vwb_Loading_Done);
            m_ListenerReady.Set();

            while (m_bListen)
            {
                System.Threading.Thread.Sleep(10);
            }

            // A new delegate over the same method removes the earlier subscription, as delegates
            // compare by target and method.
            Vwb.Instance.Initializing -= new EventHandler<ProgressEventArgs>(Vwb_Loading);
            Vwb.Instance.InitializingFinished -= new EventHandler(Vwb_Loading_Done);

            Perception.Win32.percLib32.PERCUnregisterThreadName();
        }

        private void Vwb_Loading_Done(object sender, EventArgs e)
        {
            // Stop watching for progress.
            m_bListen = false;
        }

        private void Vwb_Loading(object sender, ProgressEventArgs e)
        {
            switch (e.EntryType)
            {
                case XmlTools.Enumerations.EntryType.Error:
                    // Only the first problem counts: after a Failure or Warning is recorded, later
                    // entries leave it unchanged.
                    if (((XmlTools.Enumerations.EntryType)m_objCommandResult == XmlTools.Enumerations.EntryType.Success))
                    {
                        // Set result code to error if we haven't set any errors yet.
                        m_objCommandResult = XmlTools.Enumerations.EntryType.Error;
                    }

                    break;
                case XmlTools.Enumerations.EntryType.Warning:
                    if (((XmlTools.Enumerations.EntryType)m_objCommandResult == XmlTools.Enumerations.EntryType.Success))
                    {
                        // Set the result code to warning only if we haven't any errors yet.
                        m_objCommandResult = XmlTools.Enumerations.EntryType.Warning;
                    }

                    break;

            }
        }

        /// <summary>
        /// Exceptions from any getter become Failed; unknown items return ItemNotFound.
        /// </summary>
        public PerceptionCommon.RPC_CallbackResult GetItem(PerceptionCommon.RPC_CallBackItem item, ref object value)
        {
            try
            {
                switch (item)
                {
                    case PerceptionCommon.RPC_CallBackItem.ActiveSheet:
                        return GetActiveSheet(out value);
                    case PerceptionCommon.RPC_CallBackItem.CountOfSheets:
                        return GetSheetCount(out value);
                    case PerceptionCommon.RPC_CallBackItem.SheetName:
                        return GetSheetName(ref value);
                    case PerceptionCommon.RPC_CallBackItem.IsProcessingEnabled:
                        return GetAutomationEnabled(out value);
                    case PerceptionCommon.RPC_CallBackItem.CurrentVWB:
                        return GetCurrentVWB(out value);
                    case PerceptionCommon.RPC_CallBackItem.WindowState:
                        return GetWindowState(out value);
                    case PerceptionCommon.RPC_CallBackItem.SilentMode:
                        return GetSilentMode(out value);
                    case PerceptionCommon.RPC_CallBackItem.ArchiveFolder:
                        return GetArchiveFolder(out value);
                    default:
                        return PerceptionCommon.RPC_CallbackResult.ItemNotFound;
                }
            }
            catch
            {
                return PerceptionCommon.RPC_CallbackResult.Failed;
            }
        }

        public PerceptionCommon.RPC_CallbackResult SetItem(PerceptionCommon.RPC_CallBackItem item, object value)
        {
            try
            {
                switch (item)
                {
                    case PerceptionCommon.RPC_CallBackItem.ActiveSheet:
                        return SetActivesheet(value);
                    case PerceptionCommon.RPC_CallBackItem.IsProcessingEnabled:
                        return SetAutomationEnabled(value);
                    case PerceptionCommon.RPC_CallBackItem.WindowState:
                        return SetWindowState(value);
                    case PerceptionCommon.RPC_CallBackItem.SilentMode:
                        return SetSilentMode(value);
                    case PerceptionCommon.RPC_CallBackItem.ArchiveFolder:
                        return SetArchiveFolder(value);
                    default:
                        return PerceptionCommon.RPC_CallbackResult.ItemNotFound;
                }
            }
            catch
            {
                return PerceptionCommon.RPC_CallbackResult.Failed;
            }
        }

        /// <summary>
        /// These four commands load or save the workbench or settings file named by value and
        /// return a numeric status in value.
        /// </summary>
        public PerceptionCommon.RPC_CallbackResult PerformCommand(PerceptionCommon.RPC_CallBackCommand command, ref object value)
        {
            try
            {
                switch (command)
                {
                    case PerceptionCommon.RPC_CallBackCommand.LoadExpTabase:
                        return LoadSettings(ref value);
                    case PerceptionCommon.RPC_CallBackCommand.LoadNomMWBase:
                        return LoadVWB(ref value);
                    case PerceptionCommon.RPC_CallBackCommand.SaveExpTab:
                        return SaveSettings(ref value);
                    case PerceptionCommon.RPC_CallBackCommand.SaveNomMwBase:
                        return SaveVWB(ref value);
                    default:
                        return PerceptionCommon.RPC_CallbackResult.ItemNotFound;
                }
            }
            catch
            {
                return PerceptionCommon.RPC_CallbackResult.Failed;
            }
        }

        private delegate PerceptionCommon.RPC_CallbackResult SingleObject(object Value);
    }
}
