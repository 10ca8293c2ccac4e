/*
 * Provides the test doubles for the data-source layer. Tests store a TestSource in a pool entry.
 * Its Data method wraps Segments in a 1-based collection, and its events are raised by calling
 * Events.Fire, which reaches whoever advised through the forwarded connection-point methods. A
 * TestSegment answers waveform reads by copying from its array, clamped to the samples it actually
 * holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using DataSrcManager;
using PerceptionCommon;
using RecordingInterface;

namespace Perception.DataSrc.Core.Tests
{
    /// <summary>
    /// A data source made by the tests: known segments, its own property bag (whose changes it raises), its events raised through a
    /// connection point, and (when Live) monitor and parameter subscriptions that hand out new pool entries
    /// holding a source of the same kind. Every subscription call is written to Calls.
    /// </summary>
    internal class TestSource : IDataSrc, IConnectionPointContainer, ISubscribeMonitor, ISubscribeParameter
    {
        /// <summary>
        /// Both IConnectionPointContainer members forward here, so a wrapper that advises on the
        /// source receives whatever Fire raises.
        /// </summary>
        internal readonly ConnectionPointContainer Events = new ConnectionPointContainer(typeof(_IDataSrcEvents));
        internal readonly List<string> Calls = new List<string>();
        internal IDataSegment[] Segments = new IDataSegment[0];
        internal readonly IProperties Bag = new DataSrcProperties();
        internal object CurrentValue;
        /// <summary>
        /// Counts subscriptions made so far; it is incremented before use, so the first name ends
        /// in ".Sub1".
        /// </summary>
        int m_Subscriptions;

        internal TestSource(string name)
        {
            Name = name;
            ((System.ComponentModel.INotifyPropertyChanged)Bag).PropertyChanged += (s, e) => Events.Fire<_IDataSrcEvents>(x => x.PropertiesChanged());
        }

        public string Name { get; }
        public object Value => CurrentValue;
        public IProperties Properties => Bag;
        public DataSourceDataType DataType => DataSourceDataType.Number;
        public DataSourceStatus Status => DataSourceStatus.Valid;
        public IDataSweeps Sweeps => null;
        public DataSourceTimeInfo TimeInfo => DataSourceTimeInfo.EQUIDISTANT;
        public string XUnit => "s";
        public string YUnit => "V";
        /// <summary>
        /// The value at time t is 2t, so 2 gives 4.0.
        /// </summary>
        public object GetValueAtTime(double Time) => Time * 2;
        public void GetUTCTime(out int Year, out int YearDay, out double Time, out bool Valid) { Year = 2024; YearDay = 7; Time = 1.5; Valid = true; }

        public void Data(double StartTime, double EndTime, out object Data)
        {
            // The ArrayList copies the array's elements, so assigning Segments afterwards does not
            // change a collection already handed out.
            var list = new ArrayList(Segments);
            Data = new Segs(list);
        }

        object Subscribe(string call)
        {
            Calls.Add(call);
            // The pool indexer creates the "Name.SubN" entry. It is given a new TestSource named
            // after the entry, so that subscription records its own Modify and Cancel calls.
            var entry = new DataManagerClass().PoolEntries[Name + ".Sub" + (++m_Subscriptions)];
            entry.DataSource = new TestSource(entry.Name);
            // Returns the raw pool entry, which the caller is left to wrap.
            return entry;
        }

        public object SubscribeMonitorData(int ResultCount, double TimeFrame, MonitorTriggerMode TriggerMode, double TriggerPosition, double History, MonitorDataMode Mode, int Reduction) =>
            Subscribe($"Monitor {ResultCount} {TimeFrame} {TriggerMode} {TriggerPosition} {History} {Mode} {Reduction}");

        void ISubscribeMonitor.ModifySubscription(int ResultCount, double TimeFrame, MonitorTriggerMode TriggerMode, double TriggerPosition, double History, MonitorDataMode Mode, int Reduction) =>
            Calls.Add($"Modify {ResultCount} {TimeFrame} {TriggerMode} {TriggerPosition} {History} {Mode} {Reduction}");

        public object SubscribeParameterData(double Interval) => Subscribe($"Parameter {Interval}");
        void ISubscribeParameter.ModifySubscription(double Interval) => Calls.Add($"Modify {Interval}");
        void ISubscribeMonitor.CancelSubscription() => Calls.Add("Cancel");
        /// <summary>
        /// Both cancel methods write the same "Cancel", so the log does not show which interface
        /// was called.
        /// </summary>
        void ISubscribeParameter.CancelSubscription() => Calls.Add("Cancel");

        void IConnectionPointContainer.EnumConnectionPoints(out IEnumConnectionPoints ppEnum) => ((IConnectionPointContainer)Events).EnumConnectionPoints(out ppEnum);
        void IConnectionPointContainer.FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP) => ((IConnectionPointContainer)Events).FindConnectionPoint(ref riid, out ppCP);

        class Segs : IDataSegments
        {
            readonly ArrayList m_Items;
            internal Segs(ArrayList items) { m_Items = items; }
            public int Count => m_Items.Count;
            /// <summary>
            /// The indexer is 1-based: Index 1 returns m_Items[0].
            /// </summary>
            public IDataSegment this[int Index] => (IDataSegment)m_Items[Index - 1];
            public IEnumerator GetEnumerator() => m_Items.GetEnumerator();
        }
    }

    /// <summary>
    /// A segment of known samples (a ramp: sample k, 1-based, is first + k - 1). NumberOfSamples may claim more
    /// than it holds, so reads end early; ReturnsNothing makes every read give null; reads go to Reads.
    /// </summary>
    internal class TestSegment : IDataSegment
    {
        readonly double[] m_Samples;
        internal readonly List<int> Reads = new List<int>();

        internal TestSegment(double start, double interval, params double[] samples)
        {
            StartTime = start;
            SampleInterval = interval;
            m_Samples = samples;
            NumberOfSamples = samples.Length;
        }

        /// <summary>
        /// Sample i holds first + i, so Ramp(0, 1, 3) holds 1, 2 and 3, 0.5 s apart by default.
        /// </summary>
        internal static TestSegment Ramp(double start, int first, int count, double interval = 0.5)
        {
            var s = new double[count];
            for (int i = 0; i < count; i++)
                s[i] = first + i;
            return new TestSegment(start, interval, s);
        }

        internal bool ReturnsNothing;
        public int NumberOfSamples { get; set; }
        public double SampleInterval { get; }
        public double StartTime { get; }
        /// <summary>
        /// EndTime comes from NumberOfSamples, so a claimed count moves it beyond the held samples;
        /// 10 claimed at 0.5 s gives 4.5 even when only 6 are held.
        /// </summary>
        public double EndTime => StartTime + (NumberOfSamples - 1) * SampleInterval;
        public SegmentRelation RelationToPrevious { get; set; } = SegmentRelation.Continuous;

        public void Waveform(DataSourceResultType ResultType, int FirstSample, int ResultCount, int Reduction, out object Data)
        {
            // Reads is locked because fetchers set up for several cores may call Waveform from
            // more than one thread.
            lock (Reads) Reads.Add(FirstSample);
            // FirstSample is 1-based, and the count is clamped to what remains. With 6 samples,
            // reading 4 from sample 5 gives min(4, 6 - 5 + 1) = 2. Starting beyond the end gives
            // 0, so the copy is skipped. Reduction is not used.
            int n = Math.Max(0, Math.Min(ResultCount, m_Samples.Length - FirstSample + 1));
            var d = new double[n];
            if (n > 0)
                Array.Copy(m_Samples, FirstSample - 1, d, 0, n);
            // ReturnsNothing is checked after the read is logged and the copy made, so Reads still
            // records the call.
            if (ReturnsNothing)
                Data = null;
            else if (ResultType == DataSourceResultType.dsrShort)
                Data = Array.ConvertAll(d, v => (short)v);
            else
                Data = d;
        }

        public void WaveformWithTimes(DataSourceResultType ResultType, int FirstSample, int ResultCount, int Reduction, out object Data, out object Times)
        {
            Waveform(ResultType, FirstSample, ResultCount, Reduction, out Data);
            var t = new double[((double[])Data).Length];
            for (int i = 0; i < t.Length; i++)
                t[i] = StartTime + (FirstSample - 1 + i) * SampleInterval;
            Times = t;
        }

        /// <summary>
        /// The display and X range methods leave their ref arguments unchanged.
        /// </summary>
        public void DisplayRange(ref double DisplayFrom, ref double DisplayTo) { }
        public void XRange(ref double XStart, ref double XEnd, ref double SampleInterval, ref int Samples) { }
    }
}
