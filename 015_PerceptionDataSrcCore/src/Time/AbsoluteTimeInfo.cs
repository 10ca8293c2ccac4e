/*
 * A time conversion that returns the given times array unchanged and ignores the source.
 */
namespace Perception.DataSrc.Core.Time
{
    public class AbsoluteTimeInfo : ITimeConversion
    {
        double[] ITimeConversion.GetRelativeTime(RecordingInterface.IDataSrc src, params double[] times)
        {
            return times;
        }
    }
}
