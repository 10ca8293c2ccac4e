/*
 * A test data source that serves one segment of equidistant values and, when trigger times are
 * given, one sweep per trigger. The class itself implements the source, its segment list and its
 * sweep list. So the segment list's only entry and the segment it yields are this same object, and
 * Sweeps returns it too when there are triggers. Sample times are derived from StartTime and
 * SampleInterval, and sweeps are built on demand from the trigger array.
 */
using System;
using System.Collections;
using System.Linq;
using RecordingInterface;

namespace Perception.WavCalc.Tests
{
    /// <summary>
    /// A data source made by the tests: one segment of known, equidistant samples, and one sweep per trigger time.
    /// </summary>
    internal class SampleSource : IDataSrc, IDataSegment, IDataSegments, IDataSweeps
    {
        private readonly double[] m_Values;
        private readonly double[] m_Triggers;

        internal SampleSource(string name, double start, double interval, double[] values, params double[] triggers)
        {
            Name = name;
            StartTime = start;
            SampleInterval = interval;
            m_Values = values;
            m_Triggers = triggers;
        }

        public string Name { get; }
        public double StartTime { get; }
        public double SampleInterval { get; }
        /// <summary>
        /// The time of the last sample: five values starting at 1.0, 0.5 apart, end at 1.0 + 4 ×
        /// 0.5 = 3.0.
        /// </summary>
        public double EndTime => StartTime + (m_Values.Length - 1) * SampleInterval;
        public int NumberOfSamples => m_Values.Length;
        public DataSourceDataType DataType => DataSourceDataType.Number;
        public IProperties Properties => null;
        public DataSourceStatus Status => DataSourceStatus.Valid;
        /// <summary>
        /// Without triggers, Sweeps is null, so callers see no sweep list at all.
        /// </summary>
        public IDataSweeps Sweeps => m_Triggers.Length == 0 ? null : this;
        public DataSourceTimeInfo TimeInfo => DataSourceTimeInfo.EQUIDISTANT;
        /// <summary>
        /// Last throws InvalidOperationException when there are no values; DisplayRange's Min and
        /// Max do the same.
        /// </summary>
        public object Value => m_Values.Last();
        public string XUnit => "s";
        public string YUnit => "V";
        public SegmentRelation RelationToPrevious => SegmentRelation.NotRelated;

        /// <summary>
        /// Picks the nearest sample and clamps to the ends. With start 0 and interval 0.5, time 0.7
        /// gives 1.4, which rounds to index 1; times before the start give the first value, and
        /// times after the end give the last.
        /// </summary>
        public object GetValueAtTime(double Time) =>
            m_Values[Math.Max(0, Math.Min(m_Values.Length - 1, (int)Math.Round((Time - StartTime) / SampleInterval)))];

        /// <summary>
        /// Hands back the source itself, whatever time range is asked for.
        /// </summary>
        public void Data(double StartTime, double EndTime, out object Data) { Data = this; }

        /// <summary>
        /// FirstSample counts from 1, so 1 starts at the first value. ResultType and Reduction are
        /// ignored, and fewer values come back if the range runs past the end.
        /// </summary>
        public void Waveform(DataSourceResultType ResultType, int FirstSample, int ResultCount, int Reduction, out object Data) =>
            Data = m_Values.Skip(FirstSample - 1).Take(ResultCount).ToArray();

        public void WaveformWithTimes(DataSourceResultType ResultType, int FirstSample, int ResultCount, int Reduction, out object Data, out object Times) =>
            throw new NotSupportedException();

        public void DisplayRange(ref double DisplayFrom, ref double DisplayTo) { DisplayFrom = m_Values.Min(); DisplayTo = m_Values.Max(); }
        public void XRange(ref double XStart, ref double XEnd, ref double SampleInterval, ref int Samples) { }
        public void GetUTCTime(out int Year, out int YearDay, out double Time, out bool Valid) { Year = 2024; YearDay = 1; Time = 0; Valid = false; }

        int IDataSegments.Count => 1;
        IDataSegment IDataSegments.this[int Index] => this;
        int IDataSweeps.Count => m_Triggers.Length;
        /// <summary>
        /// Sweep indexes count from 1, so Index 1 builds the sweep for the first trigger.
        /// </summary>
        IDataSweep IDataSweeps.this[long Index] => new Sweep(this, (int)Index - 1);
        double IDataSweeps.StartTime => StartTime;
        double IDataSweeps.EndTime => EndTime;
        IDataSweep IDataSweeps.FindLastStartingBefore(double Time) => null;
        void IDataSweeps.GetStartAndEndTime(out double StartTime, out double EndTime) { StartTime = this.StartTime; EndTime = this.EndTime; }
        IEnumerator IEnumerable.GetEnumerator() => new object[] { this }.GetEnumerator();

        private class Sweep : IDataSweep
        {
            private readonly SampleSource m_Source;
            private readonly int m_Index;
            internal Sweep(SampleSource source, int index) { m_Source = source; m_Index = index; }
            /// <summary>
            /// The first sweep starts at the segment start rather than its trigger; each sweep ends
            /// at the next trigger or at the segment end. For triggers 2 and 5 on a segment from 0
            /// to 9, the sweeps are 0–5 and 5–9.
            /// </summary>
            public double StartTime => m_Index == 0 ? m_Source.StartTime : m_Source.m_Triggers[m_Index];
            public double EndTime => m_Index + 1 < m_Source.m_Triggers.Length ? m_Source.m_Triggers[m_Index + 1] : m_Source.EndTime;
            public double TriggerTime => m_Source.m_Triggers[m_Index];
            public bool Finished => true;
            public TriggerSourceInfo TriggerSource => TriggerSourceInfo.Manual;
        }
    }
}
