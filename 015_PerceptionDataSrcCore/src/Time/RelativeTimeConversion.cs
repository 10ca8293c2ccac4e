/*
 * A time conversion that returns the given times array unchanged and ignores the source;
 * TimeConversion is one shared instance created when the type initializes.
 */
namespace Perception.DataSrc.Core.Time
{
    public class RelativeTimeConversion : ITimeConversion
    {
        double[] ITimeConversion.GetRelativeTime(RecordingInterface.IDataSrc src, params double[] times)
        {
            return times;
        }

        public static ITimeConversion TimeConversion { get; } = new RelativeTimeConversion();
    }
}
