// Stand-in for the acquisition engine (Perception.ILO): the acquisition setup of the simulated system. The
// acquisition reads it when it starts: storage mode, trigger sources, duration and sweep count. The engine's
// settings save it and its trigger setup.
using System.Xml.Linq;
using Perception.ILO.Engine.Interfaces;

namespace Perception.ILO.Engine.Setup
{
    internal class AcquisitionSetup : NotifyingObject, IAcquisitionSetup
    {
        CtrlDataStorageMode m_DataStorageMode = CtrlDataStorageMode.Continuous;
        double m_PreTrigger, m_PostTrigger = 1;
        CtrlPostTriggerMode m_PostTriggerMode = CtrlPostTriggerMode.Off;
        CtrlRecordingStartMode m_StartFlags;
        CtrlRecordingStopMode m_StopFlags = CtrlRecordingStopMode.OnManualStop;
        long m_Duration = 10;
        int m_SweepCount = 1;
        ExternalInput m_TriggerIn = new ExternalInput(CtrlDirection.Rising, CtrlDebounceFilterTime.None, CtrlExternalInputBehavior.Both);
        ExternalInput m_Start = new ExternalInput(CtrlDirection.Rising, CtrlDebounceFilterTime.None, CtrlExternalInputBehavior.Both);

        internal AcquisitionSetup(CtrlAcquisitionSystem system)
        {
            TriggerSetup = new TriggerSetup(system);
            RecordingSetup = new RecordingSetup();
            Capabilties = new CapabilitiesCollection(system);
        }

        public CtrlDataStorageMode DataStorageMode { get => m_DataStorageMode; set => Set(ref m_DataStorageMode, value); }
        public double PreTriggerInSeconds { get => m_PreTrigger; set => Set(ref m_PreTrigger, value < 0 ? 0 : value); }
        public double PostTriggerInSeconds { get => m_PostTrigger; set => Set(ref m_PostTrigger, value < 0 ? 0 : value); }
        public CtrlPostTriggerMode PostTriggerMode { get => m_PostTriggerMode; set => Set(ref m_PostTriggerMode, value); }
        public CtrlRecordingStartMode StartFlags { get => m_StartFlags; set => Set(ref m_StartFlags, value); }
        public CtrlRecordingStopMode StopFlags { get => m_StopFlags; set => Set(ref m_StopFlags, value); }
        public long DurationInSeconds { get => m_Duration; set => Set(ref m_Duration, value < 1 ? 1 : value); }
        public int SweepCount { get => m_SweepCount; set => Set(ref m_SweepCount, value < 1 ? 1 : value); }
        public ExternalInput ExternalTriggerIn { get => m_TriggerIn; set => Set(ref m_TriggerIn, value); }
        public ExternalInput ExternalStart { get => m_Start; set => Set(ref m_Start, value); }
        public IAcquisitionTriggerSetup TriggerSetup { get; }
        public IAcquisitionRecordingSetup RecordingSetup { get; }
        public ICapabilitiesCollection Capabilties { get; }

        /// <summary>The setup and its trigger setup as the engine's settings save them.</summary>
        internal XElement[] CreateSettings() => new[]
        {
            ToXml("Setup", nameof(DataStorageMode), nameof(PreTriggerInSeconds), nameof(PostTriggerInSeconds), nameof(PostTriggerMode),
                nameof(StartFlags), nameof(StopFlags), nameof(DurationInSeconds), nameof(SweepCount)),
            ((TriggerSetup)TriggerSetup).ToXml("TriggerSetup", nameof(TriggerSetup.TriggerSourceMask), nameof(TriggerSetup.StopTriggerSourceMask),
                nameof(TriggerSetup.TriggerArmEnabled), nameof(TriggerSetup.AutoTriggerTimeout))
        };

        internal void ApplySettings(XElement settings)
        {
            FromXml(settings.Element("Setup"));
            ((TriggerSetup)TriggerSetup).FromXml(settings.Element("TriggerSetup"));
        }

        /// <summary>The length of one sweep in seconds when the storage mode stores sweeps, else 0 (continuous).</summary>
        internal double SweepLength =>
            (DataStorageMode & (CtrlDataStorageMode.FastSweep | CtrlDataStorageMode.MultipleSweeps)) != 0
                ? PreTriggerInSeconds + PostTriggerInSeconds : 0;

        /// <summary>Seconds after which a recording stops by itself, or 0 when it runs until it is stopped.</summary>
        internal double StopAfterSeconds
        {
            get
            {
                if (SweepLength > 0)
                    return SweepLength * ((DataStorageMode & CtrlDataStorageMode.InfiniteFramesStorage) != 0 && (StopFlags & CtrlRecordingStopMode.OnRecordingCountReached) == 0 ? 0 : SweepCount);
                return (StopFlags & CtrlRecordingStopMode.OnRecordingTimeReached) != 0 ? DurationInSeconds : 0;
            }
        }
    }

    internal class TriggerSetup : NotifyingObject, IAcquisitionTriggerSetup
    {
        CtrlTriggerSourceMask m_Sources = CtrlTriggerSourceMask.Auto;
        CtrlStopTriggerSourceMask m_StopSources;
        bool m_ArmEnabled;
        double m_AutoTimeout = 1;

        internal TriggerSetup(CtrlAcquisitionSystem system)
        {
            Capabilities = new CapabilitiesCollection(system);
        }

        public CtrlTriggerSourceMask TriggerSourceMask { get => m_Sources; set => Set(ref m_Sources, value); }
        public CtrlStopTriggerSourceMask StopTriggerSourceMask { get => m_StopSources; set => Set(ref m_StopSources, value); }
        public bool TriggerArmEnabled { get => m_ArmEnabled; set => Set(ref m_ArmEnabled, value); }
        public double AutoTriggerTimeout { get => m_AutoTimeout; set => Set(ref m_AutoTimeout, value < 0 ? 0 : value); }
        public ICapabilitiesCollection Capabilities { get; }
    }

    internal class RecordingSetup : NotifyingObject, IAcquisitionRecordingSetup
    {
        CtrlDiskLocation m_DiskLocation = CtrlDiskLocation.CtrlDiskLocationPC;

        public CtrlDiskLocation DiskLocation { get => m_DiskLocation; set => Set(ref m_DiskLocation, value); }
    }

    /// <summary>
    /// Every property of the simulated setup may be written while the acquisition is idle; trigger sources range
    /// up to all sources the simulated hardware has.
    /// </summary>
    internal class CapabilitiesCollection : NotifyingObject, ICapabilitiesCollection
    {
        readonly CtrlAcquisitionSystem m_System;

        internal CapabilitiesCollection(CtrlAcquisitionSystem system)
        {
            m_System = system;
        }

        public Capabilities this[string propertyName]
        {
            get
            {
                var caps = new Capabilities { SettingUsage = CtrlSettingUsage.CtrlSettingUsage_Idle, EntryType = CtrlEntryType.CtrlEntryType_Value };
                if (propertyName == nameof(IAcquisitionTriggerSetup.TriggerSourceMask) || propertyName == nameof(IAcquisitionTriggerSetup.StopTriggerSourceMask))
                {
                    caps.LowerBound = CtrlTriggerSourceMask.None;
                    caps.UpperBound = CtrlTriggerSourceMask.External | CtrlTriggerSourceMask.Auto | CtrlTriggerSourceMask.RTab | CtrlTriggerSourceMask.RTFDB;
                }
                return caps;
            }
        }
    }
}
