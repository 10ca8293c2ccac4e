/*
 * Reads a segment's sample range forward in consecutive chunks of at most FetchSize samples, one
 * synchronous read for each GetNextBuffer call. _firstSample advances by the number of samples
 * actually returned. A short read pulls _lastSample in so that the following call returns null.
 */
using Perception.Data.Core.Interfaces;
using Perception.DataSrc.Core.Processing;
using RecordingInterface;
using System;

namespace Perception.DataSrc.Core.Internal
{
    internal class ForwardFetcherSingleThreaded : ISampleBufferFetcher
    {
        private IDataSegment _segment;
        private int _firstSample;
        private int _lastSample;
        private IFetchConfig _fetchConfig;

        internal ForwardFetcherSingleThreaded(IDataSegment segment, int firstSample, int numberOfSamples, IFetchConfig fetchConfig)
        {
            _segment = segment;
            _firstSample = firstSample;
            // _lastSample is inclusive, 1-based: firstSample 1 with 10 samples gives 10.
            _lastSample = firstSample + numberOfSamples - 1;
            _fetchConfig = fetchConfig;
        }

        int ISampleBufferFetcher.NumberOfSamples
        {
            get
            {
                // This reports the whole segment's sample count, not the size of the requested
                // range.
                return _segment.NumberOfSamples;
            }
        }

        private ISampleBuffer NewBuffer(IDataSegment segment, int firstSample, int numberOfSamples)
        {
            ISampleBuffer buffer = new DataSegmentBuffer(segment, firstSample, numberOfSamples);
            double[] samples = buffer.Samples; // force to read samples
            return buffer;
        }

        internal ISampleBuffer GetNextBuffer()
        {
            // With FetchSize 4 and range 1..10, successive calls fetch 4, 4 and 2 samples; after
            // that fetchSize is 0 and the call returns null.
            int fetchSize = Math.Min(_fetchConfig.FetchSize, _lastSample - _firstSample + 1);

            if (fetchSize <= 0) return null;

            int firstSample = _firstSample;
            ISampleBuffer buffer = NewBuffer(_segment, firstSample, fetchSize);
            double[] samplesBuffer = buffer.Samples;

            // On an error result or null samples the position does not move, so the next call asks
            // for the same range again with a new buffer.
            if (buffer.Result == ProcessingResult.NoError && samplesBuffer != null)
            {
                int actualFetchSize = samplesBuffer.Length;
                if (actualFetchSize < fetchSize)
                {
                    // If the range is 9..10 and only one sample comes back, _lastSample becomes 9
                    // and _firstSample becomes 10, so the next fetchSize is 0.
                    _lastSample = _firstSample + actualFetchSize - 1;
                }
                _firstSample += actualFetchSize;
            }

            return buffer;
        }

        ISampleBuffer ISampleBufferFetcher.GetNextBuffer()
        {
            return GetNextBuffer();
        }
    }
}
