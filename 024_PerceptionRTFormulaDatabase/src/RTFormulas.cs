/*
 * Keeps the ordered, one-based list of real-time formula lines for one mainframe. It loads that
 * list from the mainframe wrapper and pushes clears and deployments back. It also turns mainframe
 * callbacks into line, error, deployment and problem events. Edits are bracketed by
 * StartFormulaUpdate and EndFormulaUpdate; while that nesting counter is above zero, renumbering
 * and publish-limit checks only set flags, and the outermost EndFormulaUpdate runs
 * UpdateAndDeployNodesInMainframe, which applies queued formula changes, replays those flags and
 * deploys nodes. SupressEvents nests in the same way, buffering line ranges, node statuses and a
 * full resync until its count drops back to zero. The full initialization, which clears mainframe
 * nodes and hooks field bus and CAN-out settings, runs only while acquisition is idle; otherwise
 * the sheet is only read back and the acquisition state handler reruns Initialize later.
 */
using Perception.Common;
using Perception.ILO.Engine;
using Perception.ILO.Interops.Engine;
using Perception.Interfaces;
using Perception.Interfaces.RTFormulas;
using Perception.RTFormulaDatabase.Properties;
using Perception.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;

namespace Perception.RTFormulaDatabase
{
    /// <summary>
    /// collection of all RTFormulas
    /// </summary>
    [Serializable]
    public class RTFormulas : ISerializable, System.Collections.IEnumerable, IDisposable, _ICtrlRTFormulaDBEvents, IProblemProvider, IProblemProviderOwner, IFormulas
    {
        /// <summary>
        /// Lower bound on the list length: ValidateEndOfList pads m_Formulas with empty formulas
        /// until it holds at least this many, so a fresh or cleared collection shows 20 lines and
        /// deleting lines never leaves fewer than 20.
        /// </summary>
        private const int MIN_FORMULA_COUNT = 20;
        /// <summary>
        /// Progress of initialization: Busy means the sheet was only read while acquisition was not
        /// idle, Idle means the full initialization ran; only Idle counts as initialized.
        /// </summary>
        enum InitState
        {
            Unitialized,
            Busy,
            Idle
        }

        /// <summary>
        /// The setter raises InitializationChanged only when the Idle/not-Idle outcome flips; for
        /// example Unitialized to Busy raises nothing, while Busy to Idle raises it with true.
        /// </summary>
        InitState InitializationState
        {
            get { return _initializationState; }
            set
            {
                var oldState = Initializated;
                _initializationState = value;
                var newState = Initializated;
                if (oldState != newState)
                {
                    if (InitializationChanged != null)
                        InitializationChanged(this, newState);
                }
            }
        }

        /// <summary>
        /// True only in the Idle state; Busy still reads as not initialized.
        /// </summary>
        public bool Initializated
        {
            get
            {
                return _initializationState == InitState.Idle;
            }
        }

        internal delegate void VoidDelegate();
        /// <summary>
        /// Event will be thrown whenever a line is changed
        /// </summary>
        public event RTLinesChangedEvent LinesChanged;
        public event RTLinesChangedEvent LinesPropertiesChanged;
        public event RTErrorStatusChangedEvent ErrorStatusChanged;
        public event RTDeploymentFinishedEvent FormulasDeploymentFinished;
        public event RTBooleanEvent InitializationChanged;

        /// <summary>
        /// Event will be thrown whenever the free storage space information has changed
        /// </summary>
        public event RTStorageInfoChangedEvent StorageInfoChanged;

        /// <summary>
        /// Event will be thrown whenever a parse error is found or remove after earlier parse error has been resolved
        /// </summary>
        public event RTBooleanEvent ParseErrorChanged;

        /// <summary>
        /// Event will be thrown whenever a parse warning is found or remove after earlier parse warning has been resolved
        /// </summary>
        public event RTBooleanEvent ParseWarningChanged;
        internal List<RTFormula> m_Formulas; //include Non_system_formulas and use this line when serialization
        internal List<RTFormula> m_SystemFormulas = new List<RTFormula>(); //just result in output record of tools and can not be modified by user
        /// <summary>
        /// Serializes Initialize so the second state test and the initialization itself are done by
        /// one caller at a time.
        /// </summary>
        private object m_Lock = new object();
        /// <summary>
        /// Guards m_Formulas; readers take a copy under it through GetRTFormulas instead of
        /// iterating the live list.
        /// </summary>
        private object m_FormulasLock = new object();
        /// <summary>
        /// Post-incremented by GenerateFormulaID, so the first ID issued is 10001, then 10002 and
        /// so on.
        /// </summary>
        private int m_NextFormulaID = 10001;
        private Perception.ILO.Engine.ProblemContainer m_ProblemContainer = null;
        private IRTFormulaDBWrapper m_Mainframe;
        private InitState _initializationState = InitState.Unitialized;
        private CtrlMainFrame _mainframe;
        private CtrlNonAcqModule _CANOutAdapter;
        private IRTFSourcesManaged m_Sources;
        private IProblemProviderOwner m_ProblemProviderParent = null;
        private CtrlRTFormulaDBDeploymentReason? m_DeploymentReasonSupressed = null;
        private CtrlRTFormulaDBResult? m_DeploymentStatusSupressed = null;
        /// <summary>
        /// Number of DeployNodes calls whose formulaChange completion has not arrived yet;
        /// RTFDBDeploymentFinished raises the public event for that reason only when it drops back
        /// to zero.
        /// </summary>
        private int m_DeploymentCounter = 0;
        /// <summary>
        /// Nesting depth of StartFormulaUpdate/EndFormulaUpdate pairs, guarded by
        /// m_NrOfFormulaUpdatesBusyLock; while above zero the deferred checks only record flags.
        /// </summary>
        private int m_NrOfFormulaUpdatesBusy = 0;
        private object m_NrOfFormulaUpdatesBusyLock = new object();
        /// <summary>
        /// Set when the pending update must end with a node deployment; nested EndFormulaUpdate
        /// calls and channel updates OR into it, and DeployNodes clears it.
        /// </summary>
        private bool m_bDeployNodes = false;
        /// <summary>
        /// True while UpdateAndDeployNodesInMainframe runs its loop; a second entry only sets
        /// m_bUpdateAndDeployAgain, so the running loop takes another pass.
        /// </summary>
        private bool m_bUpdating = false;
        private bool m_bUpdateAndDeployAgain = false;
        /// <summary>
        /// Queued per-formula changes, guarded by m_DeployLock and consumed as a snapshot by each
        /// pass of the update loop.
        /// </summary>
        private List<RTFormula.FormulaChanges> m_lstFormulasToUpdate = new List<RTFormula.FormulaChanges>();
        private CtrlRTFormulaDBResult m_DeploymentStatus = CtrlRTFormulaDBResult.ok;
        private object m_DeployLock = new object();
        /// <summary>
        /// Cached on the first lookup made while a mainframe is known; null means not looked up
        /// yet.
        /// </summary>
        private bool? m_EtherCATCardAvailable = null;
        private bool? m_CANOutAdapterAvailable = null;
        private bool m_PublishToEtherCATAllowed = true;
        private bool m_PublishToCANAllowed = true;
        private bool m_PublishToGENDAQAPIAllowed = true;
        private bool m_PublishToXCPonEthernetAllowed = true;
        /// <summary>
        /// Field bus mode last accepted by CheckMaxAllowedEtherCATOutputs; while null,
        /// PublishToEtherCATAllowedInternal returns the current flag unchanged.
        /// </summary>
        private CtrlFieldBusConfigurationMode? m_EtherCATConfigMode = null;
        /// <summary>
        /// Each DuringUpdate flag records a check asked for while an update was busy; the update
        /// loop clears it and runs the check.
        /// </summary>
        private bool m_bCheckPublishToEtherCATAllowedDuringUpdate = false;
        private bool m_bCheckPublishToCANAllowedDuringUpdate = false;
        private bool m_bCheckPublishToGENDAQAPIAllowedDuringUpdate = false;
        private bool m_bCheckPublishToXCPonEthernetAllowedDuringUpdate = false;
        private bool m_bOutOfSync = false;
        private bool m_bCheckFunctionParameterDeploymentDuringUpdate = false;
        private bool m_bErrorStatusUpdateChangedDuringUpdate = false;
        private bool m_bRenumberEtherCATIndexesDuringUpdate = false;
        private bool m_bRenumberCANMessageIndexesDuringUpdate = false;
        private bool m_bDisposing = false;
        private bool m_bDisposed = false;
        private LineChangedInfo m_LineChangedInfo = null;
        private LineChangedInfo m_LinePropertiesChangedInfo = null;
        private object m_objSupress = new object();
        /// <summary>
        /// Nesting depth of SupressEvents; line events and node statuses are buffered while it is
        /// non-zero.
        /// </summary>
        private int m_nSupressCounter = 0;
        /// <summary>
        /// Set when the mainframe cleared all text lines during suppression; the final
        /// SupressEvents(false) then resyncs instead of firing the buffered ranges.
        /// </summary>
        private bool m_bTextLinesCleared = false;
        /// <summary>
        /// Latest deployment status per node id received while events were suppressed, replayed by
        /// ProcessDeferedDeploymentStatus.
        /// </summary>
        private Dictionary<int, NodeStatus> m_dicNodesDeferedDeploymentStatus = new Dictionary<int, NodeStatus>();
        private List<IProblemProvider> m_lstLocalProviders = new List<IProblemProvider>();
        private bool _parseError = false;
        private bool _parseWarning = false;

        private IAcquisitionState m_AcquisitionState = null;
        /// <summary>
        /// Constructor
        /// </summary>
        internal RTFormulas(IRTFormulaDBWrapper mf, IRTFSourcesManaged sources, IProblemProviderOwner parentProblemProviderOwner = null, IAcquisitionState acqState = null)
        {
            // Assigned before the list exists; OutOfSync starts false and ok keeps it false, so no
            // DeploymentFinished call happens here.
            DeploymentStatus = CtrlRTFormulaDBResult.ok;
            m_Formulas = null;

            m_Mainframe = mf;
            m_Sources = sources;
            m_AcquisitionState = acqState;
            if (m_AcquisitionState == null) { m_AcquisitionState = new RTFDBAcquisitionStateTracker(mf); }

            // Outside idle acquisition the initialization is postponed: OnAcquisitionStateChanged
            // runs Initialize once the state turns idle. The constructor itself never calls
            // Initialize.
            if (!IsIdle)
                m_AcquisitionState.AcquisitionStateChanged += OnAcquisitionStateChanged;

            m_ProblemContainer = new ProblemContainer(this, "RTFormulas");
            m_ProblemProviderParent = parentProblemProviderOwner;
            if (m_ProblemProviderParent != null)
                m_ProblemProviderParent.AddChildProblemProvider(this);

            UpdatePerformanceManager.EndDeferUpdates += UpdatePerformanceManager_EndDeferUpdates;
            // Clear creates m_Formulas and fills it with MIN_FORMULA_COUNT empty, hooked formulas,
            // so the indexer and Count work before initialization.
            Clear();
        }

        /// <summary>
        /// Ignores changes to any state but idle; on the first idle state it unsubscribes, so this
        /// handler triggers Initialize once.
        /// </summary>
        private void OnAcquisitionStateChanged(AcquisitionState newState)
        {
            if (!IsIdle)
                return;

            m_AcquisitionState.AcquisitionStateChanged -= OnAcquisitionStateChanged;
            Initialize();
        }

        /// <summary>
        /// Double-checked test: the outer check skips the lock once initialized, and the check
        /// under m_Lock stops two callers from both initializing. Idle acquisition runs the full
        /// load and ends in Idle; NotIdle only reads the sheet and ends in Busy, so a later call
        /// still runs the full load. Any other acquisition state leaves the state as it was.
        /// </summary>
        public void Initialize()
        {
            var acqState = AcquisitionState.Idle;
            if (m_AcquisitionState != null)
                acqState = m_AcquisitionState.CurrentState;

            if (InitializationState != InitState.Idle)
            {
                lock (m_Lock)
                {
                    if (InitializationState != InitState.Idle)
                    {
                        switch (acqState)
                        {
                            case AcquisitionState.Idle:
                                InitializeRTFDB(true);
                                InitializationState = InitState.Idle;
                                break;
                            case AcquisitionState.NotIdle:
                                InitializeRTFDB(false);
                                InitializationState = InitState.Busy;
                                break;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Same test as Initializated.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return InitializationState == InitState.Idle;
            }
        }

        /// <summary>
        /// A missing acquisition state source counts as idle.
        /// </summary>
        internal bool IsIdle
        {
            get
            {
                var acqState = AcquisitionState.Idle;
                if (m_AcquisitionState != null)
                    acqState = m_AcquisitionState.CurrentState;

                return acqState == AcquisitionState.Idle;
            }
        }

        public IRTFormulaDBWrapper MainFrame
        {
            get { return m_Mainframe; }
        }

        internal IRTFSourcesManaged Sources
        { get { return m_Sources; } }

        /// <summary>
        /// Hands out one ID per call, starting at 10001.
        /// </summary>
        internal int GenerateFormulaID()
        {
            return m_NextFormulaID++;
        }



        /// <summary>
        /// Each call must be matched by one EndFormulaUpdate; the last matching call performs the
        /// deferred work.
        /// </summary>
        public void StartFormulaUpdate()
        {
            lock (m_NrOfFormulaUpdatesBusyLock)
            { m_NrOfFormulaUpdatesBusy++; }

        }

        /// <summary>
        /// Read by the deferred checks to decide whether to act now or just set their DuringUpdate
        /// flag.
        /// </summary>
        internal bool FormulaUpdateBusy
        {
            get
            {
                lock (m_NrOfFormulaUpdatesBusyLock)
                { return m_NrOfFormulaUpdatesBusy > 0; }
            }
        }

        public void EndFormulaUpdate(bool deployNodes = false)
        {
            EndFormulaUpdate(deployNodes, null);
        }

        /// <summary>
        /// A FormulaChanges object already queued is removed and added again, so each object
        /// appears once and moves to the end of the queue.
        /// </summary>
        internal void EndFormulaUpdate(bool bDeployNodes, RTFormula.FormulaChanges formulaSettings = null)
        {
            lock (m_DeployLock)
            {
                if (formulaSettings != null)
                {
                    if (m_lstFormulasToUpdate.Contains(formulaSettings))
                        m_lstFormulasToUpdate.Remove(formulaSettings);
                    m_lstFormulasToUpdate.Add(formulaSettings);
                }
            }

            // Only the call that brings the counter back to zero falls through to
            // UpdateAndDeployNodesInMainframe; inner calls just fold their request into
            // m_bDeployNodes. Example: two nested starts, the inner end with true and the outer
            // end with false give one update pass that deploys.
            lock (m_NrOfFormulaUpdatesBusyLock)
            {
                percLib32.PERC_ASSERT(m_NrOfFormulaUpdatesBusy > 0, string.Format("Unexpected EndDeploymentToMainframe method call"), percLib32.PercSeverity.PERC_SEVERITY_CRITICAL);
                if (m_NrOfFormulaUpdatesBusy > 0)
                {
                    m_NrOfFormulaUpdatesBusy--;
                    m_bDeployNodes |= bDeployNodes;
                    if (m_NrOfFormulaUpdatesBusy > 0)
                        return;
                }
            }
            UpdateAndDeployNodesInMainframe();
        }

        /// <summary>
        /// Runs the deferred work of a finished update. One thread runs the loop at a time; a
        /// concurrent caller sets m_bUpdateAndDeployAgain and returns, and the running loop then
        /// takes another pass over the changes queued meanwhile.
        /// </summary>
        private void UpdateAndDeployNodesInMainframe()
        {
            ReadOnlyCollection<RTFormula.FormulaChanges> formulaChanges;
            lock (m_DeployLock)
            {
                if (m_bUpdating)
                {
                    m_bUpdateAndDeployAgain = true;
                    return;
                }
                m_bUpdating = true;
                // Snapshot and clear under the lock, so formulas queued during this pass wait for
                // the next one.
                formulaChanges = new ReadOnlyCollection<RTFormula.FormulaChanges>(new List<RTFormula.FormulaChanges>(m_lstFormulasToUpdate));
                m_lstFormulasToUpdate.Clear();
            }
            bool bContinue = true;
            while (bContinue)
            {
                foreach (var changes in formulaChanges)
                {
                    if (changes.Formula != null)
                    {
                        // A disposed formula always forces a deployment; a channel update forces
                        // one only when PerformUpdateChannel returns true. Formulas already
                        // disposing are skipped.
                        if (changes.DisposeFormula == true)
                        {
                            changes.Formula.Dispose(false);
                            m_bDeployNodes = true;
                        }
                        else if (!changes.Formula.IsDisposedOrDisposing)
                        {
                            if (changes.UpdateChannel)
                                m_bDeployNodes |= changes.Formula.PerformUpdateChannel();
                            if (changes.ScalarValue != null)
                                changes.Formula.PerformSetScalarValue(changes.ScalarValue.Value);
                        }
                    }
                }


                // The update counter has dropped to zero by now, so these checks do their work
                // instead of deferring; each flag is cleared before its check so the check can
                // raise it again for a later pass.
                if (m_bRenumberEtherCATIndexesDuringUpdate)
                {
                    m_bRenumberEtherCATIndexesDuringUpdate = false;
                    RenumberEtherCATIndexes();
                }
                if (m_bRenumberCANMessageIndexesDuringUpdate)
                {
                    m_bRenumberCANMessageIndexesDuringUpdate = false;
                    RenumberCANMessageIndexes();
                }

                if (m_bCheckPublishToEtherCATAllowedDuringUpdate)
                {
                    m_bCheckPublishToEtherCATAllowedDuringUpdate = false;
                    CheckPublishToEtherCATAllowed();
                }

                if (m_bCheckPublishToCANAllowedDuringUpdate)
                {
                    m_bCheckPublishToCANAllowedDuringUpdate = false;
                    CheckPublishToCANAllowed();
                }

                if (m_bCheckPublishToGENDAQAPIAllowedDuringUpdate)
                {
                    m_bCheckPublishToGENDAQAPIAllowedDuringUpdate = false;
                    CheckPublishToGENDAQAPIAllowed();
                }

                if (m_bCheckPublishToXCPonEthernetAllowedDuringUpdate)
                {
                    m_bCheckPublishToXCPonEthernetAllowedDuringUpdate = false;
                    CheckPublishToXCPonEthernetAllowed();
                }

                if (m_bCheckFunctionParameterDeploymentDuringUpdate)
                {
                    m_bCheckFunctionParameterDeploymentDuringUpdate = false;
                    CheckFunctionParameterDeployment();
                }

                if (m_bErrorStatusUpdateChangedDuringUpdate)
                {
                    m_bErrorStatusUpdateChangedDuringUpdate = false;
                    CheckParseErrorAndWarning();
                }

                // Deployment is skipped when another pass is already pending, because that pass
                // deploys with the newer changes; m_bDeployNodes stays set for it.
                if (m_bDeployNodes)
                {
                    bool bDoDeploy = false;
                    lock (m_DeployLock)
                    { bDoDeploy = !m_bUpdateAndDeployAgain; }
                    if (bDoDeploy)
                        DeployNodes();
                }
                else
                {
                    // Without a deployment, a completion that RTFDBDeploymentFinished held back
                    // during the update is replayed now, with the public event fired.
                    CtrlRTFormulaDBDeploymentReason? deploymentReasonSupressed = null;
                    CtrlRTFormulaDBResult? deploymentStatusSupressed = null;
                    lock (m_objSupress)
                    {
                        deploymentReasonSupressed = m_DeploymentReasonSupressed;
                        m_DeploymentReasonSupressed = null;
                        deploymentStatusSupressed = m_DeploymentStatusSupressed;
                        m_DeploymentStatusSupressed = null;
                    }
                    if (deploymentReasonSupressed != null && deploymentStatusSupressed != null)
                        DeploymentFinished(deploymentReasonSupressed.Value, deploymentStatusSupressed.Value, true);
                }

                // Ends the loop or starts another pass with a fresh snapshot; m_bUpdating is reset
                // in the same lock, so no request can slip between the test and the reset.
                lock (m_DeployLock)
                {
                    bContinue = m_bUpdateAndDeployAgain;
                    m_bUpdateAndDeployAgain = false;
                    if (bContinue)
                    {
                        formulaChanges = new ReadOnlyCollection<RTFormula.FormulaChanges>(new List<RTFormula.FormulaChanges>(m_lstFormulasToUpdate));
                        m_lstFormulasToUpdate.Clear();
                    }
                    else
                        m_bUpdating = false;
                }
            }
        }

        /// <summary>
        /// Does nothing once disposing or while acquisition is not idle. A held-back completion is
        /// discarded, the counter is raised so the matching formulaChange completion can be
        /// matched, and the returned status becomes DeploymentStatus.
        /// </summary>
        internal void DeployNodes()
        {
            if (DisposedOrDisposing) { return; }
            if (!IsIdle) { return; }
            
            lock (m_objSupress)
            {
                m_DeploymentReasonSupressed = null;
                m_DeploymentStatusSupressed = null;
            }

            m_bDeployNodes = false;
            Interlocked.Increment(ref m_DeploymentCounter);
            var status = MainFrame.DeployNodes();
            DeploymentStatus = status;
        }

        /// <summary>
        /// The getter reports deploymentFailed when the stored status is ok but OutOfSync was set
        /// directly, as by a failed ClearAll. The setter keeps OutOfSync equal to status != ok; if
        /// that flips OutOfSync, its setter calls DeploymentFinished, which assigns the same status
        /// again and stops because OutOfSync no longer changes. Example: setting nok after ok
        /// raises one outOfSyncMode completion.
        /// </summary>
        public CtrlRTFormulaDBResult DeploymentStatus
        {
            get
            {
                if (OutOfSync && m_DeploymentStatus == CtrlRTFormulaDBResult.ok)
                    return CtrlRTFormulaDBResult.deploymentFailed;
                return m_DeploymentStatus;
            }
            private set
            {
                m_DeploymentStatus = value;
                OutOfSync = m_DeploymentStatus != CtrlRTFormulaDBResult.ok;
            }
        }

        private void InvokeMTA(VoidDelegate target)
        {
            //Calls to mainframe need an MTA thread; on an STA thread the delegate is
            //invoked asynchronously and awaited, otherwise it is called directly.
            if (Thread.CurrentThread.GetApartmentState() == System.Threading.ApartmentState.STA)
            {
                IAsyncResult result = target.BeginInvoke(null, "");
                target.EndInvoke(result);
            }
            else
                target();
        }

        /// <summary>
        /// Runs inside an update and a suppression bracket, so formula edits during loading only
        /// queue work and buffer events; the finally block releases both, which flushes the
        /// buffered ranges and runs the update loop. With Idle false it only rebuilds the formulas
        /// from the mainframe text and resets the status to ok; with Idle true it clears all
        /// mainframe nodes, reloads, rechecks the field bus and CAN-out limits and asks for the
        /// deployment statuses again.
        /// </summary>
        private void InitializeRTFDB(bool Idle)
        {
            try
            {
                StartFormulaUpdate();
                SupressEvents(true);
                _mainframe = RTFormulasManager.Instance.GetMainframe(this);
                if (!Idle)
                {
                    GetFormulaSheetContentsFromMF();
                    DeploymentStatus = CtrlRTFormulaDBResult.ok;
                }
                else
                {
                    if (Idle)
                        ClearAllNodes();
                    GetFormulaSheetContentsFromMF();

                    if (_mainframe != null)
                    {
                        // Removing before adding keeps a single subscription when a resync runs
                        // this method again.
                        _mainframe.FieldBusSettingsChanged -= mainframe_FieldBusSettingsChanged;
                        _mainframe.FieldBusSettingsChanged += mainframe_FieldBusSettingsChanged;

                        CtrlFieldBusConfigurationMode configMode = default(CtrlFieldBusConfigurationMode);
                        double minLatency = 0;
                        bool bOverrideLatency = false;
                        double userLatency = 0;
                        bool bOverrideNaN = false;
                        double forcedNaN = 0;
                        // Only the configuration mode of the board-level settings is used here;
                        // the other outputs are discarded.
                        _mainframe.GetFieldBusSettings(CtrlFieldBusSettingItem.boardLevelMask, ref configMode, ref minLatency, ref bOverrideLatency, ref userLatency, ref bOverrideNaN, ref forcedNaN);
                        CheckMaxAllowedEtherCATOutputs(configMode);
                        CheckPublishToEtherCATAllowed();

                        // The adapter may be a different object after a resync, so the old one is
                        // unsubscribed before the new one is taken.
                        if (_CANOutAdapter != null)
                            _CANOutAdapter.CANOutSettingsChanged -= CANOutAdapter_CANOutSettingsChanged;
                        _CANOutAdapter = _mainframe.CANOutAdapter;
                        if (_CANOutAdapter != null)
                            _CANOutAdapter.CANOutSettingsChanged += CANOutAdapter_CANOutSettingsChanged;
                        CheckPublishToCANAllowed();
                    }
                    ResendDeploymentStatuses();
                }
            }
            finally
            {
                SupressEvents(false);
                EndFormulaUpdate(false);
            }
        }

        /// <summary>
        /// Rebuilds the two fixed constants Pi and e, disposing earlier ones first. Their
        /// expressions are double.ToString() of the values, so the text follows the current
        /// culture's number format.
        /// </summary>
        void InitializeSystemFormulas()
        {
            for (int i = 0; i < m_SystemFormulas.Count; i++)
            {
                var systemFormula = m_SystemFormulas[i];
                if (systemFormula != null)
                    systemFormula.Dispose(true);
            }
            m_SystemFormulas.Clear();
            RTSystemConstant RTFormulasPi = new RTSystemConstant(this, 1, 900);
            RTFormulasPi.Expression = Math.Acos(-1).ToString();
            RTFormulasPi.Name = "Pi";
            m_SystemFormulas.Add(RTFormulasPi);
            RTSystemConstant e = new RTSystemConstant(this, 1, 901);
            e.Expression = Math.Exp(1).ToString();
            e.Name = "e";
            m_SystemFormulas.Add(e);
        }


        /// <summary>
        /// Once a mainframe is known the answer is cached and reused; with no mainframe it returns
        /// false without caching, so a later call still looks it up.
        /// </summary>
        internal bool EtherCATCardAvailable()
        {
            if (m_EtherCATCardAvailable != null)
                return m_EtherCATCardAvailable.Value;
            if (_mainframe != null)
                m_EtherCATCardAvailable = _mainframe.EtherCATCard != null && _mainframe.EtherCATCard.Enabled;
            return m_EtherCATCardAvailable != null && m_EtherCATCardAvailable.Value;
        }

        /// <summary>
        /// Same caching rule as EtherCATCardAvailable, applied to the CAN-out adapter.
        /// </summary>
        internal bool CANOutAdapterAvailable()
        {
            if (m_CANOutAdapterAvailable != null)
                return m_CANOutAdapterAvailable.Value;
            if (_mainframe != null)
                m_CANOutAdapterAvailable = _mainframe.CANOutAdapter != null && _mainframe.CANOutAdapter.Enabled;
            return m_CANOutAdapterAvailable != null && m_CANOutAdapterAvailable.Value;
        }

        internal bool GENDAQAPIPresent()
        {
            return _mainframe != null && _mainframe.GetFeatureEnabled(CtrlMainFrameFeature.GENDAQAPI);
        }

        internal bool XCPonEthernetPresent()
        {
            return _mainframe != null && _mainframe.GetFeatureEnabled(CtrlMainFrameFeature.XCPonEthernet);
        }

        /// <summary>
        /// Acts only when every bit of boardLevelMask is present; a partial change leaves the
        /// EtherCAT limit alone.
        /// </summary>
        private void mainframe_FieldBusSettingsChanged(object sender, CtrlFieldBusSettingItem Mask, CtrlFieldBusConfigurationMode ConfigMode, double MinimumLatency, bool OverrideLatency, double UserDefinedLatency, bool OverrideNaN, double UserDefinedNaN)
        {
            if ((Mask & CtrlFieldBusSettingItem.boardLevelMask) == CtrlFieldBusSettingItem.boardLevelMask)
            {
                CheckMaxAllowedEtherCATOutputs(ConfigMode);
                CheckPublishToEtherCATAllowed();
            }
        }

        /// <summary>
        /// Renumbering runs only when the mask carries every CAN-out setting bit.
        /// </summary>
        private void CANOutAdapter_CANOutSettingsChanged(object sender, CtrlCANOutSettingItem mask, CtrlCANBusMode CANMode, double UpdateRate, CtrlCANBusEndianMode Endianness, int AutomaticIndexStart, bool Enabled, int CtrlMsgID, int EventMsgID)
        {
            if ((mask & CtrlCANOutSettingItem.allCANOutSettingsMask) == CtrlCANOutSettingItem.allCANOutSettingsMask)
                RenumberCANMessageIndexes();
        }

        /// <summary>
        /// Value set by the last CheckPublishToEtherCATAllowed; starts true.
        /// </summary>
        internal bool PublishToEtherCATAllowed
        {
            get { return m_PublishToEtherCATAllowed; }
        }

        /// <summary>
        /// Before any mode has been accepted the current flag is returned unchanged. Otherwise
        /// publishing needs an enabled card and fewer EtherCAT publishers than the mode's maximum
        /// ID: with a maximum of 16, fifteen publishers still allow one more, sixteen allow none.
        /// </summary>
        internal bool PublishToEtherCATAllowedInternal()
        {
            if (m_EtherCATConfigMode == null)
                return m_PublishToEtherCATAllowed;
            if (!EtherCATCardAvailable())
                return false;
            var maxID = (int)RTFormulaDBWrapper.GetMaxEtherCATOneBasedObjectID(m_EtherCATConfigMode.Value);
            return GetMaxUsedEtherCATOneBasedObjectID() < maxID;
        }

        /// <summary>
        /// Deferred during an update. When the allowed flag flips, each formula that does not
        /// publish to EtherCAT is told its properties changed, fired under suppression so listeners
        /// receive one merged range.
        /// </summary>
        private void CheckPublishToEtherCATAllowed()
        {
            if (DisposedOrDisposing) { return; }
            
            if (FormulaUpdateBusy)
            {
                m_bCheckPublishToEtherCATAllowedDuringUpdate = true;
                return;
            }

            var PublishToEtherCATAllowedTemp = m_PublishToEtherCATAllowed;
            m_PublishToEtherCATAllowed = PublishToEtherCATAllowedInternal();
            if (PublishToEtherCATAllowedTemp != m_PublishToEtherCATAllowed)
            {
                SupressEvents(true);
                lock (m_FormulasLock)
                {
                    foreach (var formula in m_Formulas)
                    {
                        if (!formula.PublishToEtherCAT)
                            formula.FireFormulaPropertiesChanged();
                    }
                }
                SupressEvents(false);
            }
        }

        /// <summary>
        /// Returns the number of formulas that publish to EtherCAT with an allowed result type, not
        /// the largest ID in use.
        /// </summary>
        private int GetMaxUsedEtherCATOneBasedObjectID()
        {
            int result = 0;
            lock (m_FormulasLock)
            {
                foreach (var formula in m_Formulas)
                {
                    if (formula.PublishToEtherCAT && formula.PublishToEtherCATAllowedByResultType)
                        result++;
                }
            }
            return result;
        }

        /// <summary>
        /// Accepts configMode when the current publisher count fits its maximum ID. Otherwise the
        /// user is asked: Yes switches off publishing for the trailing publishers above the maximum
        /// and accepts the mode, No writes the previously accepted mode, or noEtherCAT, back to the
        /// mainframe and leaves m_EtherCATConfigMode unchanged.
        /// </summary>
        private void CheckMaxAllowedEtherCATOutputs(CtrlFieldBusConfigurationMode configMode)
        {
            var maxID = (int)RTFormulaDBWrapper.GetMaxEtherCATOneBasedObjectID(configMode);
            if (GetMaxUsedEtherCATOneBasedObjectID() <= maxID)
            {
                m_EtherCATConfigMode = configMode;
                return;
            }

            string caption = Resources.IDS_ETHERCAT_EXCEEDED_CAPTION, message = string.Format(Resources.IDS_ETHERCAT_EXCEEDED_MESSAGE, Environment.NewLine);
            if (PerceptionMessageBox.Show(null, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                StartFormulaUpdate();
                var formulasToDisable = new List<RTFormula>();
                lock (m_FormulasLock)
                {
                    // Walks from the last line upwards and stops at the first publisher whose ID
                    // fits. Example with maximum 8 and publishers on IDs 1 to 10 in line order:
                    // IDs 10 and 9 are collected and the scan stops at 8. A publisher with no ID
                    // compares false and is collected too.
                    for (int i = m_Formulas.Count - 1; i >= 0; i--)
                    {
                        var formula = m_Formulas[i];
                        if (formula.PublishToEtherCAT && formula.PublishToEtherCATAllowedByResultType)
                        {
                            if (formula.EtherCATOneBasedObjectID <= maxID)
                                break;
                            formulasToDisable.Add(formula);
                        }
                    }
                }
                // Properties change outside the list lock and inside an update bracket, so the
                // renumbering and checks they trigger wait for the update loop.
                foreach (var formula in formulasToDisable)
                    formula.PublishToEtherCAT = false;

                EndFormulaUpdate(false);
                m_EtherCATConfigMode = configMode;
            }
            else
            {
                if (_mainframe != null)
                {
                    var newConfigMode = CtrlFieldBusConfigurationMode.noEtherCAT;
                    if (m_EtherCATConfigMode != null)
                        newConfigMode = m_EtherCATConfigMode.Value;
                    _mainframe.SetFieldBusSettings(CtrlFieldBusSettingItem.boardLevelMask, newConfigMode, 0, false, 0, false, 0);
                }
            }
        }

        /// <summary>
        /// Value set by the last CheckPublishToCANAllowed; starts true.
        /// </summary>
        internal bool PublishToCANAllowed
        {
            get { return m_PublishToCANAllowed; }
        }

        /// <summary>
        /// Needs an enabled CAN-out adapter and fewer CAN publishers than GetMaxAllowedCANIndexes.
        /// </summary>
        internal bool PublishToCANAllowedInternal()
        {
            if (!CANOutAdapterAvailable())
                return false;
            int maxAllowedCANIndexes = GetMaxAllowedCANIndexes();
            return GetMaxUsedCANIndexes() < maxAllowedCANIndexes;
        }
        /// <summary>
        /// Same scheme as CheckPublishToEtherCATAllowed, applied to CAN publishing and to formulas
        /// that do not publish to CAN.
        /// </summary>
        private void CheckPublishToCANAllowed()
        {
            if (DisposedOrDisposing) { return; }
            
            if (FormulaUpdateBusy)
            {
                m_bCheckPublishToCANAllowedDuringUpdate = true;
                return;
            }

            var PublishToCANAllowedTemp = m_PublishToCANAllowed;
            m_PublishToCANAllowed = PublishToCANAllowedInternal();
            if (PublishToCANAllowedTemp != m_PublishToCANAllowed)
            {
                SupressEvents(true);
                lock (m_FormulasLock)
                {
                    foreach (var formula in m_Formulas)
                    {
                        if (!formula.PublishToCAN)
                            formula.FireFormulaPropertiesChanged();
                    }
                }
                SupressEvents(false);
            }
        }

        /// <summary>
        /// Counts the formulas that publish to CAN with an allowed result type.
        /// </summary>
        private int GetMaxUsedCANIndexes()
        {
            int result = 0;
            lock (m_FormulasLock)
            {
                foreach (var formula in m_Formulas)
                {
                    if (formula.PublishToCAN && formula.PublishToCANAllowedByResultType)
                        result++;
                }
            }
            return result;
        }

        /// <summary>
        /// Fixed limit of 240, used by both the CAN and the GENDAQAPI checks.
        /// </summary>
        private int GetMaxAllowedCANIndexes()
        {
            return 240;
        }

        internal bool PublishToGENDAQAPIAllowed
        {
            get { return m_PublishToGENDAQAPIAllowed; }
        }

        /// <summary>
        /// Needs the GENDAQAPI feature and then applies the same count as the CAN check: CAN
        /// publishers compared with the 240 limit.
        /// </summary>
        internal bool PublishToGENDAQAPIAllowedInternal()
        {
            if (!GENDAQAPIPresent())
                return false;
            int maxAllowedCANIndexes = GetMaxAllowedCANIndexes();
            return GetMaxUsedCANIndexes() < maxAllowedCANIndexes;
        }
        /// <summary>
        /// Same scheme as CheckPublishToEtherCATAllowed, applied to GENDAQAPI publishing.
        /// </summary>
        private void CheckPublishToGENDAQAPIAllowed()
        {
            if (DisposedOrDisposing) { return; }
            
            if (FormulaUpdateBusy)
            {
                m_bCheckPublishToGENDAQAPIAllowedDuringUpdate = true;
                return;
            }

            var PublishToGENDAQAPIAllowedTemp = m_PublishToGENDAQAPIAllowed;
            m_PublishToGENDAQAPIAllowed = PublishToGENDAQAPIAllowedInternal();
            if (PublishToGENDAQAPIAllowedTemp != m_PublishToGENDAQAPIAllowed)
            {
                SupressEvents(true);
                lock (m_FormulasLock)
                {
                    foreach (var formula in m_Formulas)
                    {
                        if (!formula.PublishToGENDAQAPI)
                            formula.FireFormulaPropertiesChanged();
                    }
                }
                SupressEvents(false);
            }
        }

        internal bool PublishToXCPonEthernetAllowed
        {
            get { return m_PublishToXCPonEthernetAllowed; }
        }

        /// <summary>
        /// Depends only on the XCPonEthernet feature; no count limit applies.
        /// </summary>
        internal bool PublishToXCPonEthernetAllowedInternal()
        {
            if (!XCPonEthernetPresent())
                return false;
            return true;
        }
        /// <summary>
        /// Same scheme as CheckPublishToEtherCATAllowed, applied to XCP on Ethernet publishing.
        /// </summary>
        private void CheckPublishToXCPonEthernetAllowed()
        {
            if (DisposedOrDisposing) { return; }
            
            if (FormulaUpdateBusy)
            {
                m_bCheckPublishToXCPonEthernetAllowedDuringUpdate = true;
                return;
            }

            var PublishToXCPonEthernetAllowedTemp = m_PublishToXCPonEthernetAllowed;
            m_PublishToXCPonEthernetAllowed = PublishToXCPonEthernetAllowedInternal();
            if (PublishToXCPonEthernetAllowedTemp != m_PublishToXCPonEthernetAllowed)
            {
                SupressEvents(true);
                lock (m_FormulasLock)
                {
                    foreach (var formula in m_Formulas)
                    {
                        if (!formula.PublishToXCPonEthernet)
                            formula.FireFormulaPropertiesChanged();
                    }
                }
                SupressEvents(false);
            }
        }

        /// <summary>
        /// A failing ClearAll marks the collection out of sync without changing the stored status,
        /// so DeploymentStatus then reports deploymentFailed.
        /// </summary>
        private CtrlRTFormulaDBResult ClearAllNodes()
        {
            var status = MainFrame.ClearAll();
            if (status != CtrlRTFormulaDBResult.ok)
                OutOfSync = true;
            return status;
        }

        /// <summary>
        /// Marks the collection out of sync on failure, like ClearAllNodes.
        /// </summary>
        private CtrlRTFormulaDBResult ResendDeploymentStatuses()
        {
            var status = MainFrame.ResendDeploymentStatuses();
            if (status != CtrlRTFormulaDBResult.ok)
                OutOfSync = true;
            return status;
        }

        /// <summary>
        /// Gets Formula sheet contents from Mainframe, converts them to formulas
        /// and sets up the formula collection.
        /// </summary>
        private CtrlRTFormulaDBResult GetFormulaSheetContentsFromMF()
        {
            InitializeSystemFormulas();
            List<int> indexes;
            List<string> lines;
            CtrlRTFormulaDBResult retVal = MainFrame.GetAllText(out indexes, out lines);
            int maxLine = 1;
            // Every existing formula is emptied first, so lines absent from the mainframe text end
            // up blank.
            lock (m_FormulasLock)
            {
                foreach (var formula in m_Formulas)
                    formula.Clear();
            }
            if (retVal == CtrlRTFormulaDBResult.ok)
            {
                // Indexes and texts are parallel lists walked together; the walk stops at the end
                // of the shorter one.
                using (var iLines = indexes.GetEnumerator())
                using (var iText = lines.GetEnumerator())
                {
                    while (iLines.MoveNext() && iText.MoveNext())
                    {
                        var lineNr = iLines.Current;
                        var lineText = iText.Current;
                        maxLine = Math.Max(maxLine, lineNr);
                        RTFormula formula = null;
                        lock (m_FormulasLock)
                        {
                            // A line number past the end grows the list through Insert, which pads
                            // with empty lines up to that number.
                            if (lineNr > m_Formulas.Count)
                                Insert(lineNr);
                            formula = this[lineNr];
                        }
                        if (formula != null)
                            RTFormulaParser.SetFormulaByStorageText(formula, lineText);
                    }
                }
            }

            if(IsIdle)
                Delete(maxLine + 1, Count - maxLine);

            FireAllLinesChanged();
            return retVal;
        }
 
        /// <summary>
        /// A change of the flag reports an outOfSyncMode completion with the current status and
        /// fires the event; assigning the same value does nothing.
        /// </summary>
        internal bool OutOfSync
        {
            get { return m_bOutOfSync; }
            set
            {
                if (m_bOutOfSync != value)
                {
                    m_bOutOfSync = value;
                    DeploymentFinished(CtrlRTFormulaDBDeploymentReason.outOfSyncMode, DeploymentStatus, true);
                }
            }
        }

        /// <summary>
        /// removes all Lines
        /// </summary>
        public void Clear()
        {
            // Removes every formula and leaves MIN_FORMULA_COUNT fresh empty ones; the
            // constructors also use it to create the list. Old formulas are collected under the
            // lock but cleared in the mainframe and disposed outside it.
            List<RTFormula> oldFormulas = new List<RTFormula>();
            StartFormulaUpdate();

            SupressEvents(true);
            // Unhooks the current formulas so clearing them does not call back into this
            // collection; the replacements are hooked in ValidateEndOfList.
            UnhookFormulas();
            int oldCount = -1;
            lock (m_FormulasLock)
            {
                if (m_Formulas != null)
                {
                    oldCount = m_Formulas.Count;
                    foreach (var formula in m_Formulas)
                    {
                        oldFormulas.Add(formula);
                    }
                    m_Formulas.Clear();
                }
                else
                    m_Formulas = new List<RTFormula>();
                ValidateEndOfList();
            }

            foreach (var formula in oldFormulas)
            {
                formula.ClearTextLineInMainframe();
                (formula as IDisposable)?.Dispose();
            }

            // Covers both the old and the new extent; on the first call oldCount is -1, so the
            // range is 1 to Count.
            FireLinesChanged(1, Math.Max(oldCount, Count));
            SupressEvents(false);
            EndFormulaUpdate(false);
        }

        #region EventForwarders (from formula)
        /// <summary>
        /// A formula's content changed: missing IDs are assigned, its line is reported and the
        /// parse state is rechecked. The renumber calls defer while an update is busy.
        /// </summary>
        private void OnFormulaChanged(RTFormula formula)
        {
            var line = formula.LineNumber;
            RenumberEtherCATIndexes();
            RenumberCANMessageIndexes();
            FireLinesChanged(line, line);
            FireFormulaErrorStatusChanged(formula);
        }

        /// <summary>
        /// A formula's settings changed: its line's properties are reported first, then IDs and
        /// both publish limits are rechecked.
        /// </summary>
        private void OnFormulaPropertiesChanged(RTFormula formula)
        {
            var line = formula.LineNumber;
            FireLinePropertiesChanged(line, line);
            RenumberEtherCATIndexes();
            RenumberCANMessageIndexes();
            CheckPublishToEtherCATAllowed();
            CheckPublishToCANAllowed();
        }

        private void OnRTFormulaScalarValueChanged(RTFormula formula)
        {
            CheckFunctionParameterDeployment();
        }

        /// <summary>
        /// Deferred during an update; otherwise every formula receives a formulaChange completion
        /// with the current status, without raising FormulasDeploymentFinished.
        /// </summary>
        private void CheckFunctionParameterDeployment()
        {
            if (FormulaUpdateBusy)
            {
                m_bCheckFunctionParameterDeploymentDuringUpdate = true;
                return;
            }

            DeploymentFinished(CtrlRTFormulaDBDeploymentReason.formulaChange, DeploymentStatus, false);
        }
        #endregion

        #region EventFireMethods
        /// <summary>
        /// Inclusive line range used to merge buffered notifications: merging (3,5) with (10,12)
        /// gives (3,12). The constructor lifts EndLine to at least StartLine.
        /// </summary>
        class LineChangedInfo
        {
            public LineChangedInfo(int start, int end)
            {
                StartLine = start;
                EndLine = Math.Max(start, end);
            }
            public int StartLine { get; set; }
            public int EndLine { get; set; }

            internal void Add(LineChangedInfo info)
            {
                if (info != null)
                {
                    StartLine = Math.Min(StartLine, info.StartLine);
                    EndLine = Math.Max(EndLine, info.EndLine);
                }
            }
        }

        /// <summary>
        /// While suppressed the new range is merged into the buffered one and fired once when
        /// SupressEvents releases; otherwise it is raised at once.
        /// </summary>
        private void FireLinesChanged(int StartLine, int EndLine)
        {
            if (EventsSupressed)
            {
                var ev = new LineChangedInfo(StartLine, EndLine);
                lock (m_objSupress)
                {
                    ev.Add(m_LineChangedInfo);
                    m_LineChangedInfo = ev;
                }
            }
            else
            {
                if (LinesChanged != null) LinesChanged(StartLine, EndLine);
            }
        }
        
        /// <summary>
        /// Same buffering as FireLinesChanged, kept in its own range for LinesPropertiesChanged.
        /// </summary>
        private void FireLinePropertiesChanged(int StartLine, int EndLine)
        {
            if (EventsSupressed)
            {
                var ev = new LineChangedInfo(StartLine, EndLine);
                lock (m_objSupress)
                {
                    ev.Add(m_LinePropertiesChangedInfo);
                    m_LinePropertiesChangedInfo = ev;
                }
            }
            else
            {
                if (LinesPropertiesChanged != null)
                    LinesPropertiesChanged(StartLine, EndLine);
            }
        }
        
        /// <summary>
        /// The parse state is rechecked even while suppressed, where that call only sets a flag;
        /// the per-line error event itself is dropped, not buffered, during suppression.
        /// </summary>
        private void FireFormulaErrorStatusChanged(RTFormula formula)
        {
            CheckParseErrorAndWarning();

            if (EventsSupressed)
                return;

            if (ErrorStatusChanged != null) ErrorStatusChanged(formula.LineNumber, formula.ErrorInfos);
        }
        #endregion
        #region IEnumerable Implementation
        /// <summary>
        /// Enumerates a copy taken under the lock, so later edits do not affect a running
        /// enumeration.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            lock (m_FormulasLock)
                return new List<RTFormula>(m_Formulas).GetEnumerator();
        }

        /// <summary>
        /// Gets the line specified by line number.
        /// </summary>
        /// <param name="LineNumber">Line number.</param>
        public RTFormula this[int LineNumber]
        {
            // One-based; zero, negative numbers and numbers past the end return null. Each access
            // copies the list.
            get
            {
                var formulas = GetRTFormulas();
                if (LineNumber > formulas.Count || LineNumber <= 0) return null;
                return formulas[LineNumber - 1];
            }
        }

        /// <summary>
        /// Gets the line specified by line number.
        /// </summary>
        /// <param name="Name">Name of the Line.</param>
        public RTFormula this[string Name]
        {
            // Returns the first formula in line order whose Name equals the given one, or null.
            get
            {
                foreach (RTFormula line in GetRTFormulas())
                    if (line.Name == Name)
                        return line;
                return null;
            }
        }

        /// <summary>
        /// Count of Lines in collection
        /// </summary>
        public int Count
        {
            // Built from a fresh snapshot, so each read copies the list.
            get { return GetRTFormulas().Count; }
        }
        #endregion

        #region Delete / Insert
        /// <summary>
        /// Deletes the line at the given line number
        /// </summary>
        public void Delete(int line)
        {
            Delete(line, 1);
        }

        /// <summary>
        /// Deletes the formula from the collection
        /// </summary>
        public void Delete(RTFormula formula)
        {
            // A formula without a positive line number is ignored.
            var line = formula.LineNumber;
            if (line > 0)
                Delete(line);
        }

        /// <summary>
        /// Deletes a number of lines at the given line number
        /// </summary>
        public void Delete(int line, int count)
        {
            var moves = new List<Tuple<RTFormula, int>>();
            List<RTFormula> removes = new List<RTFormula>();
            int oldCount = 0;
            lock (m_FormulasLock)
            {
                oldCount = m_Formulas.Count;
                line--;
                if (line < 0) return;
                if (line >= m_Formulas.Count)
                    return;
                if (line + count > m_Formulas.Count) count = m_Formulas.Count - line;
                // Suppression starts after the early returns, so each path that raised the counter
                // reaches the matching SupressEvents(false).
                SupressEvents(true);
                for (int i = 0; i < count; i++)
                {
                    var formula = m_Formulas[line + i];
                    removes.Add(formula);
                }
                for (int i = line + count; i < m_Formulas.Count; i++)
                {
                    var formula = m_Formulas[i];
                    moves.Add(new Tuple<RTFormula, int>(formula, i - count + 1));
                }

                m_Formulas.RemoveRange(line, count);
                // Padding runs after RemoveRange, so the appended lines are numbered from the
                // shortened length.
                ValidateEndOfList();
            }
            foreach (var formula in removes)
            {
                UnhookFormula(formula);
                formula.ClearTextLineInMainframe();
                (formula as IDisposable)?.Dispose();
            }
            foreach (var move in moves)
            {
                move.Item1.LineNumber = move.Item2;
            }

            RenumberEtherCATIndexes();
            RenumberCANMessageIndexes();

            CheckPublishToEtherCATAllowed();
            CheckPublishToCANAllowed();

            // line is zero-based here, so line + 1 is the first deleted line; the range runs to
            // the old length because every later line moved.
            FireLinesChanged(line + 1, oldCount);
            SupressEvents(false);
        }

        /// <summary>
        /// Inserts a line at the given line number
        /// </summary>
        public void Insert(int line)
        {
            Insert(line, 1);
        }

        /// <summary>
        /// Inserts a number of lines at the given line number
        /// </summary>
        public void Insert(int line, int count)
        {
            // Inserts count empty, hooked formulas before the one-based line; count of zero or
            // less, or a line before 1, does nothing.
            var moves = new List<Tuple<RTFormula, int>>();
            lock (m_FormulasLock)
            {
                line--;
                if (count <= 0) return;
                if (line < 0) return;
                SupressEvents(true);
                if (line >= m_Formulas.Count)
                {
                    count = count + line - m_Formulas.Count;
                    line = m_Formulas.Count;
                }
                for (int i = 0; i < count; i++)
                {
                    var newLine = line + i + 1;
                    var formula = new RTFormula(this, newLine, "RTFormulas.", -1);
                    m_Formulas.Insert(newLine - 1, formula);
                    HookFormula(formula);
                }
                for (int i = m_Formulas.Count - 1; i >= line + count; i--)
                {
                    var formula = m_Formulas[i];
                    moves.Add(new Tuple<RTFormula, int>(formula, i + 1));
                }

                ValidateEndOfList();
            }

            foreach (var move in moves)
            {
                move.Item1.LineNumber = move.Item2;
            }

            RenumberEtherCATIndexes();
            RenumberCANMessageIndexes();

            CheckPublishToEtherCATAllowed();
            CheckPublishToCANAllowed();

            // Reports from the first inserted line to the new end, since every line after it
            // moved.
            FireLinesChanged(line + 1, m_Formulas.Count);
            SupressEvents(false);
        }


        /// <summary>
        /// Gives each enabled formula that publishes to EtherCAT but has no object ID the lowest
        /// free ID; existing IDs are kept. Deferred during an update and skipped without an enabled
        /// EtherCAT card.
        /// </summary>
        private void RenumberEtherCATIndexes()
        {
            if (DisposedOrDisposing) { return; }
            
            if (FormulaUpdateBusy)
            {
                m_bRenumberEtherCATIndexesDuringUpdate = true;
                return;
            }

            if (_mainframe == null)
                return;

            var ethercatCard = _mainframe.EtherCATCard;
            if (ethercatCard == null || !ethercatCard.Enabled)
                return;

            // Formulas are unhooked and events suppressed while IDs are written, so events the
            // assignments raise do not reach OnFormulaPropertiesChanged and its renumbering; hooks
            // are restored afterwards.
            UnhookFormulas();
            SupressEvents(true);

            lock (m_FormulasLock)
            {
                for (int i = 0; i < m_Formulas.Count; i++)
                {
                    var formula = m_Formulas[i];
                    if (formula.EtherCATOneBasedObjectID == null && formula.IsEnabled() && formula.PublishToEtherCAT && formula.PublishToEtherCATAllowedByResultType)
                    {
                        int id = 0;
                        // The search sees IDs assigned earlier in this loop, so successive
                        // formulas get successive free IDs; when none is left the formula stays
                        // without an ID.
                        if (GetFirstFreeEtherCATIndex(_mainframe.FieldBusConfigurationMode, m_Formulas, out id))
                            formula.EtherCATOneBasedObjectID = id;
                    }
                }
            }
            SupressEvents(false);
            HookFormulas();
        }

        /// <summary>
        /// Same scheme for CAN: a formula missing its message ID or its start bit gets the first
        /// free pair. Needs an adapter that allows CAN-out.
        /// </summary>
        public void RenumberCANMessageIndexes()
        {
            if (DisposedOrDisposing) { return; }
            
            if (FormulaUpdateBusy)
            {
                m_bRenumberCANMessageIndexesDuringUpdate = true;
                return;
            }

            if (_mainframe == null)
                return;

            if (_CANOutAdapter == null || !_CANOutAdapter.CANOutAllowed)
                return;

            UnhookFormulas();
            SupressEvents(true);

            lock (m_FormulasLock)
            {
                for (int i = 0; i < m_Formulas.Count; i++)
                {
                    var formula = m_Formulas[i];
                    if (
                        (formula.CANMessageID == null || formula.CANMessageStartBit == null)
                        &&
                        (formula.IsEnabled() && formula.PublishToCAN && formula.PublishToCANAllowedByResultType)
                        )
                    {
                        int id = 0, startBit = 0;
                        if (GetFirstFreeCANMessage(_CANOutAdapter.CANOutAutomaticIndexStart, _CANOutAdapter.CANOutCANMode, m_Formulas, out id, out startBit))
                        {
                            formula.CANMessageID = id;
                            formula.CANMessageStartBit = startBit;
                        }
                    }
                }
            }
            SupressEvents(false);
            HookFormulas();
        }

        /// <summary>
        /// Searches IDs from 1 up to the mode's maximum, inclusive, skipping the three reserved
        /// indexes reported by the mainframe, and returns false when all are taken. Example: with
        /// index 1 reserved, ID 2 in use and 3 neither reserved nor used, the result is 3.
        /// </summary>
        private bool GetFirstFreeEtherCATIndex(CtrlFieldBusConfigurationMode fieldBusConfigurationMode, List<RTFormula> formulas, out int etherCATOneBasedObjectID)
        {
            etherCATOneBasedObjectID = 0;
            bool bExcludedCounters;
            bool bExcludedEvents;
            bool bExcludedFuses;
            int excludedCounterIndex;
            int excludedEventIndex;
            int excludedFuseIndex;
            m_Mainframe.GetEtherCATReservedProperties(out bExcludedCounters, out bExcludedEvents, out bExcludedFuses, out excludedCounterIndex, out excludedEventIndex, out excludedFuseIndex);
            var firstIndex = 1;
            var maxIndex = (int)RTFormulaDBWrapper.GetMaxEtherCATOneBasedObjectID(fieldBusConfigurationMode);
            for (int i = firstIndex; i <= maxIndex; i++)
            {
                if (excludedCounterIndex == i || excludedEventIndex == i || excludedFuseIndex == i)
                    continue;

                var isUsed = false;
                foreach (var formula in formulas)
                {
                    if (formula.EtherCATOneBasedObjectID != null && formula.EtherCATOneBasedObjectID == i)
                        isUsed = true;
                    if (isUsed)
                        break;
                }
                if (!isUsed)
                {
                    etherCATOneBasedObjectID = i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scans message IDs from the automatic start index up to, but excluding, the mode's
        /// maximum, and within each ID the mode's start bits in list order; the first pair that is
        /// neither reserved nor used wins. Example: start index 5 and start bits 0 and 32, with (5,
        /// 0) in use, give (5, 32).
        /// </summary>
        private bool GetFirstFreeCANMessage(int CANBusMessageIDAutomaticStartIndex, CtrlCANBusMode CANBusMode, List<RTFormula> formulas, out int CANMessageID, out int CANMessageStartBit)
        {
            CANMessageID = 0;
            CANMessageStartBit = 0;
            bool bExcludedCounters;
            bool bExcludedEvents;
            bool bExcludedFuses;
            int excludedCounterIndex;
            int excludedEventIndex;
            int excludedFuseIndex;
            int excludedCounterStartBit;
            int excludedEventStartBit;
            int excludedFuseStartBit;
            m_Mainframe.GetCANReservedProperties(out bExcludedCounters, out bExcludedEvents, out bExcludedFuses, out excludedCounterIndex, out excludedEventIndex, out excludedFuseIndex, out excludedCounterStartBit, out excludedEventStartBit, out excludedFuseStartBit);
            int firstIndex = CANBusMessageIDAutomaticStartIndex;
            var maxIndex = (int)RTFormulaDBWrapper.GetMaxCANMessageID(CANBusMode);
            var messageStartBits = RTFormulaDBWrapper.GetCANMessageStartBitItems(CANBusMode);
            for (int i = firstIndex; i < maxIndex; i++)
            {
                foreach (var startBit in messageStartBits)
                {
                    if (
                        (excludedCounterIndex == i && excludedCounterStartBit == startBit)
                        || (excludedEventIndex == i && excludedEventStartBit == startBit)
                        || (excludedFuseIndex == i && excludedFuseStartBit == startBit)
                       )
                        continue;

                    bool isUsed = false;

                    foreach (var formula in formulas)
                    {
                        if (formula.CANMessageID != null && formula.CANMessageStartBit != null && formula.CANMessageID.Value == i && formula.CANMessageStartBit.Value == startBit)
                            isUsed = true;
                        if (isUsed)
                            break;
                    }
                    if (!isUsed)
                    {
                        CANMessageID = i;
                        CANMessageStartBit = startBit;
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion
        #region HookedEvents
        /// <summary>
        /// Works on a snapshot, so the list lock is not held while handlers are detached.
        /// </summary>
        private void UnhookFormulas()
        {
            foreach (var formula in GetRTFormulas())
            {
                if (formula != null) UnhookFormula(formula);
            }
        }
        
        private void HookFormulas()
        {
            foreach (var formula in GetRTFormulas())
            {
                if (formula != null) HookFormula(formula);
            }
        }

        /// <summary>
        /// Detaches the three forwarders; removing a handler that is not attached has no effect, so
        /// a second call is harmless.
        /// </summary>
        private void UnhookFormula(RTFormula formula)
        {
            if (formula == null) return;
            formula.FormulaChanged -= OnFormulaChanged;
            formula.FormulaPropertiesChanged -= OnFormulaPropertiesChanged;
            formula.RTFormulaScalarValueChanged -= OnRTFormulaScalarValueChanged;
        }
        
        /// <summary>
        /// Attaching is not idempotent: a second call without an unhook in between would forward
        /// each event twice.
        /// </summary>
        private void HookFormula(RTFormula formula)
        {
            if (formula == null) return;
            formula.FormulaChanged += OnFormulaChanged;
            formula.FormulaPropertiesChanged += OnFormulaPropertiesChanged;
            formula.RTFormulaScalarValueChanged += OnRTFormulaScalarValueChanged;
        }
        #endregion

        #region IDisposable Implementation
        /// <summary>
        /// True from the start of Dispose onwards; checks, renumbering and deployment return early
        /// on it.
        /// </summary>
        private bool DisposedOrDisposing
        {
            get
            {
                return (m_bDisposing || m_bDisposed);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// m_bDisposing is set first, so handlers and checks triggered during teardown return
        /// early. The managed path removes the problem entry and container, the mainframe and
        /// CAN-out subscriptions, all system and user formulas, the sources and the acquisition
        /// subscription, then clears the handlers listed in ClearEvents. With disposing false only
        /// the flags change.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            m_bDisposing = true;
            if (disposing)
            {
                UnhookFormulas();
                Perception.Controls.RTFDB.RTFDBResourceInformationProvider.Instance.Remove(this);
                UpdatePerformanceManager.EndDeferUpdates -= UpdatePerformanceManager_EndDeferUpdates;
                if (m_ProblemContainer != null)
                    m_ProblemContainer.RemoveProblem(this, ProblemType.RtfdbFailed);
                if (m_ProblemContainer != null)
                    ((IDisposable)m_ProblemContainer).Dispose();
                m_ProblemContainer = null;

                if (_mainframe != null)
                {
                    _mainframe.FieldBusSettingsChanged -= mainframe_FieldBusSettingsChanged;
                    if (_CANOutAdapter != null)
                        _CANOutAdapter.CANOutSettingsChanged -= CANOutAdapter_CANOutSettingsChanged;
                }
                _mainframe = null;
                _CANOutAdapter = null;

                // Formulas are copied under the lock and disposed outside it, so the lock is not
                // held while formula code runs.
                List<RTFormula> formulasToDispose = new List<RTFormula>();
                lock (m_FormulasLock)
                {
                    formulasToDispose.AddRange(new List<RTFormula>(m_SystemFormulas));
                    formulasToDispose.AddRange(new List<RTFormula>(m_Formulas));
                }

                foreach (var formula in formulasToDispose)
                    formula?.Dispose(true);
                (m_Sources as IDisposable)?.Dispose();
                if (m_AcquisitionState != null)
                    m_AcquisitionState.AcquisitionStateChanged -= OnAcquisitionStateChanged;
                ClearEvents();
            }
            m_bDisposed = true;
            m_bDisposing = false;
        }

        private void ClearEvents()
        {
            LinesChanged = null;
            LinesPropertiesChanged = null;
            ErrorStatusChanged = null;
            FormulasDeploymentFinished = null;
            InitializationChanged = null;
        }

        #endregion
        /// <summary>
        /// Pads the end of m_Formulas with empty, hooked formulas numbered Count + 1 onwards until
        /// MIN_FORMULA_COUNT is reached; it never removes lines. Callers hold m_FormulasLock.
        /// </summary>
        void ValidateEndOfList()
        {
            while (m_Formulas.Count < MIN_FORMULA_COUNT)
            {
                var i = m_Formulas.Count + 1;
                var formula = new RTFormula(this, i, "RTFormulas.", -1);
                m_Formulas.Add(formula);
                HookFormula(formula);
            }
        }

        /// <summary>
        /// Starts from Clear's 20 placeholders, then puts each saved formula on its saved line:
        /// Insert grows the list when needed, the placeholder is unhooked and disposed by the using
        /// block, and the saved formula takes the slot, gets this collection as Owner and is
        /// hooked. Missing lists or lists of different length leave only the placeholders.
        /// </summary>
        private RTFormulas(SerializationInfo info, StreamingContext context)
        {
            m_Formulas = null;
            Clear();
            var formulas = Tools.GetValue<List<RTFormula>>(info, "Formulas", null);
            var indexes = Tools.GetValue<List<int>>(info, "Indexes", null);
            if (formulas == null || indexes == null || formulas.Count != indexes.Count) return;

            //add the formula 's to their correct line.
            for (int i = 0; i < indexes.Count; i++)
            {
                var index = indexes[i];
                if (m_Formulas.Count < index)
                    Insert(index);
                using (var formula = m_Formulas[index - 1])
                    UnhookFormula(formula);
                m_Formulas[index - 1] = formulas[i];
                formulas[i].Owner = this;
                HookFormula(formulas[i]);
            }
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            var formulasToSave = new List<RTFormula>(m_Formulas.Count);
            var indexes = new List<int>(m_Formulas.Count);
            foreach (var formula in m_Formulas)
            {
                if (formula != null && !formula.IsEmpty())
                {
                    formulasToSave.Add(formula);
                    indexes.Add(formula.LineNumber);
                }
            }

            info.AddValue("Formulas", formulasToSave);
            info.AddValue("Indexes", indexes);
        }

        #region Supress event management
        /// <summary>
        /// Nests: true raises the counter, false lowers it, clamped at zero. When it reaches zero
        /// the buffered ranges are taken, or dropped in favour of a full Resync if the mainframe
        /// cleared all lines meanwhile, and buffered node statuses are replayed. Events fire after
        /// the lock is released, so handlers never run under m_objSupress.
        /// </summary>
        public void SupressEvents(bool supress)
        {
            LineChangedInfo lineChanges = null;
            LineChangedInfo lineProps = null;
            var doResync = false;
            var processBuffered = false;
            lock (m_objSupress)
            {
                if (supress)
                    m_nSupressCounter++;
                else
                {
                    m_nSupressCounter--;
                    if (m_nSupressCounter <= 0)
                    {
                        m_nSupressCounter = 0;
                        lineChanges = m_LineChangedInfo;
                        m_LineChangedInfo = null;
                        lineProps = m_LinePropertiesChangedInfo;
                        m_LinePropertiesChangedInfo = null;
                        if (m_bTextLinesCleared)
                        {
                            lineProps = null;
                            lineChanges = null;
                            doResync = true;
                        }
                        m_bTextLinesCleared = false;
                        processBuffered = m_dicNodesDeferedDeploymentStatus.Count > 0;
                    }
                }

            }

            // Property ranges fire before line ranges.
            if (lineProps != null)
                FireLinePropertiesChanged(lineProps.StartLine, lineProps.EndLine);
            if (lineChanges != null)
                FireLinesChanged(lineChanges.StartLine, lineChanges.EndLine);

            if (doResync)
                Resync();

            if (processBuffered)
            { ProcessDeferedDeploymentStatus(); }
        }

        /// <summary>
        /// Reads the nesting counter under the same lock that guards the buffers.
        /// </summary>
        private bool EventsSupressed
        {
            get
            {
                lock (m_objSupress)
                { return m_nSupressCounter != 0; }
            }
        }

        /// <summary>
        /// Reports every line, 1 to the current length, as changed; buffered when suppressed.
        /// </summary>
        public void FireAllLinesChanged()
        {
            FireLinesChanged(1, m_Formulas.Count);
        }
        #endregion

        /// <summary>
        /// Full reload, the same as an idle initialization: nodes cleared, sheet read again, limits
        /// rechecked.
        /// </summary>
        private void Resync()
        {
            // We need to force to connect always.
            InitializeRTFDB(true);
        }

        #region _ICtrlSyntheticEvents implementation
        /// <summary>
        /// A full clear during suppression is only flagged, and the final SupressEvents(false)
        /// resyncs. Exceptions are reported through the assertion helper rather than thrown out of
        /// the callback.
        /// </summary>
        void _ICtrlRTFormulaDBEvents.TextLinesCleared()
        {
            try
            {
                if (EventsSupressed)
                {
                    lock (m_objSupress)
                        m_bTextLinesCleared = true;
                }
                else
                {
                    Resync();
                }
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        /// <summary>
        /// Ignored while suppressed; otherwise clears the local formula on that one-based line if
        /// it lies within the list and is not already empty.
        /// </summary>
        void _ICtrlRTFormulaDBEvents.TextLineCleared(int lineNr)
        {
            if (EventsSupressed) return;
            try
            {
                var formulas = GetRTFormulas();
                if (formulas.Count >= lineNr)
                {
                    var formula = formulas[lineNr - 1];
                    if (!formula.IsEmpty())
                        formula.Clear();
                }
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        void _ICtrlRTFormulaDBEvents.TextLineChanged(int lineNr, string text)
        {
        }

        /// <summary>
        /// Ignored while suppressed; otherwise reloads everything.
        /// </summary>
        void _ICtrlRTFormulaDBEvents.TextLinesChanged()
        {
            if (EventsSupressed) return;
            try
            {
                Resync();
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        /// <summary>
        /// While suppressed the status is buffered per node, a newer one replacing an older one;
        /// otherwise it is applied at once.
        /// </summary>
        void _ICtrlRTFormulaDBEvents.RTFDBChannelDeploymentStatusChanged(int nodeId, CtrlRTFormulaDBResult status, double latencyPenalty, int deploymentLocation, double cpuLoad, double syncStorageLoad, CtrlRTFormulaDBResultType resultType)
        {
            var nodeStatus = new NodeStatus { Status = status, LatencyPenalty = latencyPenalty, DeploymentLocation = deploymentLocation, CPULoad = cpuLoad, SyncStorageLoad = syncStorageLoad, ResultType = resultType };

            if (EventsSupressed)
            {
                DeferedDeploymentStatus(nodeId, nodeStatus);
            }
            else
            {
                DeploymentStatusChanged(nodeId, nodeStatus);
            }
        }

        /// <summary>
        /// The node load goes to the resource provider first. A formula whose channel ID equals the
        /// node then takes the status alone; only when none matches does each formula containing
        /// the node receive it.
        /// </summary>
        private void DeploymentStatusChanged(int nodeId, NodeStatus nodeStatus)
        {
            try
            {
                Perception.Controls.RTFDB.RTFDBResourceInformationProvider.Instance.SetNodeLoad(this, nodeId, nodeStatus.DeploymentLocation, nodeStatus.CPULoad);
                var formulas = GetRTFormulas();
                foreach (var formula in formulas)
                {
                    if (formula.ChannelID == nodeId)
                    {
                        formula.SetNodeDeploymentStatus(nodeId, nodeStatus.Status, nodeStatus.LatencyPenalty, nodeStatus.DeploymentLocation, nodeStatus.CPULoad, nodeStatus.SyncStorageLoad, nodeStatus.ResultType);
                        return;
                    }
                }
                foreach (var formula in formulas)
                {
                    if (formula.ContainsNode(nodeId))
                        formula.SetNodeDeploymentStatus(nodeId, nodeStatus.Status, nodeStatus.LatencyPenalty, nodeStatus.DeploymentLocation, nodeStatus.CPULoad, nodeStatus.SyncStorageLoad, nodeStatus.ResultType);
                }
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        /// <summary>
        /// Keeps only the latest status per node.
        /// </summary>
        void DeferedDeploymentStatus(int nodeId, NodeStatus nodeStatus)
        {
            lock (m_objSupress)
            {
                if (m_dicNodesDeferedDeploymentStatus.ContainsKey(nodeId))
                    m_dicNodesDeferedDeploymentStatus[nodeId] = nodeStatus;
                else
                    m_dicNodesDeferedDeploymentStatus.Add(nodeId, nodeStatus);
            }
        }

        /// <summary>
        /// Swaps in an empty dictionary under the lock and replays the old one outside it, so
        /// statuses arriving meanwhile are buffered for the next round.
        /// </summary>
        void ProcessDeferedDeploymentStatus()
        {
            Dictionary<int, NodeStatus> buffered = null;
            lock (m_objSupress)
            {
                buffered = m_dicNodesDeferedDeploymentStatus;
                m_dicNodesDeferedDeploymentStatus = new Dictionary<int, NodeStatus>();
            }

            if (buffered == null)
                return;
            foreach (var kvp in buffered)
                DeploymentStatusChanged(kvp.Key, kvp.Value);
        }

        void _ICtrlRTFormulaDBEvents.RTFDBDeploymentFinished(CtrlRTFormulaDBDeploymentReason reason, CtrlRTFormulaDBResult status)
        {
            RTFDBDeploymentFinished(reason, status);
        }

        /// <summary>
        /// For formulaChange completions the counter is decremented and the event fires only at
        /// zero: two deployments in flight go 2, then 1 with no event, then 0 with the event. While
        /// a deployment is pending, an update runs or events are suppressed, only the latest reason
        /// and status are held; a running update is asked for another pass, and the loop replays
        /// the held completion when it ends without deploying.
        /// </summary>
        internal void RTFDBDeploymentFinished(CtrlRTFormulaDBDeploymentReason reason, CtrlRTFormulaDBResult status)
        {
            var fireEvent = true;
            if (reason == CtrlRTFormulaDBDeploymentReason.formulaChange)
                fireEvent = Interlocked.Decrement(ref m_DeploymentCounter) == 0;
            lock (m_DeployLock)
            {
                if (m_bDeployNodes || m_bUpdating || EventsSupressed)
                {
                    lock (m_objSupress)
                    {
                        m_DeploymentReasonSupressed = reason;
                        m_DeploymentStatusSupressed = status;
                        if (m_bUpdating)
                            m_bUpdateAndDeployAgain = true;
                        return;
                    }
                }
            }
            DeploymentFinished(reason, status, fireEvent);
        }

        /// <summary>
        /// Notifies each formula, stores the status, which may raise an outOfSyncMode completion
        /// through OutOfSync, raises the public event when asked and refreshes the problem list. An
        /// exception in a formula ends the remaining notifications, but the status, event and
        /// problem report still follow.
        /// </summary>
        private void DeploymentFinished(CtrlRTFormulaDBDeploymentReason reason, CtrlRTFormulaDBResult status, bool fireEvent)
        {
            try
            {
                var formulas = GetRTFormulas();
                foreach (var formula in formulas)
                    formula.DeploymentFinished(reason, status);
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            DeploymentStatus = status;
            if (fireEvent && FormulasDeploymentFinished != null)
                FormulasDeploymentFinished(this, reason, status);
            ReportProblem();
        }

        /// <summary>
        /// Skipped while UpdatePerformanceManager has an action running; its EndDeferUpdates
        /// handler calls it again. Otherwise all three problem types are removed and at most one is
        /// reported, by priority: deployment failure, then parse error, then parse warning.
        /// </summary>
        void ReportProblem()
        {
            if (UpdatePerformanceManager.CurrentAction == UpdatePerformanceManager.Action.None)
            {
                var status = DeploymentStatus;
                var parseError = ParseError;
                var parseWarning = ParseWarning;
                if (m_ProblemContainer != null)
                {
                    m_ProblemContainer.RemoveProblem(this, ProblemType.RtfdbFailed);
                    m_ProblemContainer.RemoveProblem(this, ProblemType.Rtfdbfailed_ParsErr);
                    m_ProblemContainer.RemoveProblem(this, ProblemType.RtFdbFailed_ParseWorning);
                    if (status != CtrlRTFormulaDBResult.ok)
                        m_ProblemContainer.ReportProblem(this, ProblemType.RtfdbFailed, m_Mainframe?.MainFrameName, status);
                    else if (parseError)
                        m_ProblemContainer.ReportProblem(this, ProblemType.Rtfdbfailed_ParsErr, m_Mainframe?.MainFrameName, null);
                    else if (parseWarning)
                        m_ProblemContainer.ReportProblem(this, ProblemType.RtFdbFailed_ParseWorning, m_Mainframe?.MainFrameName, null);
                }
            }
        }

        /// <summary>
        /// The setter raises ParseErrorChanged and refreshes the problem report only on a real
        /// change.
        /// </summary>
        public bool ParseError
        {
            get { return _parseError; }
            private set
            {
                if (_parseError == value)
                    return;
                _parseError = value;
                if (ParseErrorChanged != null)
                    ParseErrorChanged(this, _parseError);
                ReportProblem();
            }
        }

        /// <summary>
        /// Same change-only behaviour as ParseError, for warnings.
        /// </summary>
        public bool ParseWarning
        {
            get { return _parseWarning; }
            private set
            {
                if (_parseWarning == value)
                    return;
                _parseWarning = value;
                if (ParseWarningChanged != null)
                    ParseWarningChanged(this, _parseWarning);
                ReportProblem();
            }
        }

        /// <summary>
        /// While events are suppressed only a flag is set, which the update loop consumes;
        /// otherwise both values are recomputed from all formulas.
        /// </summary>
        private void CheckParseErrorAndWarning()
        {
            if (EventsSupressed)
            {
                m_bErrorStatusUpdateChangedDuringUpdate = true;
                return;
            }

            ParseError = GetParseError();
            ParseWarning = GetParseWarning();
        }

        /// <summary>
        /// True when any formula's error list contains an error; false once disposal has begun.
        /// </summary>
        private bool GetParseError()
        {
            if (m_bDisposing || m_bDisposed) return false;
            foreach (var formula in GetRTFormulas())
            {
                if (formula.ErrorInfos.ContainsError())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// True when any formula's error list contains a warning; false once disposal has begun.
        /// </summary>
        private bool GetParseWarning()
        {
            if (m_bDisposing || m_bDisposed) return false;
            foreach (var formula in GetRTFormulas())
            {
                if (formula.ErrorInfos.ContainsWarning())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// At the end of deferred updates the parse state and problem report are brought up to
        /// date, since ReportProblem skipped while the action ran.
        /// </summary>
        private void UpdatePerformanceManager_EndDeferUpdates(UpdatePerformanceManager.Action action)
        {
            CheckParseErrorAndWarning();
            ReportProblem();
        }

        void _ICtrlRTFormulaDBEvents.RTFDBFunctionParametersChanged(int nodeId)
        {
            FunctionParametersChanged(nodeId);
        }

        /// <summary>
        /// Same routing as DeploymentStatusChanged: an exact channel match alone, otherwise each
        /// formula containing the node.
        /// </summary>
        private void FunctionParametersChanged(int nodeId)
        {
            try
            {
                var formulas = GetRTFormulas();
                foreach (var formula in formulas)
                {
                    if (formula.ChannelID == nodeId)
                    {
                        formula.FunctionParametersChanged();
                        return;
                    }
                }
                foreach (var formula in formulas)
                {
                    if (formula.ContainsNode(nodeId))
                        formula.FunctionParametersChanged();
                }
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }


        void _ICtrlRTFormulaDBEvents.RTFDBStorageInfoChanged(int systemUsed, int systemLimit)
        {
            RTFDBStorageInfoChanged(systemUsed, systemLimit);
        }


        /// <summary>
        /// Forwards the used and limit storage figures unchanged.
        /// </summary>
        private void RTFDBStorageInfoChanged(int systemUsed, int systemLimit)
        {
            if (StorageInfoChanged != null)
                StorageInfoChanged(this, systemUsed, systemLimit);
        }
        #endregion


        /// <summary>
        /// Returns a read-only copy taken under the lock, empty before the list exists, so callers
        /// may iterate it while the list changes.
        /// </summary>
        public ReadOnlyCollection<RTFormula> GetRTFormulas()
        {
            lock (m_FormulasLock)
            {
                if (m_Formulas == null)
                    return new ReadOnlyCollection<RTFormula>(new List<RTFormula>());
                return new ReadOnlyCollection<RTFormula>(new List<RTFormula>(m_Formulas));
            }
        }



        /// <summary>
        /// Maps a result code to its resource text; latencyExceeded is formatted with a line break,
        /// and codes not listed, ok included, fall back to the generic deployment error text.
        /// </summary>
        public static string GetFormatStringForStatus(CtrlRTFormulaDBResult status)
        {
            switch (status)
            {
                case CtrlRTFormulaDBResult.noSuchEntry:
                    return Resources.IDS_RTFDBResult_NoSuchEntry;
                case CtrlRTFormulaDBResult.duplicateChID:
                    return Resources.IDS_RTFDBResult_DuplicateChID;
                case CtrlRTFormulaDBResult.nok:
                    return Resources.IDS_RTFDBResult_Nok;
                case CtrlRTFormulaDBResult.cyclicDependency:
                    return Resources.IDS_RTFDBResult_CyclicDependency;
                case CtrlRTFormulaDBResult.notAllowedWhileAcquiringData:
                    return Resources.IDS_RTFDBResult_NotAllowedWhileAcquiringData;
                case CtrlRTFormulaDBResult.deploymentFailed:
                    return Resources.IDS_RTFDBResult_DeploymentFailed;
                case CtrlRTFormulaDBResult.notSupported:
                    return Resources.IDS_RTFDBResult_NotSupported;
                case CtrlRTFormulaDBResult.outOfResources:
                    return Resources.IDS_RTFDBResult_OutOfResources;
                case CtrlRTFormulaDBResult.externalClockMode:
                    return Resources.IDS_RTFDBResult_ExternalClockMode;
                case CtrlRTFormulaDBResult.duplicateNodeID:
                    return Resources.IDS_RTFDBResult_DuplicateNodeID;
                case CtrlRTFormulaDBResult.nodeID1Undefined:
                    return Resources.IDS_RTFDBResult_NodeID1Undefined;
                case CtrlRTFormulaDBResult.nodeID2Undefined:
                    return Resources.IDS_RTFDBResult_NodeID2Undefined;
                case CtrlRTFormulaDBResult.nodeID3Undefined:
                    return Resources.IDS_RTFDBResult_NodeID3Undefined;
                case CtrlRTFormulaDBResult.nodeID4Undefined:
                    return Resources.IDS_RTFDBResult_NodeID4Undefined;
                case CtrlRTFormulaDBResult.nodeID5Undefined:
                    return Resources.IDS_RTFDBResult_NodeID5Undefined;
                case CtrlRTFormulaDBResult.nodeID6Undefined:
                    return Resources.IDS_RTFDBResult_NodeID6Undefined;
                case CtrlRTFormulaDBResult.nodeID7Undefined:
                    return Resources.IDS_RTFDBResult_NodeID7Undefined;
                case CtrlRTFormulaDBResult.nodeID8Undefined:
                    return Resources.IDS_RTFDBResult_NodeID8Undefined;
                case CtrlRTFormulaDBResult.nodeID9Undefined:
                    return Resources.IDS_RTFDBResult_NodeID9Undefined;
                case CtrlRTFormulaDBResult.nodeID10Undefined:
                    return Resources.IDS_RTFDBResult_NodeID10Undefined;
                case CtrlRTFormulaDBResult.notLicensed:
                    return Resources.IDS_RTFDBResult_NotLicensed;
                case CtrlRTFormulaDBResult.invalidInputChannel:
                    return Resources.IDS_RTFDBResult_InvalidInputChannel;
                case CtrlRTFormulaDBResult.invalidSubscriptionID:
                    return Resources.IDS_RTFDBResult_InvalidSubscriptionID;
                case CtrlRTFormulaDBResult.inconsistentAdministration:
                    return Resources.IDS_RTFDBResult_InconsistentAdministration;
                case CtrlRTFormulaDBResult.fieldbusPolicy:
                    return Resources.IDS_RTFDBResult_FieldBusPolicy;
                case CtrlRTFormulaDBResult.fieldbusIndices:
                    return Resources.IDS_RTFDBResult_FieldBusIndices;
                case CtrlRTFormulaDBResult.invalidRecorder:
                    return Resources.IDS_RTFDBResult_InvalidRecorder;
                case CtrlRTFormulaDBResult.invalidOperation:
                    return Resources.IDS_RTFDBResult_InvalidOperation;
                case CtrlRTFormulaDBResult.unknownNodeID:
                    return Resources.IDS_RTFDBResult_UnknownNodeID;
                case CtrlRTFormulaDBResult.latencyExceeded:
                    return string.Format(Resources.IDS_RTFDBResult_LatencyExceeded, System.Environment.NewLine);
                case CtrlRTFormulaDBResult.noRtFdbRecorders:
                    return Resources.IDS_RTFDBResult_NoRtFdbRecorders;
                case CtrlRTFormulaDBResult.acqModCpuOutOfResources:
                    return Resources.IDS_RTFDBResult_AcqModCPU_OutOfResources;
                case CtrlRTFormulaDBResult.maxNrOfIntCalculationsExceeded:
                    return Resources.IDS_RTFDBResult_MaxNrOfIntCalculationsExceeded;
                case CtrlRTFormulaDBResult.crossBoardCycleError:
                    return Resources.IDS_RTFDBResult_CrossBoardCycleError;
                case CtrlRTFormulaDBResult.outOfCycleEventReceiver:
                    return Resources.IDS_RTFDBResult_OutOfCycleEventReceiver;
                case CtrlRTFormulaDBResult.outOfCycleTimers:
                    return Resources.IDS_RTFDBResult_OutOfCycleTimers;
                case CtrlRTFormulaDBResult.outOfCycleDetectors:
                    return Resources.IDS_RTFDBResult_OutOfCycleDetectors;
                case CtrlRTFormulaDBResult.outOfResultBuffers:
                    return Resources.IDS_RTFDBResult_OutOfResultBuffers;
                case CtrlRTFormulaDBResult.outOfSyncTransportMemory:
                    return Resources.IDS_RTFDBResult_OutOfSyncTransportMemory;
                case CtrlRTFormulaDBResult.outOfAsyncStorageBuffers:
                    return Resources.IDS_RTFDBResult_OutOfAsyncStorageBuffers;
                case CtrlRTFormulaDBResult.noAsyncSubscriptionGroup:
                    return Resources.IDS_RTFDBResult_NoAsyncSubscriptionGroup;
                case CtrlRTFormulaDBResult.tooFewArguments:
                    return Resources.IDS_RTFDBResult_TooFewArguments;
                case CtrlRTFormulaDBResult.tooManyArguments:
                    return Resources.IDS_RTFDBResult_TooManyArguments;
                case CtrlRTFormulaDBResult.outOfEventCycleDetectors:
                    return Resources.IDS_RTFDBResult_OutOfEventCycleDetectors;
                case CtrlRTFormulaDBResult.sampleFrequencyTooLow:
                    return Resources.IDS_RTFDBResult_SampleFrequencyTooLow;
                case CtrlRTFormulaDBResult.storageModeABA_Notsupported:
                    return Resources.IDS_RTFDBResult_StorageModeABA_Notsupported;
                case CtrlRTFormulaDBResult.crossBoardSyncMathNotAllowed:
                    return Resources.IDS_RTFDBResult_CrossBoardSyncMathNotAllowed;
                case CtrlRTFormulaDBResult.tooManyCycleSourcesPerRecorder:
                    return Resources.IDS_RTFDBResult_TooManyCycleSourcesPerRecorder;
                case CtrlRTFormulaDBResult.incorrectNrOfNodes:
                    return Resources.IDS_RTFDBResult_IncorrectNrOfNodes;
                case CtrlRTFormulaDBResult.outOfHWFilters:
                    return Resources.IDS_RTFDBResult_OutOfHWFilters;
                case CtrlRTFormulaDBResult.hwFilterAlreadyUsed:
                    return Resources.IDS_RTFDBResult_HWFilterAlreadyUsed;
                case CtrlRTFormulaDBResult.calculationLatencyExceeded:
                    return Resources.IDS_RTFDBResult_CalculationLatencyExceeded;
                case CtrlRTFormulaDBResult.itfModCpuOutOfResources:
                    return Resources.IDS_RTFDBResult_ItfModCPU_OutOfResources;
                case CtrlRTFormulaDBResult.sampleFrequencyTooHigh:
                    return Resources.IDS_RTFDBResult_SampleFrequencyTooHigh;
                case CtrlRTFormulaDBResult.canLayoutInvalid:
                    return Resources.IDS_RTFDBResult_CANLayoutInvalid;
                case CtrlRTFormulaDBResult.linearizationTableInvalid:
                    return Resources.IDS_RTFDBResult_LinearizationTableInvalid;
                case CtrlRTFormulaDBResult.unsupportedBinaryClockbase:
                    return Resources.IDS_RTFDBResult_UnsupportedBinaryClockbase;
                case CtrlRTFormulaDBResult.tooManyAlarmFormulas:
                    return Resources.IDS_RTFDBResult_TooManyAlarmFormulas;
                case CtrlRTFormulaDBResult.outOfExternalEventCycleDetectors:
                    return Resources.IDS_RTFDBResult_OutOfExternalEventCycleDetectors;
                case CtrlRTFormulaDBResult.incompatibleEventOutMode:
                    return Resources.IDS_RTFDBResult_IncompatibleEventOutMode;
                case CtrlRTFormulaDBResult.duplicateEtherCatPDO:
                    return Resources.IDS_RTFDBResult_DuplicateEtherCatPDO;
                case CtrlRTFormulaDBResult.invalidEtherCatPDOIndex:
                    return Resources.IDS_RTFDBResult_InvalidEtherCatPDOIndex;
                case CtrlRTFormulaDBResult.invalidCANMessageID:
                    return Resources.IDS_RTFDBResult_InvalidCANMessageID;
                case CtrlRTFormulaDBResult.sampleFrequencyTooHigh50KS:
                    return Resources.IDS_RTFDBResult_SampleFrequencyTooHigh50KS;
                case CtrlRTFormulaDBResult.exceededHarmonicsPerRecorderLimit:
                    return Resources.IDS_RTFDBResult_ExceededHarmonicsPerRecorderLimit;
                case CtrlRTFormulaDBResult.duplicateFieldbusName:
                    return Resources.IDS_RTFDBResult_DuplicateFieldbusName;

                default:
                    return Resources.IDS_ERR_DEPLOYMENT;
            }
        }

        #region IProblemProvider Members

        public event ProblemDelegate ProblemAdded;

        public event ProblemDelegate ProblemRemoved;

        public event ProblemDelegate AggregateProblemAdded;

        public event ProblemDelegate AggregateProblemRemoved;

        public event ProblemProviderNameDelegate ProviderNameChanged;


        void ProblemProviderNameChanged(string newName)
        {
            if (ProviderNameChanged != null)
                ProviderNameChanged(this, newName);
        }

        /// <summary>
        /// Zero once Dispose has released the container.
        /// </summary>
        public int ProblemCount
        {
            get { return (m_ProblemContainer != null ? m_ProblemContainer.ProblemCount : 0); }
        }

        public int AggregateProblemCount
        {
            get { return (m_ProblemContainer != null ? m_ProblemContainer.AggregateProblemCount : 0); }
        }

        public string Name
        {
            get
            {
                return "Real-time Formulas";
            }
        }

        public ProblemProviderType ProviderType
        {
            get { return ProblemProviderType.Formulas; }
        }

        /// <summary>
        /// The parent owner cast to a provider; null when that owner is not also a provider.
        /// </summary>
        public IProblemProvider Parent
        {
            get { return GetProblemProviderParent() as IProblemProvider; }
        }

        /// <summary>
        /// Returns null once Dispose has released the container.
        /// </summary>
        public IProblem Problem(int Index)
        {
            return (m_ProblemContainer != null) ? m_ProblemContainer.GetProblem(Index) : null;
        }

        public IProblem AggregateProblem(int Index)
        {
            return (m_ProblemContainer != null) ? m_ProblemContainer.GetAggregateProblem(Index) : null;
        }

        public void FireProblemAdded(IProblemProvider provider, IProblem problem)
        {
            if (ProblemAdded != null)
                ProblemAdded(provider, problem);
        }

        public void FireProblemRemoved(IProblemProvider provider, IProblem problem)
        {
            if (ProblemRemoved != null)
                ProblemRemoved(provider, problem);
        }

        /// <summary>
        /// Raises the local event, then passes the same provider and problem to the parent owner,
        /// if any.
        /// </summary>
        public void FireAggregateProblemAdded(IProblemProvider provider, IProblem problem)
        {
            if (AggregateProblemAdded != null)
                AggregateProblemAdded(provider, problem);

            var parent = GetProblemProviderParent();
            if (parent != null)
                parent.FireAggregateProblemAdded(provider, problem);
        }

        /// <summary>
        /// Same forwarding as FireAggregateProblemAdded, for removals.
        /// </summary>
        public void FireAggregateProblemRemoved(IProblemProvider provider, IProblem problem)
        {
            if (AggregateProblemRemoved != null)
                AggregateProblemRemoved(provider, problem);

            var parent = GetProblemProviderParent();
            if (parent != null)
                parent.FireAggregateProblemRemoved(provider, problem);
        }


        #endregion

        #region IProblemProviderOwner Members

        /// <summary>
        /// Appends the registered child providers to the caller's list.
        /// </summary>
        public void GetChildProblemProviders(List<IProblemProvider> providers)
        {
            providers.AddRange(m_lstLocalProviders);
        }

        public IProblemProviderOwner GetProblemProviderParent()
        {
            return m_ProblemProviderParent;
        }

        /// <summary>
        /// Duplicates are ignored, so each provider is listed once.
        /// </summary>
        public void AddChildProblemProvider(IProblemProvider provider)
        {
            if (m_lstLocalProviders.Contains(provider))
                return;

            m_lstLocalProviders.Add(provider);
        }

        public void RemoveChildProblemProvider(IProblemProvider provider)
        {
            m_lstLocalProviders.Remove(provider);
        }

        #endregion



        /// <summary>
        /// Null or empty names return null without a search.
        /// </summary>
        IFormula IFormulas.GetFormulaByName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            return this[name];
        }

        IFormula IFormulas.GetFormulaByName(string name, int maxIndex)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            var formula = this[name];
            if (formula == null)
                return null;
            if (maxIndex <= 0)
                return null;
            if (formula.LineNumber > maxIndex)
                return null;
            return formula;
        }
    }
}
