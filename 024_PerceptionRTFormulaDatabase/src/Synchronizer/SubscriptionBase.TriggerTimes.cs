/*
 * Collects the trigger times that a data source reports for a time window. It reads the source's
 * data for xStart to xEnd and keeps only the marks whose type carries the trigger bit and that lie
 * inside the window, then returns them sorted. A null source, or data that is not ITimeMarks,
 * gives an empty array.
 */
using System;
using System.Collections.Generic;
using RecordingInterface;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    internal abstract partial class SubscriptionBase
    {
        /// <summary>
        /// The trigger marks of the time-marks source between xStart and xEnd, in order; none
        /// when there is no such source.
        /// </summary>
        internal static double[] GetTriggerTimes(double xStart, double xEnd, IDataSrc triggerDs)
        {
            var times = new List<double>();
            if (triggerDs == null)
                return times.ToArray();
            object data;
            triggerDs.Data(xStart, xEnd, out data);
            var marks = data as ITimeMarks;
            if (marks == null)
                return times.ToArray();
            Array markTimes, markTypes;
            marks.TimesAndTypes(out markTimes, out markTypes);
            // The loop stops at the shorter of the two arrays, so a time with no matching type, or
            // a type with no time, is dropped.
            for (int i = 0; i < markTimes.Length && i < markTypes.Length; i++)
            {
                double time = Convert.ToDouble(markTimes.GetValue(i));
                // The type is tested as a bit flag, so a mark that carries the trigger bit along
                // with other bits still counts. Both ends of the window are inclusive.
                if ((((TimeMarkType)Convert.ToInt32(markTypes.GetValue(i))) & TimeMarkType.kTimeMarkTrigger) != 0 && time >= xStart && time <= xEnd)
                    times.Add(time);
            }
            // Sorting makes the result ordered whatever order the source returns its marks in.
            times.Sort();
            return times.ToArray();
        }
    }
}
