using Perception.DataSrc.Core.Time;

namespace Perception.DataSrc.Core.Interfaces
{
    /// <summary> 
    /// Provides information on a data request, including the time range requested and the mapping between the source and current timebases
    /// </summary>
    public interface IDataRequestInfo
    {
        /// <summary>
        /// Maps a <see cref="double"/> value between the __source__ and __current__ time bases
        /// </summary>
        ITimeConversion TimeConversion { get; }
        /// <summary>
        /// The start of the requested data (in the current timebase)
        /// </summary>
        double StartTime { get; }
        /// <summary>
        /// The end time of the requested data (in the current timebase)
        /// </summary>
        double EndTime { get; }
    }
}
