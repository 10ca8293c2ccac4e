namespace Perception.PowerWizard
{
    using Interfaces;
    using Perception.Core.Numerics;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Static helpers that intersect the spans offered by several channels and clip a requested
    /// span to that common set.
    /// </summary>
    internal abstract class ChannelHelper
    {
        // allow just 5% bigger span as dictated by the lower end span
        private const int ALLOWED_SPAN_DIFFERENCE_PERCENTAGE = 5;

        /// <summary>
        /// Returns the adjusted <see cref="requested_span"/> where the
        /// return value meets the span settings (i.e. amplifier range) provided in the input channels.
        /// The first voltage channel is the one used to try to achieve the returned adjusted span.
        /// </summary>
        /// <param name="requested_span">The requested span for the first voltage channel</param>
        /// <param name="channels">List of channels</param>
        /// <returns></returns>
        internal static double ClipSpanToAvailble(double requested_span, IReadOnlyList<IPWChannel> channels)
        {
            // When channels is null or holds no voltage channel, the span list is null and the
            // requested span comes back unchanged.
            return ClipToListValue(
                            requested_span,
                            GetOverlappingVoltageSpans(channels));
        }

        /// <summary>
        /// overlapping available current spans
        /// </summary>
        /// <param name="channels"></param>
        /// <returns></returns>
        internal static IReadOnlyList<double> GetOverlappingCurrentSpans(IReadOnlyList<IPWChannel> channels)
        {
            // A null channel list yields null, which callers such as ClipToListValue treat as "no
            // restriction".
            if (channels == null)
            {
                return null;
            }

            IReadOnlyList<double> overlappingValues = null;
            foreach (var channel in channels)
            {
                // Channels that are not current channels give null here, and GetOverlappingValues
                // skips a null list, so they never narrow the result.
                IReadOnlyList<double> processValues =
                    (channel as IPWCurrentChannel)?.AvailableSpans;

                //don't use == comparison between doubles !!!
                //ADC_50A_5A_1s 5A range = 5.0000002
                //ADC_250A_5A_2s	5A range = 4.9999995
                overlappingValues = GetOverlappingValues(
                    overlappingValues,
                    processValues,
                    ALLOWED_SPAN_DIFFERENCE_PERCENTAGE);
            }
            // Still null when no channel contributed spans; an empty list means the channels share
            // no span within 5%.
            return overlappingValues;
        }

        /// <summary>
        /// overlapping available voltage spans
        /// </summary>
        /// <param name="channels"></param>
        /// <returns></returns>
        internal static IReadOnlyList<double> GetOverlappingVoltageSpans(IReadOnlyList<IPWChannel> channels)
        {
            if (channels == null)
            {
                return null;
            }

            IReadOnlyList<double> overlappingValues = null;
            foreach (var channel in channels)
            {
                // Channels that are not voltage channels give null here and are skipped, so mixed
                // lists are narrowed only by their voltage channels.
                IReadOnlyList<double> processValues =
                    (channel as IPWVoltageChannel)?.AvailableSpans;

                //don't use == comparison between doubles !!!
                //ADC_50A_5A_1s 5A range = 5.0000002
                //ADC_250A_5A_2s	5A range = 4.9999995
                overlappingValues = GetOverlappingValues(
                    overlappingValues,
                    processValues,
                    ALLOWED_SPAN_DIFFERENCE_PERCENTAGE);
            }
            return overlappingValues;
        }

        /// <summary>
        /// Method to return a list value based on the best match (<i>less or equal</i>)
        /// within the list <see cref="availableValues"/>.
        /// If <see cref=" availableValues"/> is empty, then <see cref = "value"/> is returned;
        /// if there is no value less or equal, then the first list value is returned.
        /// </summary>
        /// <param name="value">The value to clip into the <see cref="availableValues"/>.</param>
        /// <param name="availableValues"></param>
        /// <returns>A value found in <see cref=" availableValues"/>.</returns>
        /// <remarks>If <see cref="availableValues"/> is <see langword="null"/>,
        /// then <see cref="value"/> is returned.</remarks>
        internal static double ClipToListValue(double value, IReadOnlyList<double> availableValues)
        {
            if (availableValues == null)
            {
                return value;
            }

            // NaN marks that nothing is chosen yet, so the first list entry is always taken as a
            // fallback.
            double val = double.NaN;
            if (availableValues.Count > 0)
            {
                foreach (double d in availableValues)
                {
                    // Later entries overwrite earlier ones, so the last entry not above value
                    // wins; the pick is the largest only if the list is sorted ascending. Example:
                    // list {1, 5, 10} and value 7 gives 5.
                    if (d <= value
                        || DoubleCompare(d, value)
                        || double.IsNaN(val))
                    {
                        val = d;
                    }
                }
            }
            else
            {
                // An empty list clips nothing, so the request passes through unchanged.
                val = value;
            }
            return val;
        }

        /// <summary>
        /// Comparison of doubles. Can handle doubles with low absolute value.
        /// </summary>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        /// <returns></returns>
        private static bool DoubleCompare(double d1, double d2)
        {
            // The tolerance is relative to d1, e.g. 1e-5 * 5 = 5e-5, so tiny and huge spans get
            // the same relative tolerance.
            var epsilon = 1e-5;
            epsilon *= Math.Abs(d1);
            // When d1 is zero the relative tolerance would be zero, so an absolute 1e-5 is used
            // instead.
            if (epsilon == 0)
            {
                epsilon = 1e-5;
            }
            return FloatCompare.Compare(d1, d2, epsilon) == 0;
        }

        /// <summary>
        /// Comparison of doubles. Can handle doubles with low absolute value.
        /// </summary>
        /// <param name="d1"></param>
        /// <param name="d2"></param>
        /// <returns></returns>
        private static bool DoubleComparePercentage(double d1, double d2, double allowedPercentageDifference)
        {
            //10% allowed, so epsilon has to be 10% (=1/10) of d1
            var epsilon = d1 / 100;
            // Example: d1 = 5 with 5 percent gives 0.05 * 5 = 0.25, so 4.9999995 and 5.0000002
            // count as equal.
            var e = epsilon * allowedPercentageDifference;
            // This is zero when either d1 or the percentage is zero; with a zero percentage it
            // falls back to 1 percent of d1, but with d1 zero it stays zero.
            if (e == 0)
            {
                e = epsilon;
            }
            return FloatCompare.Compare(d1, d2, e) == 0;
        }

        /// <summary>
        /// Find overlapping items in channel1Values and channel2Values.
        /// If one or the other are null they are ignored.
        /// </summary>
        /// <param name="firstValues">List of values.</param>
        /// <param name="secondValues">List of values.</param>
        /// <param name="allowedPercentageDifference"></param>
        /// <returns>Intersection of channel1Values and channel2Values.</returns>
        internal static IReadOnlyList<double> GetOverlappingValues(
                                                            IReadOnlyList<double> firstValues,
                                                            IReadOnlyList<double> secondValues,
                                                            double allowedPercentageDifference)
        {
            // A null list means "not constrained yet", so the other list is passed through as is,
            // which seeds the running intersection.
            if (firstValues == null)
            {
                return secondValues;
            }

            if (secondValues == null)
            {
                return firstValues;
            }

            // Values kept are taken from the first list, so the representation from earlier
            // channels survives the intersection.
            var l = new List<double>();
            foreach (var item in firstValues)
            {
                // The second check drops near-duplicates so each span appears once in the result.
                if (ItemPresentInList(item, secondValues, allowedPercentageDifference) && !ItemPresentInList(item, l, allowedPercentageDifference))
                {
                    l.Add(item);
                }
            }

            return l;
        }

        /// <summary>
        /// Check if a item is present in a list allowing for a small difference
        /// <see cref="allowedPercentageDifference"/>.
        /// </summary>
        /// <param name="item">Item to find.</param>
        /// <param name="values">List to search.</param>
        /// <param name="allowedPercentageDifference"></param>
        /// <returns>True, if item is contained within the list; otherwise false.</returns>
        private static bool ItemPresentInList(double item, IReadOnlyList<double> values, double allowedPercentageDifference)
        {
            // A null list contains nothing.
            if (values == null)
            {
                return false;
            }

            foreach (var value in values)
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
