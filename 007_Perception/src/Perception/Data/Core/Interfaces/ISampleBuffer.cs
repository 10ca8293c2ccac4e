namespace Perception.Data.Core.Interfaces
{
    using Perception.Data.Core.Types;


    /// <summary>
    /// One block of equally spaced samples: sample i is taken at StartTime + i * SampleInterval.
    /// Samples is read only when Result is NoError.
    /// </summary>
    public interface ISampleBuffer
    {
        /// <summary>
        /// Buffer with double precision floating point samples
        /// </summary>
        double[] Samples { get; }

        /// <summary>
        /// Start-time of the first sample.
        /// </summary>
        double StartTime { get; }

        /// <summary>
        /// Time distance between each 2 samples (seconds)
        /// </summary>
        double SampleInterval { get; }

        /// <summary>
        /// Result of reading this buffer.
        /// No error = 0, NoSuchData = 1, NoSamples = 2, NotEnoughSamples = 3
        ///  </summary>
        ProcessingResult Result { get; }
    }
}
