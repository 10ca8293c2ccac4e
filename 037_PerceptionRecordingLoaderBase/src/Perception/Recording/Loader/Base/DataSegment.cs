using System;
using RecordingInterface;

namespace Perception.Recording.Loader.Base
{
    /// <summary>
    /// A run of samples of one sweep of a loaded channel. The waveform comes as doubles (every Reduction-th
    /// sample), as min/max pairs of Reduction samples each (MinimumMaximumIRIG, double[2, n]) or as shorts
    /// over the display range.
    /// </summary>
    internal class DataSegment : IDataSegment
    {
        private readonly DataSource m_Source;
        private readonly DataSweep m_Sweep;
        private readonly long m_First;

        internal DataSegment(DataSource Source, DataSweep Sweep, long First, int Count)
        {
            m_Source = Source;
            m_Sweep = Sweep;
            m_First = First;
            NumberOfSamples = Count;
        }

        public int NumberOfSamples { get; private set; }

        public double SampleInterval
        {
            get { return m_Sweep.XStep; }
        }

        public double StartTime
        {
            get { return m_Sweep.X0 + m_First * m_Sweep.XStep; }
        }

        public double EndTime
        {
            get { return StartTime + (NumberOfSamples - 1) * m_Sweep.XStep; }
        }

        /// <summary>Each segment is a sweep of its own.</summary>
        public SegmentRelation RelationToPrevious
        {
            get { return SegmentRelation.NotRelated; }
        }

        public void Waveform(DataSourceResultType ResultType, int FirstSample, int ResultCount, int Reduction, out object Data)
        {
            object times;
            WaveformWithTimes(ResultType, FirstSample, ResultCount, Reduction, out Data, out times);
        }

        /// <summary>ResultCount values from a 1-based FirstSample of the segment, fewer at its end.</summary>
        public void WaveformWithTimes(DataSourceResultType ResultType, int FirstSample, int ResultCount, int Reduction, out object Data, out object Times)
        {
            int step = Math.Max(1, Reduction);
            int first = Math.Max(1, FirstSample) - 1;
            int wanted = (int)Math.Max(0, Math.Min((long)ResultCount * step, NumberOfSamples - first));
            double[] raw = m_Source.Read(m_Sweep, m_First + first, wanted);
            int n = (raw.Length + step - 1) / step;
            double[] times = new double[n];
            double[] values = new double[n];
            double[,] minMax = new double[2, n];
            for (int i = 0; i < n; i++)
            {
                times[i] = StartTime + (first + (long)i * step) * SampleInterval;
                values[i] = raw[i * step];
                minMax[0, i] = double.MaxValue;
                minMax[1, i] = double.MinValue;
                for (int j = i * step; j < Math.Min(raw.Length, (i + 1) * step); j++)
                {
                    minMax[0, i] = Math.Min(minMax[0, i], raw[j]);
                    minMax[1, i] = Math.Max(minMax[1, i], raw[j]);
                }
            }
            Times = times;
            if (ResultType == DataSourceResultType.MinimumMaximumIRIG)
                Data = minMax;
            else if (ResultType == DataSourceResultType.dsrShort)
                Data = ToShorts(values);
            else
                Data = values;
        }

        /// <summary>The values over the display range, its low end at short.MinValue and its high end at short.MaxValue.</summary>
        private short[] ToShorts(double[] values)
        {
            double from = double.NaN, to = double.NaN;
            DisplayRange(ref from, ref to);
            double low = Math.Min(from, to), high = Math.Max(from, to);
            double scale = high > low ? 65535.0 / (high - low) : 0;
            short[] shorts = new short[values.Length];
            for (int i = 0; i < values.Length; i++)
                shorts[i] = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round((values[i] - low) * scale - 32768)));
            return shorts;
        }

        /// <summary>The range the channel's VNorm gives for the segment's start; unchanged without a VNorm.</summary>
        public void DisplayRange(ref double DisplayFrom, ref double DisplayTo)
        {
            DataVNorm vnorm = m_Source.Channel.VNormAt(StartTime);
            if (vnorm == null)
                return;
            DisplayFrom = vnorm.DisplayFrom;
            DisplayTo = vnorm.DisplayTo;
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
