/*
 * Runs a thread-pool timer that reads the current process's working set, thread count and handle
 * count. It keeps the largest value of each in static fields and publishes all three peaks again
 * as diagnostics metadata after every sample.
 */
namespace Perception.Common.Diagnostics
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Threading;
    using Perception.Win32;

    /// <summary>
    /// Samples the program's own use of resources once a minute while it runs and keeps the peaks
    /// (memory, threads, handles) in the diagnostics metadata of the run.
    /// </summary>
    public static class ResourceMonitor
    {
        private const int c_PeriodMilliseconds = 60000;
        private static Timer s_Timer;
        private static long s_PeakMemory;
        private static int s_PeakThreads;
        private static int s_PeakHandles;

        public static void Start()
        {
            if (s_Timer == null)
            {
                // Due time 0 takes the first sample at once, then one every 60 s; the static field
                // keeps the timer referenced so it isn't collected.
                s_Timer = new Timer(state => Sample(), null, 0, c_PeriodMilliseconds);
            }
        }

        private static void Sample()
        {
            try
            {
                using (Process process = Process.GetCurrentProcess())
                {
                    s_PeakMemory = Math.Max(s_PeakMemory, process.WorkingSet64);
                    s_PeakThreads = Math.Max(s_PeakThreads, process.Threads.Count);
                    s_PeakHandles = Math.Max(s_PeakHandles, process.HandleCount);
                }
                // Bytes become whole megabytes by integer division: 157,286,400 bytes gives 150.
                percLib32.DiagnosticsAddMetaData("PeakWorkingSetMB", (s_PeakMemory / (1024 * 1024)).ToString(CultureInfo.InvariantCulture));
                percLib32.DiagnosticsAddMetaData("PeakThreads", s_PeakThreads.ToString(CultureInfo.InvariantCulture));
                percLib32.DiagnosticsAddMetaData("PeakHandles", s_PeakHandles.ToString(CultureInfo.InvariantCulture));
            }
            catch (Exception ex)
            {
                // A failed sample is only logged as a warning; the timer keeps running and the
                // peaks gathered so far are kept.
                percLib32.PERC_LOG("Resource sample failed: " + ex.Message, percLib32.PercLogCategory.PERC_CATEGORY_WARNING);
            }
        }
    }
}
