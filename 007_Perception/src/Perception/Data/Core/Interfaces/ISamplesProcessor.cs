/*
 * Exposes a processor's latest reading result and its sample buffer fetcher.
 */
namespace Perception.Data.Core.Interfaces
{
    public interface ISamplesProcessor
    {
        ProcessingResult Result { get; }

        ISampleBufferFetcher Fetcher { get; }

    }
}
