/*
 * Keeps one static count, shared process-wide, of data points handed out for plotting.
 */
namespace Perception.SpectralDisplay.Data.ViewModel
{
    public class RWTStatistics
    {
        /// <summary>
        /// Each read of a trace view model's non-null Data adds that collection's point count.
        /// </summary>
        public static long NrLiveDataPointsWrittenToGDI { get; set; }
    }
}
