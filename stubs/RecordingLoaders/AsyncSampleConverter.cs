// Part of the RecordingLoaders stand-in: turns the time-stamped samples of a segment into
// equidistant ones, at the segment's sample interval times the reduction.
using System;
using RecordingInterface;

namespace RecordingLoaders
{
    /// <summary>How a value between two time-stamped samples is found.</summary>
    public enum ConversionMode
    {
        /// <summary>The last sample at or before the time.</summary>
        SampleAndHold,
        /// <summary>The straight line between the samples around the time.</summary>
        Linear,
    }

    public interface IAsyncSampleConverter
    {
        /// <summary>
        /// OutData gets ResultCount values (double[]) at the times StartTime + (FirstSample - 1 + k * Reduction) * SampleInterval;
        /// the value before the segment (at dTimeBefore) and after it (at dTimeAfter) bound the ends.
        /// </summary>
        void ConvertSamples(IDataSegment itfSegment, DataSourceResultType ResultType, int FirstSample, int ResultCount, int Reduction,
                            ConversionMode Mode, double dTimeBefore, double dValueBefore, double dTimeAfter, double dValueAfter, out object OutData);
    }

    public class CAsyncSampleConverterClass : IAsyncSampleConverter
    {
        public void ConvertSamples(IDataSegment itfSegment, DataSourceResultType ResultType, int FirstSample, int ResultCount, int Reduction,
                                   ConversionMode Mode, double dTimeBefore, double dValueBefore, double dTimeAfter, double dValueAfter, out object OutData)
        {
            object v, t;
            itfSegment.WaveformWithTimes(DataSourceResultType.dsrDouble, 1, itfSegment.NumberOfSamples, 1, out v, out t);
            double[] values = v as double[] ?? new double[0];
            double[] times = t as double[] ?? new double[0];
            int n = Math.Min(values.Length, times.Length);
            double[] result = new double[Math.Max(0, ResultCount)];
            int j = 0;
            for (int k = 0; k < result.Length; k++)
            {
                double time = itfSegment.StartTime + (FirstSample - 1 + (double)k * Math.Max(1, Reduction)) * itfSegment.SampleInterval;
                while (j < n && times[j] <= time)
                    j++;
                // Samples j-1 (at or before) and j (after) enclose the time.
                double t0 = j > 0 ? times[j - 1] : dTimeBefore, v0 = j > 0 ? values[j - 1] : dValueBefore;
                double t1 = j < n ? times[j] : dTimeAfter, v1 = j < n ? values[j] : dValueAfter;
                result[k] = Mode == ConversionMode.Linear && t1 > t0 && !double.IsNaN(t1) ? v0 + (v1 - v0) * (time - t0) / (t1 - t0) : v0;
            }
            OutData = result;
        }
    }
}
