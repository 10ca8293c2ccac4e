// Stand-in for the acquisition engine (Perception.ILO): a run of equidistant samples of a recorded channel. The
// waveform comes as doubles (every Reduction-th sample), as shorts over the display range, or as min/max pairs
// of Reduction samples each (MinimumMaximumIRIG, double[2, n]).
using System;
using RecordingInterface;

namespace Perception.ILO.Engine.Recording
{
    internal class RecordingDataSegment : IDataSegment
    {
        readonly RecordingDataSource m_Source;
        readonly long m_First;

        internal RecordingDataSegment(RecordingDataSource source, long first, long count)
        {
            m_Source = source;
            m_First = first;
            NumberOfSamples = (int)Math.Min(count, int.MaxValue);
            SampleInterval = 1.0 / source.Channel.SampleRate;
        }

        public int NumberOfSamples { get; }
        public double SampleInterval { get; }
        public double StartTime => m_First * SampleInterval;
        public double EndTime => StartTime + (NumberOfSamples - 1) * SampleInterval;
        public SegmentRelation RelationToPrevious => SegmentRelation.Continuous;

        /// <summary>ResultCount samples (or reduced values) from a 1-based FirstSample, fewer at the end.</summary>
        public void Waveform(DataSourceResultType ResultType, int FirstSample, int ResultCount, int Reduction, out object Data)
        {
            WaveformWithTimes(ResultType, FirstSample, ResultCount, Reduction, out Data, out object _);
        }

        public void WaveformWithTimes(DataSourceResultType ResultType, int FirstSample, int ResultCount, int Reduction, out object Data, out object Times)
        {
            int step = Math.Max(1, Reduction);
            long first = Math.Max(0, FirstSample - 1);
            long wanted = Math.Min((long)ResultCount * step, NumberOfSamples - first);
            double[] raw = wanted > 0 ? m_Source.Read(m_First + first, wanted) : new double[0];
            int n = (raw.Length + step - 1) / step;
            var times = new double[n];
            for (int i = 0; i < n; i++)
                times[i] = StartTime + (first + (long)i * step) * SampleInterval;
            Times = times;
            if (ResultType == DataSourceResultType.MinimumMaximumIRIG)
            {
                var minMax = new double[2, n];
                for (int i = 0; i < n; i++)
                {
                    double min = double.MaxValue, max = double.MinValue;
                    for (int j = i * step; j < Math.Min(raw.Length, (i + 1) * step); j++)
                    {
                        min = Math.Min(min, raw[j]);
                        max = Math.Max(max, raw[j]);
                    }
                    minMax[0, i] = min;
                    minMax[1, i] = max;
                }
                Data = minMax;
                return;
            }
            var values = new double[n];
            for (int i = 0; i < n; i++)
                values[i] = raw[i * step];
            if (ResultType == DataSourceResultType.dsrShort)
            {
                m_Source.DisplayRange(out double from, out double to);
                double scale = to > from ? 65535.0 / (to - from) : 0;
                var shorts = new short[n];
                for (int i = 0; i < n; i++)
                    shorts[i] = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round((values[i] - from) * scale - 32768)));
                Data = shorts;
                return;
            }
            Data = values;
        }

        public void DisplayRange(ref double DisplayFrom, ref double DisplayTo)
        {
            m_Source.DisplayRange(out DisplayFrom, out DisplayTo);
        }

        public void XRange(ref double XStart, ref double XEnd, ref double SampleInterval, ref int Samples)
        {
            XStart = StartTime;
            XEnd = EndTime;
            SampleInterval = this.SampleInterval;
            Samples = NumberOfSamples;
        }
    }
}
