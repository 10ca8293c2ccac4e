// Stand-in for the acquisition engine (Perception.ILO): a group of recorders that acquire together: GroupAll
// (all recorders) or a mainframe's timebase group. Pause previews (acquires without storing), Run acquires and
// stores into a new recording, Stop ends both; each change raises the acquisition-state and storage events.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Perception.ILO.Engine.Interfaces;

namespace Perception.ILO.Engine
{
    public class CtrlGroup : ITimebaseGroup
    {
        public delegate void AcquisitionStateChangedDelegate(object sender, int Running, int OneShot, int Stopping, int Paused, int Idle);
        public delegate void StorageActiveChangedDelegate(object sender, bool newVal);
        public delegate void RecorderAddedDelegate(object sender, CtrlRecorder Recorder);
        public delegate void RecorderRemovedDelegate(object sender, CtrlRecorder Recorder);
        public delegate void TimebaseSettingsChangedDelegate(object sender, CtrlRecorderTimebaseSettingItem Mask, double HighFrequency, double LowFrequency,
            double ContinuousSamplingFrequency);
        public delegate void ChannelEnabledChangedDelegate(object sender, CtrlChannel Channel, CtrlChannelSignalConditionerMode Mode, bool StorageEnabledOld,
            bool StorageEnabledNew, bool SamplingEnabledOld, bool SamplingEnabledNew);
        public delegate void TriggerStateChangedDelegate(object sender, int idle, int blocked, int wasBlocked, int waitingForTrigger, int triggered,
            int waitingForArm, int armed, int triggerCount, bool allTriggerCountsEqual);

        public event AcquisitionStateChangedDelegate AcquisitionStateChanged;
        public event StorageActiveChangedDelegate StorageActiveChanged;
        public event RecorderAddedDelegate RecorderAdded;
        public event RecorderRemovedDelegate RecorderRemoved;
        public event TimebaseSettingsChangedDelegate TimebaseSettingsChanged;
        public event ChannelEnabledChangedDelegate ChannelEnabledChanged;
        public event TriggerStateChangedDelegate TriggerStateChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        readonly CtrlAcquisitionSystem m_System;
        readonly bool m_IsGroupAll;
        bool m_StorageActive;
        int m_TriggerCount;
        CtrlRateStorageSelection m_RateStorage = CtrlRateStorageSelection.StorageSampleRate;
        readonly ObservableCollection<double> m_SampleRates = new ObservableCollection<double>();
        readonly ObservableCollection<double> m_ReducedSampleRates = new ObservableCollection<double>();
        double m_ReducedSampleRate = double.NaN;

        internal CtrlGroup(CtrlAcquisitionSystem system, string name, bool isGroupAll)
        {
            m_System = system;
            Name = name;
            m_IsGroupAll = isGroupAll;
            Recorders = new CtrlRecorders();
        }

        public string Name { get; }
        public CtrlRecorders Recorders { get; }

        /// <summary>True for a timebase group, whose recorders share one sample rate.</summary>
        public bool SupportsTimebase => !m_IsGroupAll;

        public bool StorageActive => m_StorageActive;

        public bool AcquisitionIdle => Recorders.All(r => r.RunState == RecorderRunState.Idle);

        /// <summary>Idle when no recorder acquires, else acquiring.</summary>
        internal CtrlAcquisitionState AcquisitionState => AcquisitionIdle ? CtrlAcquisitionState.Idle : CtrlAcquisitionState.Acquiring;

        /// <summary>The highest sample rate of the group's recorders.</summary>
        public double HighSamplingFrequency => Recorders.Select(r => r.SampleRate).DefaultIfEmpty(0).Max();

        public int RestartCount => 0;
        public int RestartsDone => 0;

        public static void RegisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlGroupCapabilities> CapabilitiesUpdater) =>
            CapabilityUpdaters<CtrlGroupCapabilities>.Register(CapabilitiesUpdater);

        public static void UnregisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlGroupCapabilities> CapabilitiesUpdater) =>
            CapabilityUpdaters<CtrlGroupCapabilities>.Unregister(CapabilitiesUpdater);

        #region Commands

        /// <summary>Acquires and stores: the group's enabled recorders record into a new recording.</summary>
        public CtrlAsyncCommand Run() => Command(RecorderRunState.Running);

        /// <summary>Acquires without storing (preview); a running recording of the group ends.</summary>
        public CtrlAsyncCommand Pause() => Command(RecorderRunState.Paused);

        /// <summary>Ends acquisition and storage.</summary>
        public CtrlAsyncCommand Stop() => Command(RecorderRunState.Idle);

        CtrlAsyncCommand Command(RecorderRunState state)
        {
            var acquisition = m_System.Acquisition;
            var recordings = RecordingManagerFactory.Create();
            var recorders = Recorders.Where(r => r.Enabled && !r.IsDisposed).ToList();
            if (state != RecorderRunState.Idle && recorders.Count == 0)
                return new CtrlAsyncCommand(CtrlRTFormulaDBResult.invalidRecorder);
            lock (acquisition.Lock)
            {
                acquisition.Tick();
                if (state != RecorderRunState.Running && Recorders.Any(r => r.Storing))
                    recordings.EndRecording();
                double now = acquisition.Now;
                foreach (var recorder in state == RecorderRunState.Idle ? Recorders.ToList() : recorders)
                    recorder.SetRunState(state, now);
                if (state == RecorderRunState.Running)
                    recordings.BeginRecording(this, recorders);
                else if (state == RecorderRunState.Paused && recordings.Writing == null)
                    recordings.BeginPreview(this, recorders);
                else if (state == RecorderRunState.Idle)
                    recordings.EndRecording();
            }
            acquisition.Update();
            m_System.UpdateDriverStates();
            m_System.Groups.FireStateChanged();
            return new CtrlAsyncCommand(CtrlRTFormulaDBResult.ok);
        }

        /// <summary>Triggers the acquiring recorders by hand; the recording notes the trigger time.</summary>
        public void ManualTrigger()
        {
            var acquisition = m_System.Acquisition;
            lock (acquisition.Lock)
            {
                if (AcquisitionIdle)
                    return;
                acquisition.Tick();
                m_TriggerCount++;
                foreach (var recorder in Recorders)
                    recorder.Armed = false;
                RecordingManagerFactory.Create().Writing?.AddTrigger();
            }
            FireTriggerState();
        }

        /// <summary>Removes this timebase group from the system; its recorders stay in GroupAll.</summary>
        public void Remove()
        {
            if (!m_IsGroupAll)
                m_System.Groups.RemoveGroup(this);
        }

        /// <summary>Stops everything when the system goes away.</summary>
        internal void Shutdown()
        {
            if (!AcquisitionIdle || StorageActive)
                Stop();
            m_System.Acquisition.Dispose();
        }

        #endregion

        #region State queries

        public void GetAcquisitionState(out int Running, out int OneShot, out int Stopping, out int Paused, out int Idle)
        {
            var recorders = Recorders.ToList();
            Running = recorders.Count(r => r.RunState == RecorderRunState.Running);
            OneShot = 0;
            Stopping = recorders.Count(r => r.RunState == RecorderRunState.Stopping);
            Paused = recorders.Count(r => r.RunState == RecorderRunState.Paused);
            Idle = recorders.Count(r => r.RunState == RecorderRunState.Idle);
        }

        /// <summary>The numbers of recorders running, in one shot, stopping, paused (previewing) and idle.</summary>
        public GroupAcquisitionState GetGroupAcquisitionState()
        {
            GetAcquisitionState(out int running, out int oneShot, out int stopping, out int paused, out int idle);
            return new GroupAcquisitionState { iRun = running, iOneShot = oneShot, iStop = stopping, iPause = paused, iIdle = idle };
        }

        public void GetTriggerState(out int idle, out int blocked, out int wasBlocked, out int waitingForTrigger, out int triggered,
            out int waitingForArm, out int armed, out int triggerCount, out bool notAllTriggerCountsEqual)
        {
            var recorders = Recorders.ToList();
            idle = recorders.Count(r => r.RunState == RecorderRunState.Idle);
            int acquiring = recorders.Count - idle;
            armed = recorders.Count(r => r.RunState != RecorderRunState.Idle && r.Armed);
            triggered = m_TriggerCount > 0 ? acquiring - armed : 0;
            waitingForTrigger = acquiring - triggered;
            blocked = wasBlocked = waitingForArm = 0;
            triggerCount = m_TriggerCount;
            notAllTriggerCountsEqual = false;
        }

        /// <summary>Conditional start/stop: the simulated system has none, so it is disabled.</summary>
        public void GetAcquisitionAutoControlStatus(out bool Enabled, out CtrlAcquisitionConditionalSSMode Status, out DateTime StartTime, out DateTime StopTime)
        {
            Enabled = false;
            Status = CtrlAcquisitionConditionalSSMode.IDLE;
            StartTime = StopTime = DateTime.MinValue;
        }

        public void GetAcquisitionStartSettings(CtrlAcquisitionStartItem Item, out bool Enabled, out CtrlAcquisitionStartMode Mode, out DateTime Time)
        {
            Enabled = false;
            Mode = CtrlAcquisitionStartMode.Manual;
            Time = DateTime.MinValue;
        }

        public void GetAcquisitionRestartSettings(CtrlAcquisitionRestartItem Item, out bool Enabled, out CtrlAcquisitionRestartMode Mode,
            out double Duration, out double Delay, out int Restarts)
        {
            Enabled = false;
            Mode = CtrlAcquisitionRestartMode.Never;
            Duration = Delay = 0;
            Restarts = 0;
        }

        public void GetAcquisitionStopSettings(CtrlAcquisitionStopItem Item, out bool Enabled, out CtrlAcquisitionStopMode Mode, out DateTime Time,
            out double Duration)
        {
            var setup = m_System.AcquisitionSetup;
            Enabled = (setup.StopFlags & CtrlRecordingStopMode.OnRecordingTimeReached) != 0;
            Mode = Enabled ? CtrlAcquisitionStopMode.OnTime : CtrlAcquisitionStopMode.Manual;
            Time = DateTime.MinValue;
            Duration = setup.DurationInSeconds;
        }

        /// <summary>The sample rates the group's recorders offer (changeable while idle) and the input spans.</summary>
        public void GetCapabilities(CtrlGroupCapabilities SettingItem, out Capabilities Capabilities)
        {
            var caps = Engine.Capabilities.NotSupported;
            if (SettingItem == CtrlGroupCapabilities.CTRL_GROUP_CAPABILITIES_SAMPLINGRATE)
                caps = Engine.Capabilities.List(CtrlSettingUsage.CtrlSettingUsage_Idle, CtrlSettingType.CtrlSettingType_Float,
                    m_SampleRates.Cast<object>().ToArray());
            Capabilities = CapabilityUpdaters<CtrlGroupCapabilities>.Apply(SettingItem, this, caps);
        }

        /// <summary>Tells the program that the group's capabilities must be read again.</summary>
        public void FireAllCapabilitesChanged()
        {
            CtrlAcquisitionSystem.FireCapabilityUpdaterCollectionChanged();
        }

        #endregion

        #region ITimebaseGroup

        public double SampleRate
        {
            get => HighSamplingFrequency;
            set
            {
                foreach (var recorder in Recorders)
                    recorder.SampleRate = value;
                Notify(nameof(SampleRate));
            }
        }

        /// <summary>The reduced rate set (one of the reduced rates), else a tenth of the sample rate.</summary>
        public double ReducedSampleRate
        {
            get => m_ReducedSampleRates.Contains(m_ReducedSampleRate) ? m_ReducedSampleRate : SampleRate / 10;
            set
            {
                if (!m_ReducedSampleRates.Contains(value))
                    return;
                m_ReducedSampleRate = value;
                Notify(nameof(ReducedSampleRate));
            }
        }

        /// <summary>The rates the group's recorders offer; the list follows the recorders that come and go.</summary>
        public ObservableCollection<double> SampleRates => m_SampleRates;

        /// <summary>The reduced rates: a tenth of each sample rate.</summary>
        public ObservableCollection<double> ReducedSampleRates => m_ReducedSampleRates;

        public CtrlRateStorageSelection RateStorageSelection
        {
            get => m_RateStorage;
            set
            {
                m_RateStorage = value;
                Notify(nameof(RateStorageSelection));
            }
        }

        void Notify(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        #endregion

        #region Members and events

        internal void AddRecorder(CtrlRecorder recorder)
        {
            if (!Recorders.Add(recorder))
                return;
            UpdateSampleRates();
            RecorderAdded?.Invoke(this, recorder);
        }

        internal void RemoveRecorder(CtrlRecorder recorder)
        {
            if (recorder.RunState != RecorderRunState.Idle)
                Stop();
            if (!Recorders.Remove(recorder))
                return;
            UpdateSampleRates();
            RecorderRemoved?.Invoke(this, recorder);
        }

        void UpdateSampleRates()
        {
            var rates = Recorders.SelectMany(r => r.SampleRates).Distinct().OrderBy(v => v).ToList();
            if (rates.SequenceEqual(m_SampleRates))
                return;
            m_SampleRates.Clear();
            m_ReducedSampleRates.Clear();
            foreach (var rate in rates)
            {
                m_SampleRates.Add(rate);
                m_ReducedSampleRates.Add(rate / 10);
            }
        }

        /// <summary>Raises the acquisition-state event, and the storage event when storage started or ended.</summary>
        internal void FireStateChanged()
        {
            GetAcquisitionState(out int running, out int oneShot, out int stopping, out int paused, out int idle);
            AcquisitionStateChanged?.Invoke(this, running, oneShot, stopping, paused, idle);
            bool storing = Recorders.Any(r => r.Storing);
            if (storing != m_StorageActive)
            {
                m_StorageActive = storing;
                StorageActiveChanged?.Invoke(this, storing);
            }
            if (AcquisitionIdle)
                m_TriggerCount = 0;
        }

        internal void FireTriggerState()
        {
            GetTriggerState(out int idle, out int blocked, out int wasBlocked, out int waiting, out int triggered, out int waitingForArm,
                out int armed, out int count, out bool notEqual);
            TriggerStateChanged?.Invoke(this, idle, blocked, wasBlocked, waiting, triggered, waitingForArm, armed, count, notEqual);
        }

        internal void FireTimebaseSettingsChanged(CtrlRecorder recorder) =>
            TimebaseSettingsChanged?.Invoke(this, CtrlRecorderTimebaseSettingItem.SampleRate, HighSamplingFrequency, HighSamplingFrequency / 10, HighSamplingFrequency);

        internal void FireChannelEnabledChanged(CtrlChannel channel, bool oldValue, bool newValue) =>
            ChannelEnabledChanged?.Invoke(this, channel, channel.SignalConditionerMode, oldValue, newValue, oldValue, newValue);

        #endregion

        public override string ToString() => Name;
    }
}
