using System;
using System.Collections.Generic;
using Perception.Core.Diagnostics;
using Perception.Core.Numerics;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Static helpers for matching channel span lists. Spans count as equal within a percentage
    /// tolerance, not only when exactly equal.
    /// </summary>
    internal abstract class ChannelHelper
    {
        /// <summary>
        /// Allowed span difference in percent.
        /// 5 -> 5/100 of the value is valid for span difference
        /// </summary>
        private const int ALLOWED_SPAN_DIFFERENCE_PERCENTAGE = 5;

        #region Methods

        /// <summary>
        /// Clips a given span to received channel spans.
        /// </summary>
        /// <param name="requested_span"></param>
        /// <param name="channels"></param>
        /// <returns></returns>
        internal static double ClipSpanToAvailble(double requested_span, IReadOnlyList<IPWChannel> channels) {
            // Only voltage channels limit the result, so current channels in the list do not
            // affect the clipped span.
            return ClipToListValue(requested_span, GetOverlappingVoltageSpans(channels));
        }

        /// <summary>
        /// Find spans that are overlapping for received current channels.
        /// </summary>
        /// <param name="channels"></param>
        /// <returns></returns>
        internal static IReadOnlyList<double> GetOverlappingCurrentSpans(IReadOnlyList<IPWChannel> channels) {
            // A null channel list gives null, which ClipToListValue treats as "no restriction".
            if (channels == null) {
                return null;
            }

            IReadOnlyList<double> overlappingCurrentSpans = null;
            // Channels that are not current channels give null spans, and GetOverlappingValues
            // skips them. The result stays null when no current channel is present, and becomes an
            // empty list when current channels exist but share no span.
            foreach (IPWChannel channel in channels) {
                IPWCurrentChannel currentChannel = channel as IPWCurrentChannel;
                IReadOnlyList<double> availableSpans = currentChannel?.AvailableSpans;

                // Intersection accumulates channel by channel. Spans kept so far are compared with
                // each new channel's spans within 5 percent.
                overlappingCurrentSpans = GetOverlappingValues(overlappingCurrentSpans, availableSpans, ALLOWED_SPAN_DIFFERENCE_PERCENTAGE);
            }

            return overlappingCurrentSpans;
        }

        /// <summary>
        /// Find spans that are overlapping for received voltage channels.
        /// </summary>
        /// <param name="channels"></param>
        /// <returns></returns>
        internal static IReadOnlyList<double> GetOverlappingVoltageSpans(IReadOnlyList<IPWChannel> channels) {
            if (channels == null) {
                return null;
            }

            IReadOnlyList<double> overlappingVoltageSpans = null;
            // Same rules as GetOverlappingCurrentSpans: non-voltage channels are skipped, no
            // voltage channels gives null, and no common span gives an empty list.
            foreach (IPWChannel channel in channels) {
                IPWVoltageChannel voltageChannel = channel as IPWVoltageChannel;
                IReadOnlyList<double> availableSpans = voltageChannel?.AvailableSpans;

                overlappingVoltageSpans = GetOverlappingValues(overlappingVoltageSpans, availableSpans, ALLOWED_SPAN_DIFFERENCE_PERCENTAGE);
            }

            return overlappingVoltageSpans;
        }

        /// <summary>
        /// Clips a value to the list of available values.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="availableValues"></param>
        /// <returns></returns>
        internal static double ClipToListValue(double value, IReadOnlyList<double> availableValues) {

            // Null means no list is available, so the value passes through unchanged.
            if (availableValues == null) {
                return value;
            }

            double retValue = double.NaN;
            if (availableValues.Count > 0) {

                // Keeps the last entry that is at most the value or approximately equal to it. The
                // first entry is taken when nothing has been chosen yet. For an ascending list {1,
                // 2, 5, 10}, a value of 4 gives 2, and a value of 0.5 gives 1 (the smallest
                // entry).
                foreach (double availableValue in availableValues) {

                    // Set the value to the clipped value in all instances
                    if (availableValue <= value || DoubleCompare(availableValue, value) || double.IsNaN(retValue)) {
                        retValue = availableValue;
                    }
                }
            }
            else {
                // An empty list also passes the value through unchanged.
                retValue = value;
            }

            return retValue;
        }

        /// <summary>
        /// FloatCompare wrapper - uses 0.00001 default value to compare.
        /// If first value is zero then we use as tolerance double value 0.00001
        /// </summary>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        /// <returns></returns>
        private static bool DoubleCompare(double d1, double d2) {
            // Tolerance is relative: 1e-5 of d1. For d1 = 10 it is 0.0001.
            double eps = 0.00001 * Math.Abs(d1);
            // When d1 is zero the relative tolerance would be zero, so an absolute 1e-5 is used
            // instead.
            if (eps == 0) {
                eps = 0.00001;
            }

            return (FloatCompare.Compare(d1, d2, eps) == 0);
        }

        private static bool DoubleComparePercentage(double d1, double d2, double allowedPercentageDifference) {
            // Margin is a percentage of d1. For d1 = 10 and 5 percent: 0.1 * 5 = 0.5, so values
            // from 9.5 to 10.5 match.
            double factor = (d1 / 100.0);
            double errorMargin = factor * allowedPercentageDifference;
            // With a zero percentage, the margin falls back to 1 percent of d1.
            if (errorMargin == 0) {
                errorMargin = factor;
            }

            return (FloatCompare.Compare(d1, d2, errorMargin) == 0);
        }

        /// <summary>
        /// Returns the values present in both lists.
        /// </summary>
        /// <param name="firstValues"></param>
        /// <param name="secondValues"></param>
        /// <param name="allowedPercentageDifference">
        /// Determines the difference in percentage accepted for values to be considered equal
        /// </param>
        /// <returns></returns>
        internal static IReadOnlyList<double> GetOverlappingValues(IReadOnlyList<double> firstValues, IReadOnlyList<double> secondValues, double allowedPercentageDifference) {
            // A null list means "no restriction", so the other list is returned as it is. That
            // list may itself be null.
            if (firstValues == null) {
                return secondValues;
            }

            if (secondValues == null) {
                return firstValues;
            }

            // Order follows firstValues. Values within tolerance of one already kept are dropped,
            // so near-duplicates appear once. The tolerance is taken relative to each firstValues
            // entry.
            List<double> overlappingValues = new List<double>();
            foreach (double value in firstValues) {
                if (ItemPresentInList(value, secondValues, allowedPercentageDifference)
                    && !ItemPresentInList(value, overlappingValues, allowedPercentageDifference)) {

                    overlappingValues.Add(value);
                }
            }

            return overlappingValues;
        }

        private static Boolean ItemPresentInList(double item, IReadOnlyList<double> values, double allowedPercentageDifference) {
            if (values == null) {
                return false;
            }

            foreach (double value in values) {
                if (DoubleComparePercentage(item, value, allowedPercentageDifference)) {
                    return true;
                }
            }

            return false;
        }

        #endregion // Methods
    }
}
