// Stand-in for the acquisition engine (Perception.ILO): a connected mainframe: its recorders, storage state,
// field-bus and timebase settings, and the real-time formula database the engine runs on it. The formula
// database is reached, as on the real engine, through the non-public properties RTFormulaDBWrapper and
// ComInterface. It owns the formula database's problem provider, is the parent problem provider under the
// mainframe's name (IProblemProvider) and passes its problems up to the acquisition system (IProblemProviderOwner).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Perception.ILO.Engine.Simulation;
using Perception.ILO.Interops.Engine;
using Perception.Interfaces;

namespace Perception.ILO.Engine
{
    public class CtrlMainFrame : IDisposable, IProblemProvider, IProblemProviderOwner
    {
        public delegate void FieldBusSettingsChangedDelegate(object sender, CtrlFieldBusSettingItem Mask, CtrlFieldBusConfigurationMode ConfigMode,
            double MinimumLatency, bool OverrideLatency, double UserDefinedLatency, bool OverrideNaN, double UserDefinedNaN);

        public event FieldBusSettingsChangedDelegate FieldBusSettingsChanged;

        readonly CfgMainFrame m_Configuration;
        readonly MainframeSpec m_Spec;
        CtrlFieldBusConfigurationMode m_FieldBusMode = CtrlFieldBusConfigurationMode.noEtherCAT;
        double m_MinimumLatency, m_UserLatency, m_UserNaN = double.NaN;
        bool m_OverrideLatency, m_OverrideNaN;

        internal CtrlMainFrame(CtrlAcquisitionSystem system, CfgMainFrame configuration, MainframeSpec spec)
        {
            AcquisitionSystem = system;
            m_Configuration = configuration;
            m_Spec = spec;
            Name = spec?.Name ?? configuration.Name;
            Type = spec?.Type ?? configuration.Type;
            Serial = spec?.Serial ?? string.Empty;
            Address = spec?.Address ?? string.Empty;
            Recorders = new CtrlRecorders();
            if (spec != null)
                foreach (var recorderSpec in spec.Recorders)
                    Recorders.Add(new CtrlRecorder(this, recorderSpec));
            CtrlConfiguredBoot = new CtrlConfiguredBoot(this);
            CANOutAdapter = new CtrlNonAcqModule();
            EtherCATCard = new CtrlNonAcqModule();
            RTFSources = new RTFSources(this);
            RTFormulaDBWrapper = new RTFormulaDBWrapper(this);
            ComInterface = new CtrlMainFrameComInterface(RTFormulaDBWrapper);
            m_Problems = new ProblemContainer(this, Name);
        }

        public string Name { get; }
        public string PhysicalName => Name;
        public string Type { get; }
        internal string Serial { get; }
        internal string Address { get; }

        /// <summary>The host of the driver that provides this mainframe, null for a simulated one.</summary>
        internal Drivers.DriverHost DriverHost => m_Spec?.Host;

        public CtrlAcquisitionSystem AcquisitionSystem { get; }
        public CtrlRecorders Recorders { get; }
        public CtrlConfiguredBoot CtrlConfiguredBoot { get; }
        public CtrlNonAcqModule CANOutAdapter { get; }
        public CtrlNonAcqModule EtherCATCard { get; }

        /// <summary>Where this mainframe stores recordings: the simulated mainframes have no disk, data goes to the PC.</summary>
        public CtrlDiskLocation DiskLocation => CtrlDiskLocation.CtrlDiskLocationPC;

        /// <summary>True while data of this mainframe's recorders is being stored.</summary>
        public bool StorageActive => Recorders.Any(r => r.Storing);

        /// <summary>The simulated mainframes cannot be configured without being connected.</summary>
        public bool OfflineSupported => false;

        /// <summary>The mainframe's settings as an XML fragment, as the workbench stores them.</summary>
        public string OfflineConfiguration => CreateSettings().ToString(SaveOptions.DisableFormatting);

        public bool IsDisposed { get; private set; }

        #region Timebase (the simulated mainframes run free on their own clock)

        public CtrlMasterTimebaseSyncSource TimebaseSyncSource => CtrlMasterTimebaseSyncSource.perfCtrlMasterTimebaseSyncSourceNone;
        public bool PtpAccurateClockRequired => false;
        public CtrlPtpAccurateClockStatus PtpAccurateClockStatus => CtrlPtpAccurateClockStatus.perfCtrlPtpAccurateClockStatusUnknown;
        public string PtpMasterMacAddress => string.Empty;

        public void GetMasterTimebaseSettings(CtrlMainFrameMasterTimebaseSettingItem Item, ref CtrlMasterTimebaseSyncSource SyncSource,
            ref CtrlMasterTimebaseSyncStatus SyncStatus, ref CtrlMasterSlaveMode MasterSlaveMode)
        {
            SyncSource = TimebaseSyncSource;
            SyncStatus = CtrlMasterTimebaseSyncStatus.perfCtrlMasterTimebaseSyncStatusNone;
            MasterSlaveMode = CtrlMasterSlaveMode.perfCtrlMasterSlaveModeDisable;
        }

        #endregion

        #region Field bus and features

        public CtrlFieldBusConfigurationMode FieldBusConfigurationMode => m_FieldBusMode;

        public void GetFieldBusSettings(CtrlFieldBusSettingItem Mask, ref CtrlFieldBusConfigurationMode ConfigMode, ref double MinimumLatency,
            ref bool OverrideLatency, ref double UserDefinedLatency, ref bool OverrideNaN, ref double UserDefinedNaN)
        {
            ConfigMode = m_FieldBusMode;
            MinimumLatency = m_MinimumLatency;
            OverrideLatency = m_OverrideLatency;
            UserDefinedLatency = m_UserLatency;
            OverrideNaN = m_OverrideNaN;
            UserDefinedNaN = m_UserNaN;
        }

        public void SetFieldBusSettings(CtrlFieldBusSettingItem Mask, CtrlFieldBusConfigurationMode ConfigMode, double MinimumLatency,
            bool OverrideLatency, double UserDefinedLatency, bool OverrideNaN, double UserDefinedNaN)
        {
            if ((Mask & CtrlFieldBusSettingItem.ConfigurationMode) != 0)
                m_FieldBusMode = ConfigMode;
            if ((Mask & CtrlFieldBusSettingItem.Latency) != 0)
            {
                m_MinimumLatency = MinimumLatency;
                m_OverrideLatency = OverrideLatency;
                m_UserLatency = UserDefinedLatency;
            }
            if ((Mask & CtrlFieldBusSettingItem.NaN) != 0)
            {
                m_OverrideNaN = OverrideNaN;
                m_UserNaN = UserDefinedNaN;
            }
            FieldBusSettingsChanged?.Invoke(this, Mask, m_FieldBusMode, m_MinimumLatency, m_OverrideLatency, m_UserLatency, m_OverrideNaN, m_UserNaN);
        }

        /// <summary>The simulated mainframes offer neither the GEN DAQ API nor XCP on Ethernet.</summary>
        public bool GetFeatureEnabled(CtrlMainFrameFeature Feature) => false;

        #endregion

        #region Real-time formula database

        /// <summary>True when the mainframe runs a real-time formula database.</summary>
        public bool RTFDBAllowed => true;

        /// <summary>The name of the virtual recorder that carries this mainframe's formula results.</summary>
        public string FormulaRecorderName => Name + "_Formulas";

        /// <summary>The sources (channels and formula results) that formulas on this mainframe can use.</summary>
        public RTFSources RTFSources { get; }

        internal RTFormulaDBWrapper RTFormulaDBWrapper { get; }

        internal ICtrlMainFrame ComInterface { get; }

        #endregion

        #region Problem providers (the formula database) below the mainframe

        readonly List<IProblemProvider> m_ProblemProviders = new List<IProblemProvider>();
        readonly ProblemContainer m_Problems;

        public event ProblemDelegate ProblemAdded, ProblemRemoved, AggregateProblemAdded, AggregateProblemRemoved;
        public event ProblemProviderNameDelegate ProviderNameChanged;

        /// <summary>The mainframe's problems are those of its formula database.</summary>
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

        public void GetChildProblemProviders(List<IProblemProvider> providers)
        {
            lock (m_ProblemProviders)
                providers.AddRange(m_ProblemProviders);
        }

        public IProblemProviderOwner GetProblemProviderParent() => AcquisitionSystem;

        public void FireAggregateProblemAdded(IProblemProvider provider, IProblem problem)
        {
            m_Problems.AddAggregate(problem);
            AggregateProblemAdded?.Invoke(provider, problem);
            AcquisitionSystem.FireAggregateProblemAdded(provider, problem);
        }

        public void FireAggregateProblemRemoved(IProblemProvider provider, IProblem problem)
        {
            m_Problems.RemoveAggregate(problem);
            AggregateProblemRemoved?.Invoke(provider, problem);
            AcquisitionSystem.FireAggregateProblemRemoved(provider, problem);
        }

        #endregion

        public static void RegisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlMainFrameCapabilities> CapabilitiesUpdater) =>
            CapabilityUpdaters<CtrlMainFrameCapabilities>.Register(CapabilitiesUpdater);

        public static void UnregisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlMainFrameCapabilities> CapabilitiesUpdater) =>
            CapabilityUpdaters<CtrlMainFrameCapabilities>.Unregister(CapabilitiesUpdater);

        /// <summary>Arms the trigger of this mainframe's recorders for the next trigger.</summary>
        public void TriggerArm()
        {
            foreach (CtrlRecorder recorder in Recorders)
                recorder.Armed = true;
            AcquisitionSystem.Groups.GroupAll.FireTriggerState();
        }

        /// <summary>Stops this mainframe's part of an acquisition, removes its recorders from the groups and disconnects it.</summary>
        public void Disconnect()
        {
            if (IsDisposed)
                return;
            var groups = AcquisitionSystem.Groups;
            foreach (CtrlRecorder recorder in Recorders)
                groups.RemoveRecorder(recorder);
            AcquisitionSystem.MainFrames.Disconnect(this);
            m_Spec?.Driver?.Disconnect();
            m_Configuration.Disconnected();
            Dispose();
        }

        public void Dispose()
        {
            if (IsDisposed)
                return;
            IsDisposed = true;
            foreach (CtrlRecorder recorder in Recorders)
                recorder.Dispose();
        }

        #region Settings blob

        /// <summary>The mainframe's settings: each recorder's rate and each channel's state, span, offset and units.</summary>
        internal XElement CreateSettings() =>
            new XElement("MainframeSettings", new XAttribute("Name", Name), new XAttribute("Type", Type),
                Recorders.Select(r => r.CreateSettings()));

        internal byte[] GetSettings() => Encoding.UTF8.GetBytes(CreateSettings().ToString());

        /// <summary>Applies settings this engine wrote; settings of unknown recorders or channels are skipped.</summary>
        internal void ApplySettings(byte[] settings)
        {
            XElement root;
            try
            {
                using (var reader = new StreamReader(new MemoryStream(settings), Encoding.UTF8))
                    root = XElement.Parse(reader.ReadToEnd());
            }
            catch (Exception)
            {
                return; // not a settings blob of this engine
            }
            foreach (var element in root.Elements("Recorder"))
                Recorders.FirstOrDefault(r => r.Name == (string)element.Attribute("Name"))?.ApplySettings(element);
        }

        internal static double ParseDouble(XAttribute attribute, double fallback) =>
            attribute != null && double.TryParse(attribute.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : fallback;

        #endregion

        public override string ToString() => Name;
    }
}
