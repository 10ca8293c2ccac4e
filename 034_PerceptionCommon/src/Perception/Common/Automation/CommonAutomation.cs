namespace Perception.Common.Automation
{
    using System;
    using System.Collections.Generic;
    using DataSrcManager;
    using RecordingInterface;
    using TimeDisplayLib;

    /// <summary>
    /// Conversions the automation jobs (export, copy, external programs) share: times of a display
    /// to times relative to the recording, seconds and milliseconds, the sample step of data sources
    /// and the data sources of the active recording.
    /// </summary>
    public static class CommonAutomation
    {
        private const string c_ActiveRecordingPrefix = "Active.";

        /// <summary>
        /// Converts two times of the display's time axis (e.g. its cursors) to times relative to the
        /// active trace's recording (its sweep in sweep review). NaN and the open ends
        /// (double.MinValue, double.MaxValue) stay as they are.
        /// </summary>
        public static void ConvertDisplayTimeToRelative(ITimeDisplay display, ref double time1, ref double time2)
        {
            if (display == null)
            {
                return;
            }
            time1 = ToRelative(display, time1);
            time2 = ToRelative(display, time2);
        }

        public static int ConvertSecondsToMilliseconds(double seconds)
        {
            return (int)Math.Round(seconds * 1000.0);
        }

        public static double ConvertMillisecondsToSeconds(int milliseconds)
        {
            return milliseconds / 1000.0;
        }

        /// <summary>
        /// The smallest sample interval of the named data sources of the pool over their data; 0 when
        /// none of them has sampled data.
        /// </summary>
        public static double GetSampleXStep(string[] dataSources)
        {
            double step = double.MaxValue;
            PoolEntries pool = DataManagerWrapper.DataManager.PoolEntries;
            foreach (string name in dataSources ?? new string[0])
            {
                if (!pool.EntryExists(name))
                {
                    continue;
                }
                IDataSrc source = pool[name].DataSource;
                IDataSweeps sweeps = source.Sweeps;
                if (sweeps == null || sweeps.Count == 0)
                {
                    continue;
                }
                object data;
                source.Data(sweeps.StartTime, sweeps.EndTime, out data);
                IDataSegments segments = data as IDataSegments;
                if (segments == null)
                {
                    continue;
                }
                foreach (IDataSegment segment in segments)
                {
                    if (segment != null && segment.SampleInterval > 0)
                    {
                        step = Math.Min(step, segment.SampleInterval);
                    }
                }
            }
            return step == double.MaxValue ? 0 : step;
        }

        /// <summary>
        /// The pool names of the active recording's channels; null without an active recording.
        /// </summary>
        public static string[] CreateDataSourceArrayFromActiveRecording()
        {
            Array names;
            DataManagerWrapper.DataManager.PoolEntries.GetNames(c_ActiveRecordingPrefix + "*", PoolEntryType.Invalid, out names);
            List<string> result = new List<string>();
            foreach (object name in names)
            {
                result.Add((string)name);
            }
            return result.Count == 0 ? null : result.ToArray();
        }

        private static double ToRelative(ITimeDisplay display, double time)
        {
            if (double.IsNaN(time) || time == double.MinValue || time == double.MaxValue)
            {
                return time;
            }
            double relative;
            display.ConvertDisplayTimeToRelativeTraceTime(display.ActiveTrace, time, out relative);
            return relative;
        }
    }
}
