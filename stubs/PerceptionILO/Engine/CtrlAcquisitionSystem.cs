// Stand-in for the acquisition engine (Perception.ILO): the simulated acquisition system: the configured
// (available) mainframes, the connected mainframes, the groups of their recorders, the acquisition setup and
// the acquisition state. The simulated hardware has no sequencer and never reports over-temperature or
// voltage errors; its mainframes run free (no timebase synchronisation).
// It saves its settings (the acquisition setup, the connected mainframes and their settings) as XML into a COM
// stream and loads them back, connecting the saved mainframes (IPersistStreamInit). It is the top problem
// provider: the problems of the providers below its mainframes (their formula databases) add up here.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Xml.Linq;
using Perception.Core.Serialization;
using Perception.Interfaces;
using Perception.ILO.Engine.Drivers;
using PerceptionDriver;
using System.Windows.Forms;
using Perception.ILO.Engine.Interfaces;
using Perception.ILO.Engine.Setup;
using Perception.ILO.Engine.Simulation;

namespace Perception.ILO.Engine
{
    public class CtrlAcquisitionSystem : IDisposable, IPersistStreamInit, IProblemProvider, IProblemProviderOwner
    {
        public delegate void InitializingDelegate(object sender, CtrlAcquisitionSystemInitAction Action, int ActionPercentage, string ActionInfo, string ActionInfoLocal, int TotalPercentage);
        public delegate void MessageBoxDelegateResultCallback(DialogResult Result);
        public delegate void MessageBoxDelegate(MessageBoxAction Action, object[] CaptionParams, object[] MessageParams, MessageBoxDelegateResultCallback callback);
        public delegate void SequencerStateChangedDelegate(object sender, SequencerStatus Status);
        public delegate void SetDefaultSettingsDelegate();
        public delegate void SystemSyncInformationChangedDelegate();
        public delegate void OverTemperature_ErrorDelegate(object sender, CtrlMainFrame MainFrame, CtrlNfyType Type, int OneBasedSlotNumber, CtrlHardwareElement HardwareElement, double Temperature);
        public delegate void OverVoltage_ErrorDelegate(object sender, CtrlMainFrame MainFrame, CtrlNfyType Type, int OneBasedSlotNumber, CtrlHardwareElement HardwareElement, double Voltage);
        public delegate void UnderVoltage_ErrorDelegate(object sender, CtrlMainFrame MainFrame, CtrlNfyType Type, int OneBasedSlotNumber, CtrlHardwareElement HardwareElement, double Voltage);

        /// <summary>Raised when the engine needs the user to answer a message (a driver's unsupported mainframe).</summary>
        public static event MessageBoxDelegate MessageBoxNeeded;

        /// <summary>Raised after a capability updater was registered or unregistered.</summary>
        internal static event Action CapabilityUpdaterCollectionChanged;

        public event InitializingDelegate Initializing;
        public event SequencerStateChangedDelegate SequencerStateChanged;
        public event SetDefaultSettingsDelegate SetDefaultSettingsStarted;
        public event SetDefaultSettingsDelegate SetDefaultSettingsFinished;
        public event SystemSyncInformationChangedDelegate SystemSyncInformationChanged;
        public event OverTemperature_ErrorDelegate OverTemperature_Error;
        public event OverVoltage_ErrorDelegate OverVoltage_Error;
        public event UnderVoltage_ErrorDelegate UnderVoltage_Error;

        readonly SystemState m_State;
        readonly List<DriverHost> m_Drivers = new List<DriverHost>();
        readonly ProblemContainer m_Problems;
        readonly List<IProblemProvider> m_ProblemProviders = new List<IProblemProvider>();

        internal CtrlAcquisitionSystem()
        {
            m_Problems = new ProblemContainer(this, "AcquisitionSystem");
            Configuration = new CfgConfiguration(this);
            MainFrames = new CtrlMainFrames();
            Groups = new CtrlGroups(this);
            var setup = new AcquisitionSetup(this);
            AcquisitionSetup = setup;
            m_State = new SystemState(setup);
            Acquisition = new Acquisition(this);
            Configuration.ScanForMainframes();
        }

        public CfgConfiguration Configuration { get; }
        public CtrlMainFrames MainFrames { get; }
        public CtrlGroups Groups { get; }
        public IAcquisitionSetup AcquisitionSetup { get; }
        public IAcquisitionSystem AcquisitionSystem => m_State;

        public CtrlIntegratedSystemType IntegratedSystemType { get; set; } = CtrlIntegratedSystemType.NONE;
        public CtrlAcquisitionSystemUserMode UserMode { get; set; } = CtrlAcquisitionSystemUserMode.AS_UM_DESIGNER;

        /// <summary>Measured speed of the PC disk that recordings go to (MB/s, NaN when unknown).</summary>
        public double PCDiskSpeed { get; set; } = double.NaN;

        /// <summary>True while the system applies stored settings.</summary>
        public bool IsLoading { get; private set; }

        /// <summary>The system sequencer; the simulated hardware has none.</summary>
        public object Sequencer => null;

        public SequencerStatus SequencerState => SequencerStatus.CtrlSysSeqStatus_NotPresent;

        internal bool IsDisposed { get; private set; }

        /// <summary>The clock of the simulated hardware that produces the samples.</summary>
        internal Acquisition Acquisition { get; }

        public static void FireCapabilityUpdaterCollectionChanged()
        {
            CapabilityUpdaterCollectionChanged?.Invoke();
        }

        /// <summary>Asks the program to show a message; the callback gets the user's answer.</summary>
        internal static void RequestMessageBox(MessageBoxAction action, object[] captionParams, object[] messageParams, MessageBoxDelegateResultCallback callback)
        {
            MessageBoxNeeded?.Invoke(action, captionParams, messageParams, callback);
        }

        /// <summary>
        /// Hosts an acquisition driver: its configuration monitor is polled for mainframes, which appear in the
        /// configuration and connect like the simulated ones. The engine disposes the monitor when it goes away.
        /// </summary>
        public void RegisterDriver(IDrvConfigurationMonitor Monitor)
        {
            if (Monitor == null)
                return;
            lock (m_Drivers)
            {
                if (m_Drivers.Any(d => ReferenceEquals(d.Monitor, Monitor)))
                    return;
                m_Drivers.Add(new DriverHost(this, Monitor));
            }
        }

        internal List<DriverHost> Drivers
        {
            get { lock (m_Drivers) return new List<DriverHost>(m_Drivers); }
        }

        /// <summary>Tells each driver whether its mainframes record, preview or are off.</summary>
        internal void UpdateDriverStates()
        {
            foreach (var host in Drivers)
            {
                var recorders = MainFrames.Where(m => m.DriverHost == host).SelectMany(m => m.Recorders).ToList();
                host.SetRecordingState(recorders.Any(r => r.Storing) ? DrvRecordingState.Recording
                    : recorders.Any(r => r.RunState != RecorderRunState.Idle) ? DrvRecordingState.Preview : DrvRecordingState.Off);
            }
        }

        /// <summary>True when there is hardware whose configuration is worth saving.</summary>
        public bool ShouldSave(bool hardwareConfiguration)
        {
            return MainFrames.Count > 0;
        }

        /// <summary>Puts every connected channel and the acquisition setup back to the simulated hardware's defaults.</summary>
        public void SetDefaultSetting()
        {
            SetDefaultSettingsStarted?.Invoke();
            IsLoading = true;
            try
            {
                Initializing?.Invoke(this, CtrlAcquisitionSystemInitAction.csInitializing, 0, "Default settings", "Default settings", 0);
                foreach (CtrlMainFrame mainFrame in MainFrames)
                    foreach (CtrlRecorder recorder in mainFrame.Recorders)
                        recorder.SetDefaults();
                var setup = (AcquisitionSetup)AcquisitionSetup;
                setup.DataStorageMode = CtrlDataStorageMode.Continuous;
                setup.StopFlags = CtrlRecordingStopMode.OnManualStop;
                setup.PreTriggerInSeconds = 0;
                setup.PostTriggerInSeconds = 1;
                Initializing?.Invoke(this, CtrlAcquisitionSystemInitAction.csNone, 100, "Default settings", "Default settings", 100);
            }
            finally
            {
                IsLoading = false;
                SetDefaultSettingsFinished?.Invoke();
            }
        }

        /// <summary>The system's synchronisation: the simulated mainframes run free, each on its own clock.</summary>
        public void GetSystemSyncInformation(ref CtrlMasterTimebaseSyncSource SyncSource, ref CtrlSettingStatus SyncProtocolSettingStatus,
            ref CtrlMasterTimebaseSyncStatus SyncStatus, ref CtrlSettingStatus SyncStatusSettingStatus,
            ref CtrlMasterSlaveMode MasterSlaveMode, ref CtrlSettingStatus MasterSlaveModeSettingStatus)
        {
            SyncSource = CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourceNone;
            SyncStatus = CtrlMasterTimebaseSyncStatus.perfCtrlMasterTimebaseSyncStatusNone;
            MasterSlaveMode = CtrlMasterSlaveMode.perfCtrlMasterSlaveModeDisable;
            SyncProtocolSettingStatus = SyncStatusSettingStatus = MasterSlaveModeSettingStatus = CtrlSettingStatus.Valid;
        }

        /// <summary>True when all PTP mainframes follow one grandmaster; with no PTP mainframe this holds trivially.</summary>
        public void GetSystemPtpAllSameMaster(ref bool SameMaster)
        {
            SameMaster = true;
        }

        #region Settings (IPersistStreamInit)

        /// <summary>Writes the acquisition setup and each connected mainframe's settings.</summary>
        public void Save(IStream stream, bool clearDirty)
        {
            var settings = new XElement("AcquisitionSystem", ((AcquisitionSetup)AcquisitionSetup).CreateSettings(),
                MainFrames.Select(m => m.CreateSettings()));
            ComStream.Write(stream, Encoding.UTF8.GetBytes(settings.ToString()));
        }

        /// <summary>
        /// Connects each saved mainframe that is available and applies its settings, then the acquisition setup;
        /// Initializing reports the progress. Settings this engine did not write change nothing.
        /// </summary>
        public void Load(IStream stream)
        {
            XElement settings;
            try
            {
                settings = XElement.Parse(Encoding.UTF8.GetString(ComStream.ReadAll(stream)));
            }
            catch (System.Xml.XmlException)
            {
                Initializing?.Invoke(this, CtrlAcquisitionSystemInitAction.csInitFailed, 100, "Settings", "Settings", 100);
                return;
            }
            IsLoading = true;
            try
            {
                var mainFrames = settings.Elements("MainframeSettings").ToList();
                for (int i = 0; i < mainFrames.Count; i++)
                {
                    string name = (string)mainFrames[i].Attribute("Name");
                    int percentage = 100 * i / mainFrames.Count;
                    var cfg = Configuration[name];
                    Initializing?.Invoke(this, cfg == null ? CtrlAcquisitionSystemInitAction.csWarning : CtrlAcquisitionSystemInitAction.csInitializing,
                        0, name, name, percentage);
                    CtrlMainFrame mainFrame = null;
                    cfg?.Connect("", "", "", Encoding.UTF8.GetBytes(mainFrames[i].ToString()), ref mainFrame);
                }
                ((AcquisitionSetup)AcquisitionSetup).ApplySettings(settings);
                Initializing?.Invoke(this, CtrlAcquisitionSystemInitAction.csNone, 100, "Settings", "Settings", 100);
            }
            finally
            {
                IsLoading = false;
            }
        }

        #endregion

        #region Problems (IProblemProvider, IProblemProviderOwner)

        public event ProblemDelegate ProblemAdded;
        public event ProblemDelegate ProblemRemoved;
        public event ProblemDelegate AggregateProblemAdded;
        public event ProblemDelegate AggregateProblemRemoved;
        public event ProblemProviderNameDelegate ProviderNameChanged;

        string IProblemProvider.Name => "Acquisition System";

        /// <summary>The engine's problems are those of its formula databases.</summary>
        public ProblemProviderType ProviderType => ProblemProviderType.Formulas;

        public int ProblemCount => m_Problems.ProblemCount;
        public int AggregateProblemCount => m_Problems.AggregateProblemCount;
        public IProblem Problem(int Index) => m_Problems.GetProblem(Index);
        public IProblem AggregateProblem(int Index) => m_Problems.GetAggregateProblem(Index);

        public void AddChildProblemProvider(IProblemProvider provider)
        {
            lock (m_ProblemProviders)
                if (!m_ProblemProviders.Contains(provider))
                    m_ProblemProviders.Add(provider);
        }

        public void RemoveChildProblemProvider(IProblemProvider provider)
        {
            lock (m_ProblemProviders)
                m_ProblemProviders.Remove(provider);
        }

        /// <summary>The providers below the system and below its mainframes.</summary>
        public void GetChildProblemProviders(List<IProblemProvider> providers)
        {
            lock (m_ProblemProviders)
                providers.AddRange(m_ProblemProviders);
            foreach (CtrlMainFrame mainFrame in MainFrames)
                mainFrame.GetChildProblemProviders(providers);
        }

        public IProblemProviderOwner GetProblemProviderParent() => null;

        public void FireAggregateProblemAdded(IProblemProvider provider, IProblem problem)
        {
            m_Problems.AddAggregate(problem);
            AggregateProblemAdded?.Invoke(provider, problem);
        }

        public void FireAggregateProblemRemoved(IProblemProvider provider, IProblem problem)
        {
            m_Problems.RemoveAggregate(problem);
            AggregateProblemRemoved?.Invoke(provider, problem);
        }

        #endregion

        /// <summary>Called by the groups when their acquisition state changes.</summary>
        internal void UpdateState()
        {
            m_State.Update(Groups.GroupAll);
        }

        public void Dispose()
        {
            if (IsDisposed)
                return;
            Groups.GroupAll.Shutdown();
            foreach (CtrlMainFrame mainFrame in MainFrames)
                mainFrame.Disconnect();
            Configuration.Dispose();
            foreach (var host in Drivers)
                host.Dispose();
            lock (m_Drivers)
                m_Drivers.Clear();
            IsDisposed = true;
        }

        /// <summary>The system-wide acquisition state the view models follow.</summary>
        class SystemState : NotifyingObject, IAcquisitionSystem
        {
            CtrlAcquisitionState m_State = CtrlAcquisitionState.Idle;

            internal SystemState(IAcquisitionSetup setup)
            {
                AcquisitionSetup = setup;
            }

            public CtrlAcquisitionState AcquisitionState => m_State;

            public IAcquisitionSetup AcquisitionSetup { get; }

            internal void Update(CtrlGroup groupAll)
            {
                var state = groupAll.AcquisitionState;
                if (state == m_State)
                    return;
                m_State = state;
                Notify(nameof(AcquisitionState));
            }
        }
    }
}
