// Stand-in for the acquisition engine (Perception.ILO): the data source of a recorded channel: its sweeps of
// equidistant samples from the start of the recording, its display range and properties. While the recording is
// written it raises DataAdded to the sinks advised through IConnectionPointContainer, and hands out live
// subscriptions (ISubscribeMonitor, ISubscribeParameter; see LiveSubscription); a finished recording hands out none.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using PerceptionCommon;
using RecordingInterface;

namespace Perception.ILO.Engine.Recording
{
    internal class RecordingDataSource : IDataSrc, IConnectionPointContainer, ISubscribeMonitor, ISubscribeParameter
    {
        readonly RecordedChannel m_Channel;
        readonly ConnectionPointContainer m_Events = new ConnectionPointContainer(typeof(_IDataSrcEvents));
        readonly PropertyBag m_Properties = new PropertyBag();
        readonly List<LiveSubscription> m_Subscriptions = new List<LiveSubscription>();
        double m_Reported;

        internal RecordingDataSource(RecordedChannel channel)
        {
            m_Channel = channel;
            m_Properties.Set("PrimaryColor", (int)channel.Color);
            m_Properties.Set("NumberFormatting", string.Empty);
            m_Properties.Set("RecordingFile", channel.Recording.FullPath);
            m_Properties.Changed += () => m_Events.Fire<_IDataSrcEvents>(s => s.PropertiesChanged());
        }

        internal RecordedChannel Channel => m_Channel;

        double Interval => 1.0 / m_Channel.SampleRate;

        /// <summary>Seconds from the start of the recording to the first readable sample.</summary>
        internal double StartTime => m_Channel.FirstSample * Interval;

        /// <summary>Seconds from the start of the recording to the end of the last sample.</summary>
        internal double EndTime => m_Channel.Samples * Interval;

        public string Name => m_Channel.Recorder + "." + m_Channel.Name;
        public DataSourceDataType DataType => DataSourceDataType.Number;
        public IProperties Properties => m_Properties;
        public DataSourceStatus Status => DataSourceStatus.Valid;
        public IDataSweeps Sweeps => new RecordingSweeps(this);
        public DataSourceTimeInfo TimeInfo => DataSourceTimeInfo.EQUIDISTANT;
        public string XUnit => "s";
        public string YUnit => m_Channel.Units;

        /// <summary>The newest sample, NaN when there is none.</summary>
        public object Value
        {
            get
            {
                var last = m_Channel.Recording.ReadSamples(m_Channel, m_Channel.Samples - 1, 1);
                return last.Length > 0 ? last[0] : double.NaN;
            }
        }

        public void GetUTCTime(out int Year, out int YearDay, out double Time, out bool Valid)
        {
            m_Channel.Recording.GetUTCTime(out Year, out YearDay, out Time);
            Valid = true;
        }

        /// <summary>The sample at or just before the time (seconds from the start), NaN outside the data.</summary>
        public object GetValueAtTime(double Time)
        {
            long index = (long)Math.Floor(Time / Interval + 1e-9);
            var samples = m_Channel.Recording.ReadSamples(m_Channel, index, 1);
            return index >= 0 && samples.Length > 0 ? samples[0] : double.NaN;
        }

        /// <summary>The samples from StartTime to EndTime (seconds from the start) as one segment.</summary>
        public void Data(double StartTime, double EndTime, out object Data)
        {
            long count = m_Channel.Samples;
            long first = double.IsNaN(StartTime) ? m_Channel.FirstSample : Math.Max(m_Channel.FirstSample, (long)Math.Ceiling(StartTime / Interval - 1e-9));
            long last = double.IsNaN(EndTime) || EndTime >= this.EndTime ? count - 1 : Math.Min(count - 1, (long)Math.Floor(EndTime / Interval + 1e-9));
            var segments = new ArrayList();
            if (last >= first)
                segments.Add(new RecordingDataSegment(this, first, last - first + 1));
            Data = new RecordingSegments(segments);
        }

        internal double[] Read(long first, long count) => m_Channel.Recording.ReadSamples(m_Channel, first, count);

        internal void DisplayRange(out double from, out double to)
        {
            from = m_Channel.Lower;
            to = m_Channel.Upper;
        }

        /// <summary>Tells the listeners about the samples added since the last report.</summary>
        internal void FireDataAdded()
        {
            double start = m_Reported, end = EndTime;
            m_Reported = end;
            if (end > start)
                m_Events.Fire<_IDataSrcEvents>(s => s.DataAdded(start, end));
            foreach (var subscription in Subscriptions())
                subscription.OnSourceData();
        }

        #region Live subscriptions

        public object SubscribeMonitorData(int ResultCount, double TimeFrame, MonitorTriggerMode TriggerMode, double TriggerPosition, double History,
            MonitorDataMode Mode, int Reduction) =>
            m_Channel.Recording.Writing ? LiveSubscription.Monitor(this, ResultCount, TimeFrame, History, Mode, Reduction) : null;

        public object SubscribeParameterData(double Interval) =>
            m_Channel.Recording.Writing ? LiveSubscription.Parameter(this, Interval) : null;

        /// <summary>Modifying or cancelling on the channel's own source applies to all its subscriptions.</summary>
        void ISubscribeMonitor.ModifySubscription(int ResultCount, double TimeFrame, MonitorTriggerMode TriggerMode, double TriggerPosition,
            double History, MonitorDataMode Mode, int Reduction)
        {
            foreach (var subscription in Subscriptions())
                subscription.ModifySubscription(ResultCount, TimeFrame, TriggerMode, TriggerPosition, History, Mode, Reduction);
        }

        void ISubscribeParameter.ModifySubscription(double Interval)
        {
            foreach (var subscription in Subscriptions())
                subscription.ModifySubscription(Interval);
        }

        public void CancelSubscription()
        {
            foreach (var subscription in Subscriptions())
                subscription.CancelSubscription();
        }

        internal void AddSubscription(LiveSubscription subscription)
        {
            lock (m_Subscriptions)
                m_Subscriptions.Add(subscription);
        }

        internal void RemoveSubscription(LiveSubscription subscription)
        {
            lock (m_Subscriptions)
                m_Subscriptions.Remove(subscription);
        }

        LiveSubscription[] Subscriptions()
        {
            lock (m_Subscriptions)
                return m_Subscriptions.ToArray();
        }

        #endregion

        internal void FireDataChanged() => m_Events.Fire<_IDataSrcEvents>(s => s.DataChanged());

        void IConnectionPointContainer.EnumConnectionPoints(out IEnumConnectionPoints ppEnum) =>
            ((IConnectionPointContainer)m_Events).EnumConnectionPoints(out ppEnum);

        void IConnectionPointContainer.FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP) =>
            ((IConnectionPointContainer)m_Events).FindConnectionPoint(ref riid, out ppCP);
    }

    internal class RecordingSegments : IDataSegments
    {
        readonly ArrayList m_Items;

        internal RecordingSegments(ArrayList items)
        {
            m_Items = items;
        }

        public int Count => m_Items.Count;
        public IDataSegment this[int Index] => Index >= 1 && Index <= m_Items.Count ? (IDataSegment)m_Items[Index - 1] : null;
        public IEnumerator GetEnumerator() => m_Items.GetEnumerator();
    }

    /// <summary>
    /// The sweeps of a recording: one from each sweep's start to the next one's (or the end of the data), a single one
    /// for continuous data.
    /// </summary>
    internal class RecordingSweeps : IDataSweeps
    {
        readonly RecordingDataSource m_Source;
        readonly List<RecordingSweep> m_Items = new List<RecordingSweep>();

        internal RecordingSweeps(RecordingDataSource source)
        {
            m_Source = source;
            var starts = source.Channel.Recording.Sweeps.Where(t => t < source.EndTime).DefaultIfEmpty(source.StartTime).ToList();
            for (int i = 0; i < starts.Count; i++)
                m_Items.Add(new RecordingSweep(source.Channel.Recording, Math.Max(starts[i], source.StartTime), i + 1 < starts.Count ? starts[i + 1] : source.EndTime));
        }

        public int Count => m_Items.Count;
        public IDataSweep this[long Index] => Index >= 1 && Index <= m_Items.Count ? m_Items[(int)Index - 1] : null;
        public double StartTime => m_Source.StartTime;
        public double EndTime => m_Source.EndTime;

        public IDataSweep FindLastStartingBefore(double Time) => m_Items.LastOrDefault(s => s.StartTime <= Time);

        public void GetStartAndEndTime(out double StartTime, out double EndTime)
        {
            StartTime = this.StartTime;
            EndTime = this.EndTime;
        }

        public IEnumerator GetEnumerator() => m_Items.GetEnumerator();
    }

    /// <summary>One sweep, triggered at the first manual trigger in it when there was one.</summary>
    internal class RecordingSweep : IDataSweep
    {
        readonly EngineRecording m_Recording;

        internal RecordingSweep(EngineRecording recording, double start, double end)
        {
            m_Recording = recording;
            StartTime = start;
            EndTime = end;
        }

        public double StartTime { get; }
        public double EndTime { get; }

        double? Trigger => m_Recording.Triggers.Where(t => t >= StartTime && t < EndTime).Cast<double?>().FirstOrDefault();

        public double TriggerTime => Trigger ?? StartTime;
        public bool Finished => !m_Recording.Writing;
        public TriggerSourceInfo TriggerSource => Trigger.HasValue ? TriggerSourceInfo.Manual : TriggerSourceInfo.C_TRIGGER_SOURCE_NONE;
    }
}
