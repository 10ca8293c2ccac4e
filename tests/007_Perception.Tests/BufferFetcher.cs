/*
 * A test double for ISampleBufferFetcher that hands out fixed arrays as buffers in the order
 * given. Each buffer has a sample interval of 1.0 and starts where the previous one ended.
 * NumberOfSamples is the total length of all arrays.
 */
namespace Perception.Data.Core.Tests
{
    using System.Collections.Generic;
    using System.Linq;
    using Perception.Data.Core.Interfaces;

    /// <summary>A fetcher over known buffers: each array is one buffer, 1 s apart per sample.</summary>
    internal class BufferFetcher : ISampleBufferFetcher
    {
        private readonly Queue<double[]> m_Buffers;
        /// <summary>
        /// Start time of the next buffer. It grows by each buffer's length, which is also its
        /// duration because the interval is 1.0; buffers {1,2} and {3} start at 0 and 2.
        /// </summary>
        private double m_Start;

        public BufferFetcher(params double[][] buffers)
        {
            m_Buffers = new Queue<double[]>(buffers);
            NumberOfSamples = buffers.Sum(b => b.Length);
        }

        public int NumberOfSamples { get; }

        public ISampleBuffer GetNextBuffer()
        {
            if (m_Buffers.Count == 0)
            {
                // Null marks the end of the data once the queue is empty, and also on the first
                // call when no arrays were given.
                return null;
            }
            var samples = m_Buffers.Dequeue();
            var buffer = new Buffer { Samples = samples, StartTime = m_Start, SampleInterval = 1.0 };
            m_Start += samples.Length;
            return buffer;
        }

        private class Buffer : ISampleBuffer
        {
            public double[] Samples { get; set; }
            public double StartTime { get; set; }
            public double SampleInterval { get; set; }
            public ProcessingResult Result => ProcessingResult.NoError;
        }
    }
}
