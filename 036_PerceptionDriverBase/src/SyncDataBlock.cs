/*
 * Holds equidistant samples in one array and cuts a contiguous run out of them as a new block. The
 * new block's start, end and UTC times are derived from the offset of its first sample.
 */
using System;

namespace Perception.Driver.Base
{
    /// <summary>
    /// Equidistant samples: sample i was taken at StartTime + i * SampleInterval.
    /// </summary>
    public class SyncDataBlock : DataBlock
    {
        public SyncDataBlock(int index, double startTime, double endTime, double sampleInterval, DateTime startTimeUTC)
            : base(index, startTime, endTime, sampleInterval, startTimeUTC)
        {
        }

        public void SetData(double[] data)
        {
            Data = data;
        }

        internal override DataBlock Part(int first, int count)
        {
            // Sample 'first' lies first intervals after the start. E.g. StartTime 2 s, interval
            // 0.01 s and first 100 give a start of 3 s, and count 50 ends at 3.49 s.
            double start = StartTime + first * SampleInterval;
            // The UTC start shifts by the same number of seconds, and the block index is kept.
            var part = new SyncDataBlock(Index, start, start + (count - 1) * SampleInterval, SampleInterval, StartTimeUTC.AddSeconds(first * SampleInterval));
            part.SetData(Slice(Data, first, count));
            return part;
        }

        internal static double[] Slice(double[] values, int first, int count)
        {
            var part = new double[count];
            // Array.Copy throws when first or count is negative or when first + count runs past
            // the end of values.
            Array.Copy(values, first, part, 0, count);
            return part;
        }
    }
}
