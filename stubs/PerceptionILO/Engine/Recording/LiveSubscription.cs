// Stand-in for the acquisition engine (Perception.ILO): a live subscription to a channel of the recording or
// preview being written. It is the data source of a new pool entry ("Subscription.<n>.<recorder>.<channel>") that
// delivers, as the channel acquires, min/max pairs (ResultCount pairs per TimeFrame), every Reduction-th sample
// (one out of N), or for a parameter subscription one value every Interval seconds, over the last History seconds.
// Each result raises DataAdded to the entry's sinks. The simulated acquisition delivers at once: the trigger mode
// and position change nothing. ModifySubscription changes the figures; CancelSubscription ends the subscription
// and empties its entry.
using System;
using System.Collections;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using DataSrcManager;
using PerceptionCommon;
using RecordingInterface;

namespace Perception.ILO.Engine.Recording
{
    internal class LiveSubscription : IDataSrc, IConnectionPointContainer, ISubscribeMonitor, ISubscribeParameter
    {
        static int s_Count;

        readonly RecordingDataSource m_Source;
        readonly ConnectionPointContainer m_Events = new ConnectionPointContainer(typeof(_IDataSrcEvents));
        readonly PoolEntry m_Entry;
        bool m_Pairs;
        long m_Step;
        double m_History, m_Reported;

        LiveSubscription(RecordingDataSource source)
        {
            m_Source = source;
            m_Reported = source.EndTime;
            m_Entry = new DataManagerClass().PoolEntries["Subscription." + Interlocked.Increment(ref s_Count) + "." + source.Name];
        }

        double Rate => m_Source.Channel.SampleRate;

        /// <summary>A new monitor subscription's pool entry.</summary>
        internal static object Monitor(RecordingDataSource source, int resultCount, double timeFrame, double history, MonitorDataMode mode, int reduction)
        {
            var subscription = new LiveSubscription(source);
            subscription.SetMonitor(resultCount, timeFrame, history, mode, reduction);
            return subscription.Publish();
        }

        /// <summary>A new parameter subscription's pool entry.</summary>
        internal static object Parameter(RecordingDataSource source, double interval)
        {
            var subscription = new LiveSubscription(source);
            subscription.SetParameter(interval);
            return subscription.Publish();
        }

        object Publish()
        {
            m_Entry.DataSource = this;
            m_Source.AddSubscription(this);
            return m_Entry;
        }

        void SetMonitor(int resultCount, double timeFrame, double history, MonitorDataMode mode, int reduction)
        {
            m_Pairs = mode == MonitorDataMode.mdmMinMax;
            m_Step = Math.Max(1, m_Pairs ? (long)Math.Round(timeFrame / Math.Max(1, resultCount) * Rate) : reduction);
            m_History = Math.Max(history, timeFrame);
        }

        void SetParameter(double interval)
        {
            m_Pairs = false;
            m_Step = Math.Max(1, (long)Math.Round(interval * Rate));
            m_History = interval;
        }

        /// <summary>Called as the source acquires: reports the results completed since the last report.</summary>
        internal void OnSourceData()
        {
            double from = m_Reported, until = m_Source.Channel.Samples / m_Step * m_Step / Rate;
            if (until <= from)
                return;
            m_Reported = until;
            m_Events.Fire<_IDataSrcEvents>(s => s.DataAdded(from, until));
        }

        /// <summary>The complete results from StartTime to EndTime within the last History seconds, as one segment.</summary>
        public void Data(double StartTime, double EndTime, out object Data)
        {
            double perResult = m_Step / Rate;
            long done = m_Source.Channel.Samples / m_Step;
            double first = Math.Max(Math.Max(Math.Ceiling(StartTime / perResult), done - Math.Ceiling(m_History / perResult)),
                Math.Ceiling((double)m_Source.Channel.FirstSample / m_Step));
            double last = Math.Min(Math.Floor(EndTime / perResult), done - 1);
            var segments = new ArrayList();
            if (last >= first)
            {
                var samples = m_Source.Read((long)first * m_Step, ((long)last - (long)first + 1) * m_Step);
                long results = samples.Length / m_Step;
                var values = new double[m_Pairs ? 2 * results : results];
                for (long r = 0; r < results; r++)
                {
                    if (!m_Pairs)
                    {
                        values[r] = samples[r * m_Step];
                        continue;
                    }
                    double min = double.MaxValue, max = double.MinValue;
                    for (long i = r * m_Step; i < (r + 1) * m_Step; i++)
                    {
                        min = Math.Min(min, samples[i]);
                        max = Math.Max(max, samples[i]);
                    }
                    values[2 * r] = min;
                    values[2 * r + 1] = max;
                }
                segments.Add(new LiveSegment(m_Source, values, first * perResult, perResult, m_Pairs));
            }
            Data = new RecordingSegments(segments);
        }

        public DataSourceDataType DataType => DataSourceDataType.Number;
        public string Name => m_Source.Name;
        public IProperties Properties => m_Source.Properties;
        public DataSourceStatus Status => DataSourceStatus.Valid;
        public IDataSweeps Sweeps => null;
        public DataSourceTimeInfo TimeInfo => DataSourceTimeInfo.EQUIDISTANT;
        public object Value => m_Source.Value;
        public string XUnit => m_Source.XUnit;
        public string YUnit => m_Source.YUnit;
        public object GetValueAtTime(double Time) => m_Source.GetValueAtTime(Time);
        public void GetUTCTime(out int Year, out int YearDay, out double Time, out bool Valid) => m_Source.GetUTCTime(out Year, out YearDay, out Time, out Valid);

        /// <summary>A further subscription of the same source.</summary>
        public object SubscribeMonitorData(int ResultCount, double TimeFrame, MonitorTriggerMode TriggerMode, double TriggerPosition, double History,
            MonitorDataMode Mode, int Reduction) =>
            m_Source.SubscribeMonitorData(ResultCount, TimeFrame, TriggerMode, TriggerPosition, History, Mode, Reduction);

        public object SubscribeParameterData(double Interval) => m_Source.SubscribeParameterData(Interval);

        public void ModifySubscription(int ResultCount, double TimeFrame, MonitorTriggerMode TriggerMode, double TriggerPosition, double History,
            MonitorDataMode Mode, int Reduction) => SetMonitor(ResultCount, TimeFrame, History, Mode, Reduction);

        public void ModifySubscription(double Interval) => SetParameter(Interval);

        public void CancelSubscription()
        {
            m_Source.RemoveSubscription(this);
            m_Entry.RemoveDataSource(this);
        }

        void IConnectionPointContainer.EnumConnectionPoints(out IEnumConnectionPoints ppEnum) =>
            ((IConnectionPointContainer)m_Events).EnumConnectionPoints(out ppEnum);

        void IConnectionPointContainer.FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP) =>
            ((IConnectionPointContainer)m_Events).FindConnectionPoint(ref riid, out ppCP);
    }

    /// <summary>
    /// The results of a live subscription: values at equal steps, or min/max pairs (min, max, min, ...) of which
    /// each pair takes one result interval. Waveform reduces groups of Reduction values: to min/max columns
    /// (MinimumMaximumIRIG, double[2, n]) or to their first values; with Reduction 1 it gives the values as they are.
    /// </summary>
    internal class LiveSegment : IDataSegment
    {
        readonly RecordingDataSource m_Source;
        readonly double[] m_Values;
        readonly double m_Spacing;

        internal LiveSegment(RecordingDataSource source, double[] values, double start, double resultInterval, bool pairs)
        {
            m_Source = source;
            m_Values = values;
            StartTime = start;
            SampleInterval = resultInterval;
            m_Spacing = pairs ? resultInterval / 2 : resultInterval;
            EndTime = start + ((pairs ? values.Length / 2 : values.Length) - 1) * resultInterval;
        }

        public int NumberOfSamples => m_Values.Length;
        public double SampleInterval { get; }
        public double StartTime { get; }
        public double EndTime { get; }
        public SegmentRelation RelationToPrevious => SegmentRelation.Continuous;

        public void Waveform(DataSourceResultType ResultType, int FirstSample, int ResultCount, int Reduction, out object Data) =>
            WaveformWithTimes(ResultType, FirstSample, ResultCount, Reduction, out Data, out object _);

        public void WaveformWithTimes(DataSourceResultType ResultType, int FirstSample, int ResultCount, int Reduction, out object Data, out object Times)
        {
            int step = Math.Max(1, Reduction), first = Math.Max(0, FirstSample - 1);
            int n = Math.Max(0, Math.Min(ResultCount, (m_Values.Length - first + step - 1) / step));
            var times = new double[n];
            var values = new double[n];
            var minMax = new double[2, n];
            for (int i = 0; i < n; i++)
            {
                int from = first + i * step, to = Math.Min(m_Values.Length, from + step);
                times[i] = StartTime + from * m_Spacing;
                values[i] = m_Values[from];
                minMax[0, i] = double.MaxValue;
                minMax[1, i] = double.MinValue;
                for (int j = from; j < to; j++)
                {
                    minMax[0, i] = Math.Min(minMax[0, i], m_Values[j]);
                    minMax[1, i] = Math.Max(minMax[1, i], m_Values[j]);
                }
            }
            Times = times;
            Data = ResultType == DataSourceResultType.MinimumMaximumIRIG && step > 1 ? (object)minMax : values;
        }

        public void DisplayRange(ref double DisplayFrom, ref double DisplayTo) => m_Source.DisplayRange(out DisplayFrom, out DisplayTo);

        public void XRange(ref double XStart, ref double XEnd, ref double SampleInterval, ref int Samples)
        {
            XStart = StartTime;
            XEnd = EndTime;
            SampleInterval = this.SampleInterval;
            Samples = NumberOfSamples;
        }
    }
}
