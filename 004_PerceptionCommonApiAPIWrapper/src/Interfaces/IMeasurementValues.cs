namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Contains the value and timestamps of the measurement
    /// </summary>
    public interface IMeasurementValues
    {
        /// <summary>
        /// OverrunOccured is true if a value on a channel is overwritten. Avoid this by reducing the number of activated channels.
        /// </summary>
        bool OverrunOccured { get; }

        /// <summary>
        /// Gets the number of values
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the start time of the measurement
        /// </summary>
        double StartTime { get; }

        /// <summary>
        /// Gets the end time of the measurement
        /// </summary>
        double EndTime { get; }

        /// <summary>
        /// Gets the values
        /// </summary>
        double[] Values { get; }

        /// <summary>
        /// Gets the timestamps
        /// </summary>
        double[] TimeStamps { get; }
    }
}
