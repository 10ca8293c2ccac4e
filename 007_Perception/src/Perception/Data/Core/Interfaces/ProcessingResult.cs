namespace Perception.Data.Core.Interfaces
{
    using Perception.Data.Core.Types;

    /// <summary>
    /// Result of reading sample data.
    /// </summary>
    public enum ProcessingResult
    {
        /// <summary> 0; No error has occurred </summary>
        NoError,
        /// <summary> 1; The requested data is not available </summary>
        NoSuchData,
        /// <summary> 2; Requested data is available, but does not contain any samples </summary>
        NoSamples,
        /// <summary> 3; The requested data does not contain enough samples </summary>
        NotEnoughSamples,
    };
}
