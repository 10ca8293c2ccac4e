using Perception.Data.Core.Interfaces;
using Perception.DataSrc.Core.Processing;
using RecordingInterface;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Perception.DataSrc.Core.Internal
{
    /// <summary>
    /// Keeps up to NumerOfCores chunk reads running ahead on thread-pool tasks. The FIFO queue
    /// hands back buffers in sample order.
    /// </summary>
    internal class ForwardFetcherMultiThreaded : ISampleBufferFetcher
    {
        private IDataSegment _segment;
        private int _firstSample;
        private int _lastSample;
        private int _fetchSize;
        private int _numberOfCores;
        private Queue<Task<ISampleBuffer>> m_tasks = new Queue<Task<ISampleBuffer>>();

        internal ForwardFetcherMultiThreaded(IDataSegment segment, int firstSample, int numberOfSamples, IFetchConfig fetchConfig)
        {
            _segment = segment;
            _firstSample = firstSample;
            _lastSample = firstSample + numberOfSamples - 1;
            _numberOfCores = fetchConfig.NumerOfCores;
            _fetchSize = fetchConfig.FetchSize;
        }

        int ISampleBufferFetcher.NumberOfSamples
        {
            get
            {
                return _segment.NumberOfSamples;
            }
        }

        private ISampleBuffer NewBuffer(IDataSegment segment, int firstSample, int numberOfSamples)
        {
            ISampleBuffer buffer = new DataSegmentBuffer(segment, firstSample, numberOfSamples);
            // Touching Samples here makes the read run on the task's thread, not on the thread
            // that later waits.
            double[] samples = buffer.Samples; // force to read samples in the separate thread
            return buffer;
        }

        internal ISampleBuffer GetNextBuffer()
        {
            Task<ISampleBuffer> task = null;
            // first check if there is a buffer to fetch from a thread...
            if (m_tasks.Count > 0)
            {
                // Dequeued before the refill, so the freed slot is refilled in this same call.
                task = m_tasks.Dequeue(); // retrieve the first as index 0 and remove it!
            }
            // fill up the queue with new task if needed...
            for (int i = m_tasks.Count; i < _numberOfCores; i++)
            {

                // The position advances by the requested size as soon as a read is scheduled, so a
                // short read does not shorten the range later reads cover.
                int fetchSize = Math.Min(_fetchSize, _lastSample - _firstSample + 1);
                if (fetchSize <= 0) break;

                // Copied to a local so the lambda captures this chunk's start, not the field that
                // changes on the next pass.
                int firstSample = _firstSample;

                // Starts a task reading the buffer in another thread
                Task<ISampleBuffer> newTask = Task<ISampleBuffer>.Factory.StartNew(() => NewBuffer(_segment, firstSample, fetchSize));

                // Adds task to the queue 
                m_tasks.Enqueue(newTask);

                _firstSample += fetchSize;
            }

            // if queue is empty and no buffer has been recovered...resort to first task if possible..
            if (task == null && m_tasks.Count > 0)
            {
                task = m_tasks.Dequeue();
            }

            if (task == null)
            {
                return null;
            }
            // wait for the result...
            task.Wait();
            return task.Result;
        }

        ISampleBuffer ISampleBufferFetcher.GetNextBuffer()
        {
            return GetNextBuffer();
        }
    }
}
