/*
 * Extends DataBlock with one time stamp per sample. SetData sets the stamps together with the
 * samples, and they are null until then.
 */
using System;

namespace Perception.Driver.Base
{
    /// <summary>
    /// Samples with a time each (seconds from the start of the acquisition).
    /// </summary>
    public class AsyncDataBlock : DataBlock
    {
        double[] m_TimeStamps;

        public AsyncDataBlock(int index, double startTime, double endTime, double sampleInterval, DateTime startTimeUTC)
            : base(index, startTime, endTime, sampleInterval, startTimeUTC)
        {
        }

        public override double[] TimeStamps
        {
            get { return m_TimeStamps; }
        }

        public void SetData(double[] data, double[] timeStamps)
        {
            Data = data;
            m_TimeStamps = timeStamps;
        }

        internal override DataBlock Part(int first, int count)
        {
            double start = m_TimeStamps[first];
            // The part's start and end times are its first and last stamps, and its UTC start
            // moves by the same offset. For example, StartTime 10 with a first stamp of 12.5 gives
            // StartTimeUTC plus 2.5 s. count must be at least 1, and first + count must stay
            // within the arrays.
            var part = new AsyncDataBlock(Index, start, m_TimeStamps[first + count - 1], SampleInterval, StartTimeUTC.AddSeconds(start - StartTime));
            part.SetData(SyncDataBlock.Slice(Data, first, count), SyncDataBlock.Slice(m_TimeStamps, first, count));
            return part;
        }
    }
}
