/*
 * Provides numeric helpers for the power wizard. These are a list item that shows a number
 * followed by its units, tolerance-based comparisons of doubles, the enabled sample frequencies of
 * a control group, and the intersection of two value lists within a percentage tolerance.
 * GetOverlappingValues relies on ItemPresentInList, which relies on DoubleComparePercentage.
 */
using System;
using System.Collections.Generic;
using Perception.Core.Numerics;
using Perception.ILO.Engine;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Pairs a number with its units and an optional Tag; ToString yields the formatted text, while
    /// Value and Tag stay readable from the item.
    /// </summary>
    class ComboBoxFormatter
    {
        public ComboBoxFormatter(double dValue, string units, object tag = null)
        {
            Value = dValue;
            Units = units;
            Tag = tag;
        }

        #region Properties

        internal double Value { get; set; }
        internal string Units { get; set; }
        internal object Tag { get; set; }

        #endregion Properties

        public override string ToString()
        {
            return Format(Value, Units);
        }

        internal static string Format(double value, string units)
        {
            // The units string is passed to the converter and is also appended after the converted
            // number.
            return (Perception.Core.Conversion.FloatingPoint.ConvertDoubleToStringTrimmed(value, 4, units) + units);
        }
    }

    class HelperMethods
    {
        internal static bool DoubleCompare(double d1, double d2)
        {
            // The tolerance is relative to d1 only, so swapping arguments can change the result;
            // for d1 = 1000 it is 0.01, and for d1 = 0 a fixed 0.00001 replaces the zero
            // tolerance.
            double diff = 0.00001 * Math.Abs(d1);
            if (diff == 0)
                diff = 0.00001;
            return 0 == FloatCompare.Compare(d1, d2, diff);
        }

        internal static int Compare(double d1, double d2)
        {
            double diff = 0.00001 * Math.Abs(d1);
            if (diff == 0)
                diff = 0.00001;
            return (FloatCompare.Compare(d1, d2, diff));
        }
        
        internal static bool DoubleComparePercentage(double d1, double d2, double allowedPercentageDifference)
        {
            // The tolerance is allowedPercentageDifference percent of d1: for d1 = 200 and 5,
            // oneperc is 2 and diff is 10. A zero percentage falls back to one percent of d1.
            double oneperc = d1 / 100;
            double diff = oneperc * allowedPercentageDifference;
            if (diff == 0)
                diff = oneperc;
            return 0 == FloatCompare.Compare(d1, d2, diff);
        }

        internal static List<object> GetSampleFrequencies(CtrlGroup group, CtrlGroupCapabilities groupCaps)
        {
            List<object> sampleFrequencies = new List<object>();
            if (group == null)
                return sampleFrequencies;

            CtrlGroupCapabilities groupCapabilities = groupCaps;
            Capabilities capabilities;
            group.GetCapabilities(groupCapabilities, out capabilities);

            if ((capabilities.ValueListItems == null) || (capabilities.ValueListItemsEnabled == null))
                return sampleFrequencies;

            // The bounds are read from the array rather than assumed zero-based, and the same
            // index is used into ValueListItemsEnabled, so the two arrays are treated as parallel.
            int lowBound = capabilities.ValueListItems.GetLowerBound(0);
            int topBound = capabilities.ValueListItems.GetUpperBound(0);

            for (int i = lowBound; i <= topBound; i++)
            {
                object o = capabilities.ValueListItems.GetValue(i);
                // Only boxed doubles whose enabled flag is not CTRL_ENTRY_DISABLED are kept; the
                // flag is cast only once the item is known to be a double.
                if (o != null && ((o is double) && ((CtrlEntryEnabled)capabilities.ValueListItemsEnabled.GetValue(i) != CtrlEntryEnabled.CTRL_ENTRY_DISABLED)))
                {
                    sampleFrequencies.Add(o);
                }
            }

            return sampleFrequencies;
        }
        
        internal static IReadOnlyList<double> GetOverlappingValues(IReadOnlyList<double> firstValues, IReadOnlyList<double> secondValues, double allowedPercentageDifference)
        {
            // If either list is null, the other list itself is returned, and it may also be null.
            if (firstValues == null)
                return secondValues;
            if (secondValues == null)
                return firstValues;
            
            List<double> overlappingValues = new List<double>();
            // The order follows firstValues, and near-duplicates are dropped: at 1%, firstValues
            // {50, 50.2, 60} against {50.1} gives {50}, because 50.2 is within tolerance of the
            // kept 50, and 60 matches nothing.
            foreach (double firstValue in firstValues)
            {
                if (ItemPresentInList(firstValue, secondValues, allowedPercentageDifference))
                {
                    if (!ItemPresentInList(firstValue, overlappingValues, allowedPercentageDifference))
                    {
                        overlappingValues.Add(firstValue);
                    }
                }
            }
            return overlappingValues;
        }
        
        /// <summary>
        /// Each comparison takes its tolerance from item, not from the list entry; a null list
        /// counts as no match.
        /// </summary>
        private static bool ItemPresentInList(double item, IReadOnlyList<double> values, double allowedPercentageDifference)
        {
            if (values == null)
                return false;

            foreach (double value in values)
            {
                if (DoubleComparePercentage(item, value, allowedPercentageDifference))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
