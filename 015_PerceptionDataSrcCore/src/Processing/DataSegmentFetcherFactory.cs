/*
 * Picks a fetcher for a sample range: the single-threaded one when one core is configured or the
 * range fits in one fetch, and otherwise the multi-threaded one, which reads ahead on tasks.
 */
using Perception.Data.Core.Interfaces;
using Perception.DataSrc.Core.Internal;
using RecordingInterface;

namespace Perception.DataSrc.Core.Processing
{
    public class DataSegmentFetcherFactory
    {
        public static ISampleBufferFetcher CreateFetcher(IDataSegment segment, int firstSample, int numberOfSamples, IFetchConfig fetchConfig)
        {
            // With FetchSize 10000 and 8 cores, a 5000-sample range still gets the single-threaded
            // fetcher.
            if (fetchConfig.NumerOfCores == 1 || numberOfSamples <= fetchConfig.FetchSize)
            {
                return new ForwardFetcherSingleThreaded(segment, firstSample, numberOfSamples, fetchConfig);
            }
            return new ForwardFetcherMultiThreaded(segment, firstSample, numberOfSamples, fetchConfig);
        }
    }
}
