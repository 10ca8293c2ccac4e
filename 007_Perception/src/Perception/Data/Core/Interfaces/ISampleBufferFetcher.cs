namespace Perception.Data.Core.Interfaces
{
    /// <summary>
    /// Buffers come in order and each call consumes one. NumberOfSamples sizes the reduction and
    /// bounds sample stepping.
    /// </summary>
    public interface ISampleBufferFetcher
    {
        /// <summary>
        /// Retrieve the next buffer of sample data; returns null or a buffer with an error result when no more data is available.
        /// </summary> 
        ISampleBuffer GetNextBuffer();

        /// <summary>
        /// Total number of samples delivered by this data source.
        /// </summary>
        int NumberOfSamples { get; }

    }
}
