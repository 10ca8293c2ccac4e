/*
 * Numeric helpers that clamp a value to a range, clamp a NumericalOutputVariable's Value in place,
 * and round a time to the nearest multiple of a step.
 */
using System;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    class Utils
    {
        internal static double Limit(double minVal, double maxVal, double inputValue)
        {
            if (inputValue > maxVal)
            {
                return maxVal;
            }
            if (inputValue < minVal)
            {
                return minVal;
            }
            return inputValue;
        }

        /// <summary>
        /// Does nothing for null. Writing Value clears the variable's Cleared flag even when the
        /// value is unchanged.
        /// </summary>
        internal static void Limit(double minVal, double maxVal, ref NumericalOutputVariable val)
        {
            if (val != null)
            {
                val.Value = Limit(minVal, maxVal, val.Value);
            }
        }

        /// <summary>
        /// For example, time 2.26 and step 0.5 give 4.52 + 0.5 = 5.02, which truncates to 5, so the
        /// result is 2.5.
        /// </summary>
        internal static double SnapToSample(double timeValue, double xstep)
        {
            return (Int64)((timeValue / xstep) + 0.5) * xstep;
        }
    }
}
