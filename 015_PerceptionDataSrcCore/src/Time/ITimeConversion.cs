using System.Linq;
using RecordingInterface;

namespace Perception.DataSrc.Core.Time
{
    /// <summary>
    /// A method that maps from the time base of the source <see cref="IDataSrc"/> t the current time base
    /// </summary>
    public interface ITimeConversion
    {
        /// <summary>
        /// Maps times from the time base of src to the current one, returning one result for each
        /// input time.
        /// </summary>
        double [] GetRelativeTime(IDataSrc src, params double [] times);
    }
}
