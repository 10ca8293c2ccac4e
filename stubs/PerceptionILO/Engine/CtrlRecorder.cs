// Stand-in for the acquisition engine (Perception.ILO): a recorder (acquisition card) of a simulated mainframe:
// its analog, event, timer/counter and CAN channels, its sample rate and its part of the acquisition.
using System;
using System.Linq;
using System.Xml.Linq;
using Perception.ILO.Engine.Simulation;

namespace Perception.ILO.Engine
{
    public class CtrlRecorder : IDisposable
    {
        public delegate void GroupChangedDelegate(object sender);
        public delegate void TriggerBusSettingsChangedDelegate(object sender, CtrlRecorderTriggerBusSettingItem Mask, bool ExternalTriggerInEnabled,
            bool ExternalTriggerOutEnabled, bool AutoTriggerEnabled, bool AlarmOutEnabled);

        public event GroupChangedDelegate GroupChanged;
        public event TriggerBusSettingsChangedDelegate TriggerBusSettingsChanged;

        readonly RecorderSpec m_Spec;
        CtrlGroup m_Group;
        double m_SampleRate;

        internal CtrlRecorder(CtrlMainFrame mainFrame, RecorderSpec spec)
        {
            MainFrame = mainFrame;
            m_Spec = spec;
            m_SampleRate = spec.SampleRate;
            Channels = new CtrlChannels();
            foreach (var channelSpec in spec.Channels)
                Channels.Add(new CtrlChannel(this, channelSpec, Channels.Count + 1));
            EventChannels = new CtrlEventChannels();
            if (spec.EventBits > 0)
                EventChannels.Add(new CtrlEventChannel(this, spec.EventBits));
            TimerCounterChannels = new CtrlTimerCounterChannels();
            for (int i = 1; i <= spec.TimerCounters; i++)
                TimerCounterChannels.Add(new CtrlTimerCounterChannel(this, "TC" + i));
            CANChannels = new CtrlCANChannels();
        }

        public string Name => m_Spec.Name;
        public string PhysicalName => MainFrame.Name + "." + m_Spec.Name;
        public string RecorderType => m_Spec.Type;
        public CtrlRecorderPartNumberType RecorderPartNumberEnum => m_Spec.PartNumber;
        /// <summary>The options installed on the recorder.</summary>
        public CtrlRecorderOption[] Options => m_Spec.Options;
        public bool Enabled { get; set; } = true;
        public bool IsDisposed { get; private set; }

        public CtrlMainFrame MainFrame { get; }
        public CtrlChannels Channels { get; }
        public CtrlEventChannels EventChannels { get; }
        public CtrlTimerCounterChannels TimerCounterChannels { get; }
        public CtrlCANChannels CANChannels { get; }

        /// <summary>The timebase group the recorder belongs to, null when it is in none.</summary>
        public CtrlGroup Group
        {
            get => m_Group;
            internal set
            {
                if (m_Group == value)
                    return;
                m_Group = value;
                GroupChanged?.Invoke(this);
            }
        }

        /// <summary>Idle, or acquiring while the recorder's group previews or records.</summary>
        public CtrlAcquisitionState AcquisitionState =>
            RunState == RecorderRunState.Idle ? CtrlAcquisitionState.Idle : CtrlAcquisitionState.Acquiring;

        internal RecorderRunState RunState { get; set; }
        internal bool Storing => RunState == RecorderRunState.Running;
        internal bool Armed { get; set; }

        /// <summary>Samples per second of the recorder's channels.</summary>
        internal double SampleRate
        {
            get => m_SampleRate;
            set
            {
                if (value <= 0 || value == m_SampleRate)
                    return;
                m_SampleRate = value;
                Group?.FireTimebaseSettingsChanged(this);
            }
        }

        internal double[] SampleRates => m_Spec.SampleRates;

        double m_StartTime;
        long m_SamplesDone;

        /// <summary>The recording the recorder stores into while it runs, or the preview it feeds while it previews.</summary>
        internal Recording.EngineRecording Recording { get; set; }

        /// <summary>Samples taken since the recorder started acquiring.</summary>
        internal long SamplesDone => m_SamplesDone;

        /// <summary>Changes the recorder's part in the acquisition; its sample clock restarts when it starts acquiring.</summary>
        internal void SetRunState(RecorderRunState state, double now)
        {
            if (RunState == RecorderRunState.Idle && state != RecorderRunState.Idle)
            {
                m_StartTime = now;
                m_SamplesDone = 0;
                Armed = false;
            }
            if (state == RecorderRunState.Idle)
                Recording = null;
            RunState = state;
        }

        /// <summary>Takes the samples due up to the clock time now and hands them to the recording while storing.</summary>
        internal void Acquire(double now)
        {
            if (m_Spec.Driver != null)
            {
                AcquireFromDriver();
                return;
            }
            long due = (long)Math.Floor((now - m_StartTime) * m_SampleRate);
            long count = due - m_SamplesDone;
            if (count <= 0)
                return;
            var channels = Channels.Where(c => c.Enabled).ToList();
            var blocks = new double[channels.Count][];
            for (int c = 0; c < channels.Count; c++)
            {
                var block = new double[count];
                for (long i = 0; i < count; i++)
                    block[i] = channels[c].SampleAt((m_SamplesDone + i) / m_SampleRate);
                blocks[c] = block;
                channels[c].LastValue = block[count - 1];
            }
            Recording?.Append(this, m_SamplesDone, channels, blocks);
            m_SamplesDone = due;
        }

        public static void RegisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlRecorderCapabilities> CapabilitiesUpdater) =>
            CapabilityUpdaters<CtrlRecorderCapabilities>.Register(CapabilitiesUpdater);

        public static void UnregisterCapabilitiesUpdater(ICapabilitiesUpdater<CtrlRecorderCapabilities> CapabilitiesUpdater) =>
            CapabilityUpdaters<CtrlRecorderCapabilities>.Unregister(CapabilitiesUpdater);

        internal void SetDefaults()
        {
            SampleRate = m_Spec.SampleRate;
            foreach (CtrlChannel channel in Channels)
                channel.SetDefaults();
        }

        internal XElement CreateSettings() =>
            new XElement("Recorder", new XAttribute("Name", Name), new XAttribute("SampleRate", SampleRate), new XAttribute("Enabled", Enabled),
                Channels.Select(c => c.CreateSettings()));

        internal void ApplySettings(XElement element)
        {
            Enabled = !string.Equals((string)element.Attribute("Enabled"), "false", StringComparison.OrdinalIgnoreCase);
            SampleRate = CtrlMainFrame.ParseDouble(element.Attribute("SampleRate"), SampleRate);
            foreach (var channelElement in element.Elements("Channel"))
                Channels.FirstOrDefault(c => c.Name == (string)channelElement.Attribute("Name"))?.ApplySettings(channelElement);
        }

        /// <summary>Takes the data blocks the driver's recorder delivered since the last call.</summary>
        void AcquireFromDriver()
        {
            m_Spec.Driver.GetDataBlocks(out PerceptionDriver.IDrvDataBlock[] blocks);
            if (blocks == null)
                return;
            foreach (var block in blocks)
            {
                var channel = Channels[block.ChannelIndex + 1];
                if (channel == null || !channel.Enabled || block.Data == null || block.Data.Length == 0)
                    continue;
                channel.LastValue = block.Data[block.Data.Length - 1];
                Recording?.Append(this, m_SamplesDone, new[] { channel }, new[] { block.Data });
            }
        }

        public void Dispose()
        {
            if (IsDisposed)
                return;
            IsDisposed = true;
            foreach (CtrlChannel channel in Channels)
                channel.Dispose();
        }

        public override string ToString() => PhysicalName;
    }

    internal enum RecorderRunState { Idle, Paused, Running, Stopping }
}
