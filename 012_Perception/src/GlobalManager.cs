/*
 * Lazily creates one process-wide instance that builds and holds the application's core managers
 * and exposes them through IProgram and ISettings. These managers are the workbench, acquisition
 * system, data and recording managers, copy jobs and auto-merge handler. The private constructor
 * creates the workbench and RPC server, starts the mainframe connection helper and runs Init, and
 * only then subscribes to recording, storage-group and storage-device events. Recording events
 * drive the active experiment info: a started recording gets the workbench saved into it on a
 * background UI thread while StartManager is blocked, and closing the recording referenced as
 * "active" disposes that info. Storage location and disk-performance changes push the active
 * drive's measured speed into the acquisition system. Dispose tears everything down in a fixed
 * order, finishing with the acquisition, recording and data managers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using Perception.AutoMerge;
using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Controls;
using Perception.Controls.Disk_Performance;
using Perception.Core.Extensions;
using Perception.Dialogs;
using Perception.Dialogs.Threads;
using Perception.ILO.Engine;
using Perception.PluginManager;
using Perception.Processing;
using Perception.Properties;
using Perception.RPC_Callback;
using Perception.RTFormulaDatabase;
using Perception.Win32;
using PerceptionCommon;
using DataSrcManager;
using Resources = Perception.Properties.Resources;

namespace Perception
{
    /// <summary>
    /// The class serves as its own ISettings implementation, so ApplicationSettings returns this
    /// instance.
    /// </summary>
    internal class GlobalManager : IProgram, IDisposable, ISettings
    {
        #region -- members --------------------------------------------------

        /// <summary>
        /// Set only at the very end of Dispose(bool), so a second Dispose call, or the finalizer
        /// after an explicit Dispose, returns at once.
        /// </summary>
        private bool m_bAlreadyDisposed = false;
        private ComponentManager m_ComponentManager;
        private SheetManager m_SheetManager;
        private Workbench m_Workbench;
        private RPC_CallbackManager m_RPCCallbackManager;
        private RTFormulasManager m_RTFormulasManager = null;
        private CtrlAcquisitionSystem m_AcqSystem;
        private IDataManager m_DataManager;
        private RecordingManager m_RecordingManager;
        private RmOpenRecordings m_OpenRecordings;
        private CtrlGroup m_GroupAll;
        private CopyJobsClass m_CopyJobs;
        private Perception.Remoting.RpcServer m_RpcServer;
        /// <summary>
        /// Created on first read of Instance, under m_sLock, and never replaced afterwards.
        /// </summary>
        private static GlobalManager m_Instance = null;
        private static object m_sLock = new object();
        /// <summary>
        /// Starts as Advanced; SetUserMode pushes every change into the acquisition system.
        /// </summary>
        private UserMode m_UserMode = UserMode.Advanced;
        /// <summary>
        /// Register and unregister take m_LockResetCallbackList before touching this list.
        /// </summary>
        private List<Interfaces.IResetCallback> m_lstResetCallback = new List<Interfaces.IResetCallback>();
        private object m_LockResetCallbackList = new object();
        /// <summary>
        /// Describes the experiment the workbench was last loaded from or saved into. It is
        /// replaced in ExperimentLoaded and SaveVwbIntoRecording. CloseActiveOpenExperiment sets it
        /// to null before disposing the old instance.
        /// </summary>
        private ActiveExperimentInfo m_ActiveOpenExperiment = null;
        private StorageDeviceProvider m_StorageDeviceProvider = null;
        private ProblemProviderStartClient _problemProviderStartClient;
        private bool m_bDefinerMode = false;
        /// <summary>
        /// Created once in the constructor; Init and ReInitWorkbench hand it whichever
        /// CopyJobsClass is current.
        /// </summary>
        private readonly AutoMergeHandler m_AutoMergeHandler;
        /// <summary>
        /// Both nullable flags stay null until first read, then cache the license check for the
        /// rest of the process lifetime.
        /// </summary>
        private bool? m_bMacrosAllowed = null;
        private bool? m_bDefinerModeAllowed = null;

        private IPerceptionObjectManager m_ExternalObjectManager;        
        #endregion

        #region -- member functions -----------------------------------------
        // Public Events //////////////////////////////////////////////////////////
        public event UserModeChangeDelegate UserModeChanged;
        public event System.EventHandler ExternalObjectManagerChanged;
        public event EventHandler DefinerModeChanged;
        public event EventHandler<bool> AutoMergeSettingChanged;        
        // Public Properties //////////////////////////////////////////////////////        
        public static GlobalManager Instance
        {
            get
            {
                // The lock means concurrent first reads still produce a single instance; the
                // constructor runs while the lock is held.
                lock (m_sLock)
                {
                    if (m_Instance == null)
                        m_Instance = new GlobalManager();
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// Shows a wait dialog on its own UI thread while the mode switch itself runs on the
        /// calling thread; an unchanged mode returns before any dialog is built.
        /// </summary>
        internal void SetUserModeAndShowWaitDialog(UserMode newMode)
        {
            if (newMode == UserMode)
                return;

            var message = Resources.IDS_SWITCH_USER_MODE_MESSAGE;
            _ = ProgramProvider.Program;

            Image imPerception = null;
            ProgressWaitDialog progressForm = null;
            try
            {
                var threadInfo = new ProgressInfo(false) { Message = message };
                // The 32x32 icon image is disposed by the dialog thread's finally block once
                // ShowDialog returns, not by this method.
                imPerception = ImageHelper.GetResizedImageFromIcon(StandardIcons.Perception, 32, 32);
                progressForm = new ProgressWaitDialog(progressInfo: threadInfo, showCancelButton: true, ileft: imPerception);
                progressForm.Text = Application.ProductName;
                // ShowDialog blocks the thread it runs on, so it gets a separate thread; run here,
                // SetUserMode would wait until the user closed the dialog.
                PerceptionThread.CreateUIThread(() =>
                {
                    try
                    {
                        progressForm.ShowDialog();
                    }
                    catch(Exception exception)
                    {
                        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exception);
                    }
                    finally
                    {
                        imPerception.Dispose();
                        imPerception = null;
                    }
                }, "progressForm.ShowDialog").Start();

                SetUserMode(newMode);
            }
            catch(Exception e)
            {
                // Failures are reported through the assertion helper and not rethrown, so the
                // caller never sees an exception.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }
            finally
            {
                #region -- cleanup thread --
                // The dialog is disposed as soon as SetUserMode has returned or failed.
                if (progressForm != null)
                {
                    progressForm.SafeDispose();
                    progressForm = null;
                }
                #endregion
            }
        }

        public UserMode UserMode
        {
            get { return m_UserMode; }
            // Assigning the property switches mode without the wait dialog.
            set { SetUserMode(value); }
        }


        public void FireUserModeChanged(UserMode oldMode, UserMode newMode)
        {
            if (UserModeChanged != null)
                UserModeChanged(oldMode, newMode);
        }

        /// <summary>
        /// Forwards to the static ApplicationMode, which reads the process environment variable on
        /// each access.
        /// </summary>
        ApplicationMode IProgram.ApplicationMode
        {
            get { return ApplicationMode; }
        }

        public Workbench InternalWorkbench
        {
            get { return m_Workbench; }
        }

        public RecordingManager RecordingManager
        {
            get { return m_RecordingManager; }
        }

        public Perception.Remoting.RpcServer RemotingRpcServer
        {
            get { return m_RpcServer; }
        }

        public CtrlAcquisitionSystem AcquisitionSystem
        {
            get { return m_AcqSystem; }
        }

        public IDataManager DataManager
        {
            get { return m_DataManager; }
        }

        public bool MacrosAllowed
        {
            // True when either the enterprise or the viewer-enterprise option is licensed. The
            // result is cached, so license changes after the first read are not seen.
            get
            {
                if (m_bMacrosAllowed == null)
                {
                    var allowed = SecurityKeyHelper.Instance.OptionAllowed(PerceptionOptions.PackageEnterprise);
                    allowed |= SecurityKeyHelper.Instance.OptionAllowed(PerceptionOptions.PackageViewerEnterprise);
                    m_bMacrosAllowed = allowed;
                }
                return m_bMacrosAllowed.Value;
            }
        }

        public bool DefinerModeAllowed
        {
            // Same license rule as MacrosAllowed, with its own separate cache.
            get
            {
                if (m_bDefinerModeAllowed == null)
                {
                    var allowed = SecurityKeyHelper.Instance.OptionAllowed(PerceptionOptions.PackageEnterprise);
                    allowed |= SecurityKeyHelper.Instance.OptionAllowed(PerceptionOptions.PackageViewerEnterprise);
                    m_bDefinerModeAllowed = allowed;
                }
                return m_bDefinerModeAllowed.Value;
            }
        }

        public AutoMergeHandler AutoMergeHandler => m_AutoMergeHandler;

        public void FireDefinerModeChanged()
        {
            DefinerModeChanged?.Invoke(this, System.EventArgs.Empty);
        }

        private GlobalManager()
        {
            #region -- in design mode, don't init anything --
            // At design time the constructor returns here, leaving every manager field null,
            // including the readonly auto-merge handler.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                return;
            }
            #endregion

            m_Workbench = new Workbench();
            m_RpcServer = Perception.Remoting.RpcServer.Instance;

            MainframeConnectionHelper.Instance.Start();

            m_AutoMergeHandler = new AutoMergeHandler();

            // Init must follow the two assignments above. It passes m_Workbench.PrimaryWorkbook to
            // the new CopyJobsClass and assigns that object to m_AutoMergeHandler.
            Init();

            // These subscriptions rely on Init having created the recording manager; they are
            // undone one by one in Dispose(bool).
            if (m_RecordingManager != null)
            {
                m_OpenRecordings = m_RecordingManager.OpenRecordings;
                m_OpenRecordings.RecordingClosed += new RmOpenRecordings.RecordingClosedDelegate(OpenRecordings_RecordingClosed);
                m_RecordingManager.RecordingClosed += new RecordingManager.RecordingClosedDelegate(m_RecordingManager_RecordingClosed);
                m_RecordingManager.RecordingStarted += new RecordingManager.RecordingStartedDelegate(RecordingManager_RecordingStarted);
                m_RecordingManager.RemoteStorageLocationChanged += new RecordingManager.RemoteStorageLocationChangedDelegate(RecordingManager_RemoteStorageLocationChanged);
                Trace.TraceInformation("Initial recording location: '" + m_RecordingManager.RemoteStorageLocation + "'");

                // Applies the persisted recording settings to the newly created recording manager.
                UpdateStorageFlags();
            }

            if (m_GroupAll != null)
                m_GroupAll.StorageActiveChanged += new CtrlGroup.StorageActiveChangedDelegate(GroupAll_StorageActiveChangedEx);

            m_StorageDeviceProvider = StorageDeviceProvider.Instance;
            if (m_StorageDeviceProvider != null)
                m_StorageDeviceProvider.StorageDevicePerformanceChanged += m_StorageDeviceProvider_StorageDevicePerformanceChanged;

            if (_problemProviderStartClient == null)
                _problemProviderStartClient = new ProblemProviderStartClient(this);

            // Registers the problem provider with StartManager; Dispose(bool) unregisters it.
            StartManager.Instance.RegisterClient(_problemProviderStartClient);
        }


        private void m_StorageDeviceProvider_StorageDevicePerformanceChanged()
        {
            DiskSpeedOrDriveChanged();
        }

        /// <summary>
        /// Looks up the storage device for the current remote storage location and copies its
        /// Performance into AcquisitionSystem.PCDiskSpeed. It does nothing when there is no
        /// recording manager or no device for that location.
        /// </summary>
        private void DiskSpeedOrDriveChanged()
        {
            if (m_RecordingManager == null) return;

            var activeLocation = m_RecordingManager.RemoteStorageLocation;
            var activeDrive = StorageDeviceProvider.Instance.GetStorageDevice(activeLocation);
            if (activeDrive == null) return;
            Instance.AcquisitionSystem.PCDiskSpeed = activeDrive.Performance;
        }

        /// <summary>
        /// Disposes the sheet manager, component manager and copy jobs, clears the workbench and
        /// runs Init again. The event subscriptions made in the constructor are not repeated here.
        /// </summary>
        public void ReInitMembers()
        {
            DisposeMembersInternal();
            // clear last workbench (so that all the sheets are closed and disposed)
            m_Workbench.Clear();

            Init();
        }

        /// <summary>
        /// The old workbench is disposed before the new one is adopted, so the caller must not keep
        /// using it.
        /// </summary>
        public void ReInitWorkbench(Workbench NewWorkbench)
        {
            // first dispose old workbench
            m_Workbench.Dispose();

            // activate new workbench
            m_Workbench = NewWorkbench;
            // Existing copy jobs are only re-parented to the new primary workbook. A new
            // CopyJobsClass is built, and handed to the auto-merge handler, only when the field is
            // null, for example after Dispose(bool) has cleared it.
            if (m_CopyJobs != null)
            {
                // The cast yields null when the primary workbook is not a Form.
                m_CopyJobs.ParentForm = m_Workbench.PrimaryWorkbook as Form;
            }
            else
            {
                m_CopyJobs = new CopyJobsClass(m_Workbench.PrimaryWorkbook as Form,
                m_RecordingManager.CopyJobs);
                m_AutoMergeHandler.CopyJobsClass = m_CopyJobs;
            }
        }

        internal bool ActiveOpenExperimentAvailable()
        {
            // Reading the field once into a local keeps both checks on the same object even if
            // another thread replaces or clears the field in between.
            var ActiveOpenExperiment = m_ActiveOpenExperiment;
            if (ActiveOpenExperiment == null) return false;
            if (!ActiveOpenExperiment.IsValidInfo) return false;
            return true;
        }

        internal bool CanSaveExperiment
        {
            get
            {
                var ActiveOpenExperiment = m_ActiveOpenExperiment;
                if (ActiveOpenExperiment == null) return false;
                return ActiveOpenExperiment.CanSave;
            }
        }

        internal bool CanCloseExperiment
        {
            get
            {
                return ActiveOpenExperimentAvailable();
            }
        }

        /// <summary>
        /// Returns false when no experiment is active; otherwise delegates to the overload below.
        /// </summary>
        public bool SaveActiveOpenExperiment()
        {
            var ActiveOpenExperiment = m_ActiveOpenExperiment;
            if (ActiveOpenExperiment == null) return false;

            return SaveActiveOpenExperiment(ActiveOpenExperiment);
        }

        /// <summary>
        /// Returns true only when SaveInto completes. It returns false when the info is null or
        /// invalid, when the primary workbook is not a Workbook, or when SaveInto throws; that
        /// exception is reported and swallowed.
        /// </summary>
        internal bool SaveActiveOpenExperiment(ActiveExperimentInfo ActiveOpenExperiment)
        {
            if (ActiveOpenExperiment == null) return false;

            var bSaved = false;
            if (!(m_Workbench.PrimaryWorkbook is Workbook)) return bSaved;
            try
            {
                #region -- save it into active experiment --
                if (!ActiveOpenExperiment.IsValidInfo) return bSaved;
                {
                    m_Workbench.SaveInto(
                        ActiveOpenExperiment.Recording,
                        ActiveOpenExperiment.StoreRoot,
                        ActiveOpenExperiment.StoreSystem);
                    bSaved = true;
                }
                #endregion

            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }
            return bSaved;
        }

        /// <summary>
        /// Closes the recording under the reference name "Active" and then drops the active info.
        /// Should that close raise RecordingClosed, the second CloseActiveOpenExperiment call finds
        /// the field already null and does nothing.
        /// </summary>
        public void CloseActiveRecording()
        {
            try
            {
                var ActiveOpenExperiment = m_ActiveOpenExperiment;
                if (ActiveOpenExperiment == null) return;
                if (!ActiveOpenExperiment.IsValidInfo) return;
                m_OpenRecordings.CloseRecording(ActiveOpenExperiment.Recording.Filename, "Active");
                CloseActiveOpenExperiment();
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }
        }

        public bool BlockedOnPendingAutoMerge()
        {
            return m_AutoMergeHandler.BlockedOnPendingAutoMerge();
        }

        private void CloseActiveOpenExperiment()
        {
            var ActiveOpenExperiment = m_ActiveOpenExperiment;
            // The field is cleared before Dispose runs, so later readers see null rather than a
            // disposed info, and repeated calls do nothing.
            m_ActiveOpenExperiment = null;
            if (ActiveOpenExperiment != null)
            {
                ActiveOpenExperiment.Dispose();
                ActiveOpenExperiment = null;
            }
        }

        /// <summary>
        /// Component, sheet, RPC callback and RT formulas managers are fetched as shared instances,
        /// while the acquisition system, data manager, recording manager and copy jobs are created
        /// anew on each call.
        /// </summary>
        private void Init()
        {
            m_ComponentManager = Perception.ComponentManager.Instance;
            m_SheetManager = Perception.SheetManager.Instance;
            m_RPCCallbackManager = Perception.RPC_CallbackManager.Instance;
            m_RTFormulasManager = RTFormulasManager.Instance;
            // The RT formulas manager may be null, in which case it gets no callback manager.
            m_RTFormulasManager?.SetRPCCallBackManager(m_RPCCallbackManager);

            m_AcqSystem = CtrlAcquisitionSystemFactory.Create();
            // m_GroupAll is assigned only when the factory returned an acquisition system, so it
            // can stay null.
            if (m_AcqSystem != null)
                m_GroupAll = m_AcqSystem.Groups.GroupAll;

            m_DataManager = new DataManagerClass();
            m_RecordingManager = RecordingManagerFactory.Create();

            m_CopyJobs = new CopyJobsClass(m_Workbench.PrimaryWorkbook as Form,
                                           m_RecordingManager.CopyJobs);
            m_AutoMergeHandler.CopyJobsClass = m_CopyJobs;
        }

        /// <summary>
        /// Only m_CopyJobs is set to null here; the other two fields keep their disposed objects
        /// until Init reassigns them.
        /// </summary>
        private void DisposeMembersInternal()
        {
            if (m_SheetManager != null)
            {
                m_SheetManager.Dispose();
            }

            if (m_ComponentManager != null)
            {
                m_ComponentManager.Dispose();
            }

            if (m_CopyJobs != null)
            {
                m_CopyJobs.Dispose();
            }
            m_CopyJobs = null;
        }

        /// <summary>
        /// Pushes the converted mode into the acquisition system even when it is unchanged, but
        /// raises UserModeChanged only on a real change. Example: Advanced to Simulator sends
        /// AS_UM_DESIGNER and fires the event.
        /// </summary>
        private void SetUserMode(UserMode Mode)
        {
            var oldMode = m_UserMode;
            m_UserMode = Mode;
            // Goes through Instance.AcquisitionSystem, so the acquisition system must exist when
            // the mode is set.
            Instance.AcquisitionSystem.UserMode = this.ConvertUserMode(Mode);
            if (oldMode != m_UserMode)
                FireUserModeChanged(oldMode, m_UserMode);
        }

        /// <summary>
        /// Switching off is always accepted, but switching on is capped by DefinerModeAllowed. A
        /// request for true without the license becomes false, which equals the current state, so
        /// the method returns without raising the event.
        /// </summary>
        private void SetDefinerMode(bool definerMode)
        {
            if (m_bDefinerMode == definerMode)
                return;

            if (definerMode)
            {
                definerMode = DefinerModeAllowed;
                if (m_bDefinerMode == definerMode)
                    return;
            }

            m_bDefinerMode = definerMode;
            this.FireDefinerModeChanged();
        }

        /// <summary>
        /// Advanced and Simulator both map to AS_UM_DESIGNER; every other UserMode value falls
        /// through to AS_UM_VIEWER.
        /// </summary>
        private CtrlAcquisitionSystemUserMode ConvertUserMode(UserMode Mode)
        {
            var Result = CtrlAcquisitionSystemUserMode.AS_UM_VIEWER;
            switch (Mode)
            {
                case UserMode.Advanced:
                    Result = CtrlAcquisitionSystemUserMode.AS_UM_DESIGNER;
                    break;
                case UserMode.Simulator:
                    Result = CtrlAcquisitionSystemUserMode.AS_UM_DESIGNER;
                    break;
            }
            return Result;
        }

        internal void UpdateStorageLocationPerformanceIfRequired()
        {
            // Uses the recording manager's current remote storage location.
            UpdateStorageLocationPerformanceIfRequired(m_RecordingManager.RemoteStorageLocation);
        }
        /// <summary>
        /// Runs a performance test only when the drive's Performance is NaN, meaning not yet
        /// measured. It then refreshes the acquisition system's disk speed through
        /// DiskSpeedOrDriveChanged, which looks up the current location itself.
        /// </summary>
        private void UpdateStorageLocationPerformanceIfRequired(string Location)
        {
            if (StorageDeviceProvider.Instance == null) return;
            var drive = StorageDeviceProvider.Instance.GetStorageDevice(Location);
            if (drive == null) return;
            if (double.IsNaN(drive.Performance))
            {
                drive.DoPerformanceTest(Location);
            }

            DiskSpeedOrDriveChanged();
        }

        /// <summary>
        /// When storage becomes active, a recovery file is written unless a recovery is still
        /// pending, in which case the existing state is left alone. When storage becomes inactive,
        /// the recovery file is removed.
        /// </summary>
        private void GroupAll_StorageActiveChangedEx(object sender, bool newVal)
        {
            // In this event (called before Hardware is Active), we can be sure that the File Path is set, 
            // since both Workbench._RecoverFile and RecordingManager._StorageLocation use Helper.LocalRecorderPath.
            if (newVal)
            {
				if(Instance.InternalWorkbench.Recoverer.RecoveryRequired)
				{
					return;
				}
                Instance.InternalWorkbench.Recoverer.MakeRecoveryFile();
            }
            else
            {
                Instance.InternalWorkbench.Recoverer.RemoveRecoveryFile();
            }
        }

        /// <summary>
        /// Routes closes reported by the open-recordings list through the same rule as closes from
        /// the recording manager.
        /// </summary>
        void OpenRecordings_RecordingClosed(object sender, string Name, string ReferenceName)
        {
            m_RecordingManager_RecordingClosed(sender, Name, ReferenceName);
        }

        void m_RecordingManager_RecordingClosed(object sender, string Name, string ReferenceName)
        {
        	// Only a reference name equal to "active", ignoring case (for example the "Active"
        	// used by CloseActiveRecording), ends the active experiment; every other close is
        	// ignored.
        	if (0 != string.Compare(ReferenceName, "active", true)) return;
            this.CloseActiveOpenExperiment();
        }

        /// <summary>
        /// Replaces the active experiment info with one built from the open recordings' active
        /// recording. If there is no active recording, the existing info is kept untouched.
        /// </summary>
        internal void ExperimentLoaded()
        {
            #region -- save all recording information --
            RmOpenRecording ActiveRecording = null;
            if (m_OpenRecordings != null)
                ActiveRecording = m_OpenRecordings.ActiveRecording;
            if (ActiveRecording == null) return;

            var oldOpenExperimentInfo = m_ActiveOpenExperiment;
            m_ActiveOpenExperiment = null;
            if (oldOpenExperimentInfo != null)
            {
                oldOpenExperimentInfo.Dispose();
                oldOpenExperimentInfo = null;
            }
            // The as-cast yields null when the recording interface is not an IRecording, and the
            // info is then built from null.
            m_ActiveOpenExperiment = new ActiveExperimentInfo(ActiveRecording.RecordingInterface as RecordingInterface.IRecording);
            #endregion
        }

        void RecordingManager_RemoteStorageLocationChanged(object sender, string OldLocation, string NewLocation)
        {
            // For an ExBox integrated system the first location assignment, where the old location
            // is empty, skips the performance test; every other change goes on to test and update.
            if (AcquisitionSystem.IntegratedSystemType == CtrlIntegratedSystemType.INTEGRATED_SYSTEM_TYPE_EXBOX
                && string.IsNullOrEmpty(OldLocation))
            {
                //we do not show the error message when we connect for the first time (no diskspeed was calculated yet)
                return;
            }
            UpdateStorageLocationPerformanceIfRequired(NewLocation);
        }

        /// <summary>
        /// The new info becomes active before saving and stays active even when
        /// SaveActiveOpenExperiment returns false.
        /// </summary>
        private void SaveVwbIntoRecording(object Recording, object RootStorage, object SystemStorage)
        {
            this.CloseActiveOpenExperiment();
            var newActiveInfo = new ActiveExperimentInfo(Recording as RecordingInterface.IRecording, RootStorage as NSS.INSSStorage, SystemStorage as NSS.INSSStorage);
            m_ActiveOpenExperiment = newActiveInfo;
            SaveActiveOpenExperiment(newActiveInfo);
        }


        /// <summary>
        /// This function is the handler for the system EVENT_START_RECORDING_FOR..., which occurs when an acquisition is complete, and we prepare to save the VWB.
        /// It saves the VWB asynchronously and blocks the system from starting.
        /// </summary>
        void RecordingManager_RecordingStarted(object sender, object Recording, object RootStorage, object SystemStorage)
        {
            // This fresh object is the block token; Unblock must receive the same instance to
            // release the block.
            object objSavingWorkbench = new object();
            ProgramProvider.UpdateThreadCulture();
            StartManager.Instance.Block(objSavingWorkbench, Resources.IDS_SAVING_WORKBENCH);

            ThreadStart starter = () =>
                                  {
                                      SaveVwbIntoRecording(Recording, RootStorage, SystemStorage);
                                      StartManager.Instance.Unblock(objSavingWorkbench);

                                  };

            var thrd = PerceptionThread.CreateUIThread( starter, "Thread_SavingVWB");
            // As a background thread it does not keep the process alive at shutdown.
            thrd.IsBackground = true;
            thrd.Priority = ThreadPriority.AboveNormal;
            thrd.Start();
        }

        #region ** Interfaces.IProgram **
        public Interfaces.IComponentManager ComponentManager
        {
            get { return m_ComponentManager; }
        }

        public ISheetManager SheetManager
        {
            get { return m_SheetManager; }
        }

        public Interfaces.IWorkbench Workbench
        {
            get { return m_Workbench; }
        }

        public Interfaces.IExperiment Experiment
        {
            get { return Perception.Experiment.Instance; }
        }

        public ISettings ApplicationSettings
        {
            get { return this; }
        }

        public System.Globalization.CultureInfo UICulture
        {
            get { return ProgramCulture.UICulture; }
        }

        /// <summary>
        /// A callback already in the list is not added a second time.
        /// </summary>
        public void RegisterResetCallback(Perception.Interfaces.IResetCallback resetCallback)
        {
            lock (m_LockResetCallbackList)
            {
                if (m_lstResetCallback.Contains(resetCallback))
                    return;
                m_lstResetCallback.Add(resetCallback);
            }
        }

        /// <summary>
        /// Returns true only when the callback was registered.
        /// </summary>
        public bool UnregisterResetCallback(Perception.Interfaces.IResetCallback resetCallback)
        {
            bool result = false;
            lock (m_LockResetCallbackList)
            {
                result = m_lstResetCallback.Remove(resetCallback);
            }
            return result;
        }
        /// <summary>
        /// Iterates over a copy of the list, so callbacks can unregister themselves without
        /// breaking the loop. Any callback that throws is unregistered after the loop, so it is
        /// skipped in every later reset, and the exception itself is swallowed.
        /// </summary>
        private void CallResetCallbacks(Action<Interfaces.IResetCallback> methodToCall)
        {
            var callbackList = new ReadOnlyCollection<Interfaces.IResetCallback>(new List<Interfaces.IResetCallback>(m_lstResetCallback));

            var listToDelete = new List<Interfaces.IResetCallback>();
            foreach (var callbackItem in callbackList)
            {
                try
                {
                    methodToCall(callbackItem);
                }
                catch
                {
                    listToDelete.Add(callbackItem);
                }
            }
            foreach (var listItem in listToDelete)
            {
                ((IProgram)this).UnregisterResetCallback(listItem);
            }
        }

        /// <summary>
        /// PreReset and PostReset share the same snapshot and removal rule; a callback that fails
        /// in PreReset gets no PostReset.
        /// </summary>
        internal void PreReset()
        {
            Action<Interfaces.IResetCallback> callback = x => x.PreReset();
            this.CallResetCallbacks(callback);
        }

        internal void PostReset()
        {
            Action<Interfaces.IResetCallback> callback = x => x.PostReset();
            this.CallResetCallbacks(callback);
        }

        #endregion

        /// <summary>
        /// Dispose(false) skips the managed teardown below but still disposes the acquisition
        /// system, recording manager, data manager and RT formulas manager.
        /// </summary>
        ~GlobalManager()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool IsDisposing)
        {
            if (m_bAlreadyDisposed)
                return;
            if (IsDisposing)
            {
                // The active recording is closed before all other recordings are closed and before
                // the hardware is disconnected.
                CloseActiveRecording();
                Misc.CloseRecordings();
                var forceDisconnect = true;
                try
                {
                    // A disconnect failure is reported, and teardown continues regardless.
                    Misc.DisconnectHardware(forceDisconnect, Resources.IDS_MSG_SHUTDOWN_DISCONNECT_HARDWARE);
                }
                catch (Exception ex)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                }

                if (m_AutoMergeHandler != null)  m_AutoMergeHandler.Dispose();

                if (m_Workbench != null)
                {
                    m_Workbench.Dispose();
                }
                m_Workbench = null;

                m_RpcServer.Dispose();
                m_CopyJobs.Dispose();
                m_RpcServer = null;
                m_CopyJobs = null;
                
                StartManager.Instance.UnregisterClient(_problemProviderStartClient);

                // Removes the first entry until none remain, going through the same locked
                // unregister path as external callers.
                while (m_lstResetCallback.Count > 0)
                {
                    ((IProgram)this).UnregisterResetCallback(m_lstResetCallback[0]);
                }

                // A new delegate instance unsubscribes correctly, because delegates compare equal
                // when their target and method match.
                m_OpenRecordings.RecordingClosed -= new RmOpenRecordings.RecordingClosedDelegate(OpenRecordings_RecordingClosed);
                m_RecordingManager.RecordingClosed -= new RecordingManager.RecordingClosedDelegate(m_RecordingManager_RecordingClosed);
                m_RecordingManager.RecordingStarted -= new RecordingManager.RecordingStartedDelegate(RecordingManager_RecordingStarted);
                m_RecordingManager.RemoteStorageLocationChanged -= new RecordingManager.RemoteStorageLocationChangedDelegate(RecordingManager_RemoteStorageLocationChanged);

                if (m_GroupAll != null)
                    m_GroupAll.StorageActiveChanged -= new CtrlGroup.StorageActiveChangedDelegate(GroupAll_StorageActiveChangedEx);

                if (m_StorageDeviceProvider!=null)
                    m_StorageDeviceProvider.StorageDevicePerformanceChanged -= m_StorageDeviceProvider_StorageDevicePerformanceChanged;
            }

            // Runs on both the Dispose and finalizer paths.
            if (m_AcqSystem != null)
            {
                m_AcqSystem.Dispose();
            }
            if (m_RecordingManager != null)
            {
                m_RecordingManager.Dispose();
            }
            // The data manager is torn down if it implements ITearDown, and its COM object is then
            // released.
            var itearDown = m_DataManager as ITearDown;
            if (itearDown != null)
            {
                itearDown.TearDown();
            }
            Misc.ReleaseComObject(m_DataManager);
            m_AcqSystem = null;
            m_GroupAll = null;
            m_DataManager = null;
            m_RecordingManager = null;
            m_RPCCallbackManager = null;
            if (m_RTFormulasManager != null)
            {
                m_RTFormulasManager.Dispose();
                m_RTFormulasManager = null;
            }
            m_bAlreadyDisposed = true;
        }

        /// <summary>
        /// Returns the requested manager cast to T. The result is null when the enum value is not
        /// handled or when the object is not a T.
        /// </summary>
        public T GetManager<T>(Interfaces.ManagerInterfaceType eManager) where T : class
        {
            switch (eManager)
            {
                case Interfaces.ManagerInterfaceType.AutomationProcess:
                    return Processing.AutomationProcess.Instance as T;
                case Interfaces.ManagerInterfaceType.ComponentManager:
                    return m_ComponentManager as T;
                case Interfaces.ManagerInterfaceType.SheetManager:
                    return m_SheetManager as T;
            }
            return default(T);
        }

        internal bool GetSingleFileRecording()
        {
            // Each getter passes its own default to TryGetSetting: true for SingleFileRecording,
            // false for the other flags, and 10 for RolloverInSeconds.
            return Settings.TryGetSetting<bool>("SingleFileRecording", true);
        }

        internal bool GetSplitRecording()
        {
            return Settings.TryGetSetting<bool>("SplitRecording", false);
        }

        internal bool GetUseRollover()
        {
            return Settings.TryGetSetting<bool>("UseContinuousRollover", false);
        }

        internal bool GetSuspendAtStart()
        {
            return Settings.TryGetSetting<bool>("SuspendStorageAtStart", false);
        }

        internal bool GetStoreSettings()
        {
            return Settings.TryGetSetting<bool>("StoreSettings", false);
        }

        internal int GetContinuousRollover()
        {
            return Settings.TryGetSetting<int>("RolloverInSeconds", 10);
        }

        /// <summary>
        /// Starts from the manager's current options, sets or clears each flag from the settings
        /// and writes the result back, leaving unrelated bits as they were. Example: SplitRecording
        /// true and UseContinuousRollover false gives SPLITRECORDINGS set and USEROLLOVER cleared.
        /// </summary>
        internal void UpdateStorageFlags()
        {
            var recMgr = this.RecordingManager;
            if (recMgr != null)
            {
                var recordingOptions = recMgr.CreateRecordingOptions;

                if (this.GetSingleFileRecording())
                {
                    recordingOptions |= RMRecordingOptionFlags.RM_OPTION_SINGLEFILE;
                }
                else
                {
                    recordingOptions &= ~RMRecordingOptionFlags.RM_OPTION_SINGLEFILE;
                }

                if (this.GetSplitRecording())
                {
                    if (this.GetUseRollover()) recordingOptions |= RMRecordingOptionFlags.RM_OPTION_USEROLLOVER;
                    else recordingOptions &= ~RMRecordingOptionFlags.RM_OPTION_USEROLLOVER;

                    recordingOptions |= RMRecordingOptionFlags.RM_OPTION_SPLITRECORDINGS;
                }
                else
                {
                    // Split recordings and rollover are cleared whenever split recording is off,
                    // whatever UseContinuousRollover says.
                    recordingOptions &= ~(RMRecordingOptionFlags.RM_OPTION_USEROLLOVER | RMRecordingOptionFlags.RM_OPTION_SPLITRECORDINGS);
                }

                if (this.GetSuspendAtStart())
                {
                    recordingOptions |= RMRecordingOptionFlags.RM_OPTION_STOREOFFATSTART;
                }
                else
                {
                    recordingOptions &= ~RMRecordingOptionFlags.RM_OPTION_STOREOFFATSTART;
                }

                if (this.GetStoreSettings())
                {
                    recordingOptions |= RMRecordingOptionFlags.RM_OPTION_STORESETTINGSINVWB;
                }
                else
                {
                    recordingOptions &= ~RMRecordingOptionFlags.RM_OPTION_STORESETTINGSINVWB;
                }

                recMgr.CreateRecordingOptions = recordingOptions;

                // The rollover seconds are written even when split recording is off.
                recMgr.ContinuousRollover = this.GetContinuousRollover();
            }
        }

        /// <summary>
        /// The flag is not stored here. The mainframe folders are checked first, and subscribers
        /// are then told the new value.
        /// </summary>
        internal void SetAutoMerge(bool autoMerge)
        {
            m_AutoMergeHandler.CheckForMainframeFolders();
            AutoMergeSettingChanged?.Invoke(this, autoMerge);
        }

        public ApplicationSettingsBase Settings
        {
            get { return Perception.Properties.Settings.Default; }
        }

        public Dictionary<string, ISettingsControl> SettingControls
        {
            // Always null; no settings controls are provided.
            get { return null; }
        }
        internal static ApplicationMode ApplicationMode
        {
            get
            {
                // The mode lives in a process-level environment variable. A missing or non-numeric
                // value leaves TryParse's result at 0, so ApplicationMode 0 is returned.
                var modeString = Environment.GetEnvironmentVariable("PERCEPTION_APPLICATION_MODE",
                    EnvironmentVariableTarget.Process);

                int mode = 0;
                int.TryParse(modeString, out mode);

                return (ApplicationMode)mode;
            }
            set
            {
                // Stored as the integer value's decimal text, so the getter can parse it back.
                var modeString = ((int)value).ToString();
                Environment.SetEnvironmentVariable("PERCEPTION_APPLICATION_MODE", modeString,
                    EnvironmentVariableTarget.Process);
            }
        }

        public IPerceptionObjectManager ExternalObjectManager
        {
            get
            {
                return m_ExternalObjectManager;
            }
            set
            {
                // ExternalObjectManagerChanged fires only when a different reference is assigned.
                if (m_ExternalObjectManager == value) return;
                m_ExternalObjectManager = value;
                if (ExternalObjectManagerChanged != null) ExternalObjectManagerChanged(this, System.EventArgs.Empty);
            }
        }

        public IRPC_CallbackManager RPC_CallbackManager => m_RPCCallbackManager;

        public Interfaces.IRestrictionsManager RestrictionsManager => Perception.PerceptionObjectManager.Instance.RestrictionsObjectManager;

        public bool DefinerMode
        {
            get => m_bDefinerMode;
            // Goes through SetDefinerMode, so enabling is subject to DefinerModeAllowed.
            internal set => SetDefinerMode(value);
        }

        #endregion

    }
}
