using System;
using PerceptionDriver;

namespace Perception.Driver.Base
{
    /// <summary>
    /// A block of samples of one channel as a recorder hands it to the host. Index is the channel's
    /// 1-based index in its recorder; the host contract counts from 0. Times are seconds from the
    /// start of the acquisition.
    /// </summary>
    public abstract class DataBlock : IDrvDataBlock
    {
        protected DataBlock(int index, double startTime, double endTime, double sampleInterval, DateTime startTimeUTC)
        {
            Index = index;
            StartTime = startTime;
            EndTime = endTime;
            SampleInterval = sampleInterval;
            StartTimeUTC = startTimeUTC;
        }

        public int Index { get; private set; }

        int IDrvDataBlock.ChannelIndex
        {
            get { return Index - 1; }
        }

        public double StartTime { get; protected set; }

        public double EndTime { get; protected set; }

        public double SampleInterval { get; private set; }

        public DateTime StartTimeUTC { get; protected set; }

        public double[] Data { get; protected set; }

        public virtual double[] TimeStamps
        {
            get { return null; }
        }

        /// <summary>
        /// The samples from first on, count of them, as a block of this kind.
        /// </summary>
        internal abstract DataBlock Part(int first, int count);
    }
}
