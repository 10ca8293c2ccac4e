/*
 * Drives automated processing of new recordings from a single shared instance. It listens to
 * acquisition-state changes and to the recording manager's recording-started event, and feeds both
 * into a small state machine guarded by one lock. It then starts processing on the primary
 * workbook, either as soon as a recording is created or after acquisition has returned to idle,
 * depending on the configured start moment. Both event handlers ignore events while no primary
 * Workbook exists. The instance is created on first access to Instance, which hooks the events,
 * and Dispose or DisposeInstance unhooks them.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using Perception.Processing;
using Perception.Common;
using Perception.Common.ExtensionMethods;
using System.ComponentModel;
using Perception.Controls.ValueLogger;
using Perception.Win32;

namespace Perception
{
    internal class DataAutomation : IDisposable
    {
        /// <summary>
        /// Data Automation start condition settings 
        /// </summary>
        enum DataAutomationStartCondition
        {
            Off,
            AtStart,
            AtStop
        }

        /// <summary>
        /// Recording means acquisition has started, and RecordingCreated means the
        /// recording-started event has arrived. WaitForStop waits for acquisition to return to
        /// idle, and RecordingIdleWaitingForCreated means acquisition went idle before the
        /// recording-started event arrived.
        /// </summary>
        enum RecordingAutomationState
        {
            Idle,
            Recording,
            RecordingCreated,
            WaitForStop,
            RecordingIdleWaitingForCreated
        }

        private IAcquisitionSystem _acquisitionSetup;


        /// <summary>
        /// Current machine state, Idle at first. It is read and written only by GotoState and its
        /// per-state helpers, which run under m_Lock.
        /// </summary>
        private RecordingAutomationState m_eState;
        private object m_Lock = new object();

        #region DataAutomation Instance
        private static object m_sLock = new object();
        private static DataAutomation s_Instance = null;
        /// <summary>
        /// Double-checked locking on m_sLock creates the instance once. The first access runs the
        /// constructor, which loads actions and hooks events, so an exception thrown there reaches
        /// the caller of Instance.
        /// </summary>
        internal static DataAutomation Instance
        {
            get
            {
                // Thread safe singleton
                if (null == s_Instance)
                {
                    lock (m_sLock)
                    {
                        if(null == s_Instance)
                            s_Instance = new DataAutomation();
                    }
                }
                return s_Instance;
            }
        }

        #endregion

        /// <summary>
        /// Constructor. Only instantiated from the DataAutomation singleton.
        /// </summary>
        private DataAutomation()
        {
            // load all predefined actions
            AutomationManager.Instance.Start();
            // A failure here is not caught and leaves no instance. Only the controls assembly
            // below is optional; its load failure is asserted and traced.
            AutomationManager.Instance.LoadAssembly(typeof(AutomationManager).Assembly.Location);

            string perceptionAssembly = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Perception.Controls.dll");

            try
            {
                AutomationManager.Instance.LoadAssembly(perceptionAssembly);
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                Trace.TraceError("Couldn't load custom actions from Perception.Controls.dll");
            }

            _acquisitionSetup = GlobalManager.Instance.AcquisitionSystem.AcquisitionSystem;
            // Acquisition state changes reach OnAcquisitionStateChanged. Dispose unhooks them by
            // passing a new delegate over the same instance and method.
            Perception.Core.Property.PropertyChanged.HookPropertyChanged(_acquisitionSetup, new PropertyChangedEventHandler(OnAcquisitionStateChanged));
            if (GlobalManager.Instance.RecordingManager != null)
                ValueLogger.Instance.FileName = GlobalManager.Instance.RecordingManager.RecordingUserName + ".XML";
            //clear the settings to make sure they are not loaded for next start
            RestoreDefaultSettings();

            var recordingManager = GlobalManager.Instance.RecordingManager;
            // RecordingStarted is hooked only when a recording manager exists at construction
            // time. Dispose reads the manager again to unhook.
            if (recordingManager != null) recordingManager.RecordingStarted += RecordingManager_RecordingStarted;
        }

        /// <summary>
        /// Start automation after recording
        /// </summary>
        private void StartAutomation()
        {
            // With processing disabled or no known start moment nothing is scheduled. Otherwise
            // processing is passed to the workbook's InvokeOnUI.
            if(GetStartCondition() == DataAutomationStartCondition.Off)
                return;
            try
            {
                var workBook = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook;

                if(workBook == null)
                {
                    Trace.TraceError("DataAutomation::StartAutomation no workbook");
                    return;
                }

                Trace.TraceInformation("DataAutomation::StartAutomation");

                workBook.InvokeOnUI(() =>
                    {
                        AutomationProcess.StartRecordingAutomatedProcessing(workBook);
                        Trace.TraceInformation("DataAutomation::StartAutomation completed");
                        GCSupport.CollectOnIdle();
                    });
            }
            catch (Exception ex)
            {
                // Errors while scheduling are asserted and traced, not rethrown, so the event
                // handler that called this keeps running.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                Trace.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// Get current start condition
        /// </summary>
        /// <returns>Return current start condition</returns>
        private DataAutomationStartCondition GetStartCondition()
        {
            // AfterRecordingStarted maps to AtStart and AfterRecordingCompleted to AtStop.
            // Disabled processing, or any other moment, gives Off.
            if (AutomationProcess.IsRecordingAutomatedProcessingEnabled())
            {
                switch (AutomationProcess.RecordingAutomatedProcessingStartMoment())
                {
                    case RecordingStartMoment.AfterRecordingStarted:
                        return DataAutomationStartCondition.AtStart;
                    case RecordingStartMoment.AfterRecordingCompleted:
                        return DataAutomationStartCondition.AtStop;
                    default:
                        return DataAutomationStartCondition.Off;
                }
            }

            return DataAutomationStartCondition.Off;
        }

        /// <summary>
        /// Restore default settings
        /// </summary>
        private void RestoreDefaultSettings()
        {
            try
            {
                var prop = Properties.Settings.Default.Properties["DataAutomation_Settings"];
                if (prop == null) return;
                // The default value is converted to the setting's type and read as a string; a
                // non-string result becomes null before it is saved. Any failure is asserted and
                // swallowed.
                string defaultValue = Convert.ChangeType(prop.DefaultValue, prop.PropertyType) as string;
                Properties.Settings.Default.DataAutomation_Settings = defaultValue;

                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        /// <summary>
        /// Recording Manager has new recording
        /// </summary>
        private void RecordingManager_RecordingStarted(object sender, object Recording, object RootStorage, object SystemStorage)
        {
            // m_Lock serialises this handler with acquisition-state changes, so each event is
            // applied to the state machine in full before the next one.
            lock (m_Lock)
            {
                var mainWB = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook;

                if (mainWB == null)
                    return;                        
                GotoState(RecordingAutomationState.RecordingCreated);
            }
        }

        /// <summary>
        /// Acquisition system state has changed
        /// </summary>
        private void OnAcquisitionStateChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only AcquisitionState changes matter. Acquiring requests Recording and Idle requests
            // Idle, while Completed, Interrupted, Failed and Unknown leave the machine unchanged.
            if (e.PropertyName != "AcquisitionState")
                return;

            var newState = _acquisitionSetup.AcquisitionState;

            lock (m_Lock)
            {
                var mainWB = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook;

                if (mainWB == null)
                    return;

                switch (newState)
                {
                    case CtrlAcquisitionState.Idle:
                        GotoState(RecordingAutomationState.Idle);
                        break;
                    case CtrlAcquisitionState.Acquiring:
                        GotoState(RecordingAutomationState.Recording);
                        break;
                    case CtrlAcquisitionState.Completed:
                    case CtrlAcquisitionState.Interrupted:
                    case CtrlAcquisitionState.Failed:
                    case CtrlAcquisitionState.Unknown:                        
                        break;
                }
            }
        }

        /// <summary>
        /// Switch Data Automation state machine to new state
        /// </summary>
        /// <param name="newState">New state to set. Might not be actual state if current logic decides to switch state without new change in acquisition system state.</param>
        private void GotoState(RecordingAutomationState newState)
        {
            // A request only proposes a state, and the helper for the current state decides
            // whether and how to move. When the start condition is Off the machine is forced to
            // Idle, so nothing starts while processing is disabled.
            if(GetStartCondition() == DataAutomationStartCondition.Off)
            {
                //set state to Idle without complicated processing
                m_eState = RecordingAutomationState.Idle;
                return;
            }
            switch (m_eState)
            {
                case RecordingAutomationState.Idle:
                    IdleGotoState(newState);
                    break;
                case RecordingAutomationState.Recording:
                    RecordingGotoState(newState);
                    break;
                case RecordingAutomationState.RecordingCreated:
                    RecordingCreatedGotoState(newState);
                    break;
                case RecordingAutomationState.WaitForStop:
                    WaitForStopGotoState(newState);
                    break;
                case RecordingAutomationState.RecordingIdleWaitingForCreated:
                    RecordingIdleWaitingForCreatedGotoState(newState);
                    break;
            }
        }

        /// <summary>
        /// Switch to new state when the current state is WaitForStop
        /// </summary>
        /// <param name="newState"></param>
        private void WaitForStopGotoState(RecordingAutomationState newState)
        {
            // Only Idle ends the wait: acquisition has stopped, so the AtStop case starts
            // processing here. Other requests are ignored.
            if (newState != RecordingAutomationState.Idle)
                return;
            m_eState = newState;
            StartAutomation();
        }

        /// <summary>
        /// Switch to new state when the current state is RecordingIdleWaitingForCreated
        /// </summary>
        /// <param name="newState"></param>
        private void RecordingIdleWaitingForCreatedGotoState(RecordingAutomationState newState)
        {
            // Acquisition went idle before the recording-started event, so the late
            // RecordingCreated is replayed as if from Idle, and then Idle is requested. With
            // AtStop the states run RecordingIdleWaitingForCreated, RecordingCreated, WaitForStop,
            // then Idle, and processing starts at that last step. With AtStart processing starts
            // at once and the Idle request returns the machine to Idle.
            switch (newState)
            {
                case RecordingAutomationState.RecordingCreated:
                    IdleGotoState(RecordingAutomationState.RecordingCreated);
                    GotoState(RecordingAutomationState.Idle);
                    break;
            }
        }

        /// <summary>
        /// Switch to new state when the current state is RecordingCreated
        /// </summary>
        /// <param name="newState"></param>
        private void RecordingCreatedGotoState(RecordingAutomationState newState)
        {
            // From RecordingCreated only WaitForStop or Idle are accepted. With AtStart an Idle
            // request closes the cycle, and a repeated Acquiring or recording-started event is
            // ignored.
            switch (newState)
            {
                case RecordingAutomationState.WaitForStop:
                case RecordingAutomationState.Idle:
                    m_eState = newState;
                    break;
            }
        }

        /// <summary>
        /// Switch to new state when the current state is Recording
        /// </summary>
        /// <param name="newState"></param>
        private void RecordingGotoState(RecordingAutomationState newState)
        {
            // If acquisition stops before the recording is created, Idle is turned into a
            // RecordingIdleWaitingForCreated request, which the next case stores. On
            // RecordingCreated, AtStart starts processing now and AtStop moves on to WaitForStop.
            switch (newState)
            {
                case RecordingAutomationState.Idle:
                    GotoState(RecordingAutomationState.RecordingIdleWaitingForCreated);
                    break;
                case RecordingAutomationState.Recording:
                case RecordingAutomationState.RecordingIdleWaitingForCreated:
                    m_eState = newState;
                    break;
                case RecordingAutomationState.RecordingCreated:
                    m_eState = newState;
                    if (GetStartCondition() == DataAutomationStartCondition.AtStart)
                        StartAutomation();
                    else
                        GotoState(RecordingAutomationState.WaitForStop);
                    break;
            }
        }

        /// <summary>
        /// Switch to new state when the current state is Idle
        /// </summary>
        /// <param name="newState"></param>
        private void IdleGotoState(RecordingAutomationState newState)
        {
            // From Idle, Acquiring moves to Recording. A recording-started event with no Acquiring
            // before it is handled like the Recording case: processing starts now for AtStart, or
            // waits for the stop for AtStop. The usual AtStop order is Idle, Recording,
            // RecordingCreated, WaitForStop, then Idle with processing started.
            switch (newState)
            {
                case RecordingAutomationState.Idle:
                case RecordingAutomationState.Recording:
                    m_eState = newState;
                    break;
                case RecordingAutomationState.RecordingCreated:
                    m_eState = newState;
                    if (GetStartCondition() == DataAutomationStartCondition.AtStart)
                        StartAutomation();
                    else
                        GotoState(RecordingAutomationState.WaitForStop);
                    break;
            }
        }

        /// <summary>
        /// Unhooks both event subscriptions and suppresses the finalizer. Call it once, because a
        /// second call asserts.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool m_bDisposed = false;
        /// <summary>
        /// Runs under m_sLock, the same lock used by Instance creation and DisposeInstance.
        /// Handlers are unhooked only on an explicit dispose; from the finalizer only the flag is
        /// set.
        /// </summary>
        private void Dispose(bool disposing)
        {
            lock (m_sLock)
            {
                percLib32.PERC_ASSERT(!m_bDisposed, "DataAutomation object already disposed!", percLib32.PercSeverity.Expected);
                if (false == m_bDisposed)
                {
                    if (disposing)
                    {
                        Perception.Core.Property.PropertyChanged.UnhookPropertyChanged(_acquisitionSetup, new PropertyChangedEventHandler(OnAcquisitionStateChanged));

                        var recordingManager = GlobalManager.Instance.RecordingManager;
                        if (recordingManager != null) recordingManager.RecordingStarted -= RecordingManager_RecordingStarted;
                    }
                }
                m_bDisposed = true;
            }
        }

        /// <summary>
        /// Runs only when Dispose was never called, and reports that as an assertion failure.
        /// </summary>
        ~DataAutomation()
        {
            Dispose(false);
            percLib32.PERC_ASSERT_FAILURE_MSG("DataAutomation object not explicitly disposed!");
        }

        /// <summary>
        /// maintaining static function, for thread safe disposal of the singleton instance.
        /// </summary>
        public static void DisposeInstance()
        {
            // Does nothing when Instance was never accessed.
            lock (m_sLock)
            {
                if(s_Instance != null)
                    s_Instance.Dispose();
            }
        }
    }
}
