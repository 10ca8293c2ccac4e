/*
 * Checks that the wave calculations (overall minimum and maximum, nearest local extreme,
 * interpolated level crossing) give the expected times, values and status codes on a small
 * hand-made wave. Each test builds a calculation over a time window, calls ExecAsync and then
 * WaitForFinish, and reads the outputs through the ref arguments of Result. Times are compared to
 * 9 decimal places because they come from sample positions and interpolation.
 */
using RecordingInterface;
using Xunit;

namespace Perception.WavCalc.Tests
{
    public class WavCalcTests
    {
        // Samples at t = 0, 0.1, 0.2, ...: peaks 5 (t 0.2) and 4 (t 0.6), valleys -3 (t 0.4) and -2 (t 0.8), a ripple at t 1.0.
        private static readonly double[] s_Wave = { 0, 2, 5, 1, -3, 0, 4, 1, -2, 0, 0.2, 0.1, 0.3 };

        /// <summary>
        /// Every calculation gets a new source whose first sample is at time 0 and whose samples
        /// are 0.1 apart, matching the times listed above.
        /// </summary>
        private static SampleSource Wave() => new SampleSource("Wave", 0, 0.1, s_Wave);

        [Fact]
        public void MinMax_FindsTheExtremesAndWhereTheyAre()
        {
            // The window from double.MinValue to double.MaxValue takes in every sample.
            var calc = new WavMinMax(Wave(), double.MinValue, double.MaxValue);
            calc.ExecAsync();
            calc.WaitForFinish();
            double max = 0, min = 0, tMin = 0, tMax = 0;
            // The maximum 5 is at index 2, so t 0.2; the minimum -3 is at index 4, so t 0.4.
            Assert.Equal(WavCalcResult.kResultOk, calc.Result(ref max, ref min, ref tMin, ref tMax));
            Assert.Equal((5.0, -3.0), (max, min));
            Assert.Equal(0.2, tMax, 9);
            Assert.Equal(0.4, tMin, 9);

            // The last sample is at t 1.2, so a window from 5 to 6 holds no samples.
            var empty = new WavMinMax(Wave(), 5, 6);
            empty.ExecAsync();
            empty.WaitForFinish();
            Assert.Equal(WavCalcResult.kResultNoData, empty.Result(ref max, ref min, ref tMin, ref tMax));
            // Result is called without ExecAsync, and the test expects an error status rather than
            // no data.
            Assert.Equal(WavCalcResult.kResultError, new WavMinMax(Wave(), 0, 1).Result(ref max, ref min, ref tMin, ref tMax));
        }

        [Theory]
        [InlineData(0.2, WavFindDirection.kFindForward, ExtremeType.kLocalMaximum, 0.6)]   // from a peak: the next one
        [InlineData(0.6, WavFindDirection.kFindBackwards, ExtremeType.kLocalMaximum, 0.2)]
        [InlineData(0.0, WavFindDirection.kFindForward, ExtremeType.kLocalMinimum, 0.4)]
        [InlineData(1.2, WavFindDirection.kFindBackwards, ExtremeType.kLocalMinimum, 0.8)] // the ripple stays below 5 % of the range
        public void LocalExtreme_IsTheNearestOneInTheSearchDirection(double cursor, WavFindDirection direction, ExtremeType type, double expected)
        {
            // A forward search runs from the cursor to the end of the data, and a backward one
            // from the start up to the cursor. Starting on the peak at 0.2 forward, or at 0.6
            // backward, yields the other peak, not the one at the cursor.
            double start = direction == WavFindDirection.kFindForward ? cursor : double.MinValue;
            double end = direction == WavFindDirection.kFindForward ? double.MaxValue : cursor;
            var calc = new WavFindLocalExtreme(Wave(), start, end, direction, type, 5, true);
            calc.ExecAsync();
            calc.WaitForFinish();
            double time = 0, value = 0;
            Assert.Equal(WavCalcResult.kResultOk, calc.Result(ref time, ref value));
            Assert.Equal(expected, time, 9);
        }

        [Fact]
        public void LocalExtreme_BelowTheDetectLevelIsNoExtreme()
        {
            // From t 0.9 on only the ripple (0.2, 0.1, 0.3) is left: a peak with a detect level of 0, none with 0.5.
            double time = 0, value = 0;
            // With a detect level of 0, the ripple's rise from 0 to 0.2 counts as a peak at t 1.0.
            var any = new WavFindLocalExtreme(Wave(), 0.9, double.MaxValue, WavFindDirection.kFindForward, ExtremeType.kLocalMaximum, 0, false);
            any.ExecAsync();
            any.WaitForFinish();
            Assert.Equal(WavCalcResult.kResultOk, any.Result(ref time, ref value));
            Assert.Equal(0.2, value);
            // The ripple moves by only 0.2 and 0.1, both less than 0.5, so no peak is accepted.
            var level = new WavFindLocalExtreme(Wave(), 0.9, double.MaxValue, WavFindDirection.kFindForward, ExtremeType.kLocalMaximum, 0.5, false);
            level.ExecAsync();
            level.WaitForFinish();
            Assert.Equal(WavCalcResult.kResultNotFound, level.Result(ref time, ref value));
        }

        [Theory]
        [InlineData(WavFindDirection.kFindForward, CrossingType.CROSSINGTYPE_POSITIVE_AND_NEGATIVE, 0.15, 0.25, CrossingType.CROSSINGTYPE_NEGATIVE_DOWN)]
        [InlineData(WavFindDirection.kFindForward, CrossingType.CROSSINGTYPE_POSITIVE_UP, 0.15, 0.575, CrossingType.CROSSINGTYPE_POSITIVE_UP)]
        [InlineData(WavFindDirection.kFindBackwards, CrossingType.CROSSINGTYPE_NEGATIVE_DOWN, 0.575, 0.25, CrossingType.CROSSINGTYPE_NEGATIVE_DOWN)]
        public void LevelCrossing_IsInterpolatedBetweenTheSamples(WavFindDirection direction, CrossingType type, double cursor, double expected, CrossingType found)
        {
            // Level 3: 5 -> 1 falls through it at 0.2 + 0.1 * 2/4; 0 -> 4 rises through it at 0.5 + 0.1 * 3/4.
            double start = direction == WavFindDirection.kFindForward ? cursor : double.MinValue;
            double end = direction == WavFindDirection.kFindForward ? double.MaxValue : cursor;
            // Forward from 0.15 with either direction allowed, the first crossing is the fall at
            // 0.25. Allowing only rising crossings skips it and finds 0.575. Backward from 0.575
            // for a falling crossing finds 0.25 again.
            var calc = new WavFindLevelCrossing(Wave(), start, end, direction, type, 3);
            calc.ExecAsync();
            calc.WaitForFinish();
            double time = 0;
            // Starting from the undefined value, the final assert can only pass if Result wrote
            // the crossing type.
            var crossing = CrossingType.kXUndefinedCrossing;
            Assert.Equal(WavCalcResult.kResultOk, calc.Result(ref time, ref crossing));
            Assert.Equal(expected, time, 9);
            Assert.Equal(found, crossing);
        }

        [Fact]
        public void LevelCrossing_AboveEverySampleIsNotFound()
        {
            // Level 10 is above the largest sample, 5, so no pair of neighbouring samples brackets
            // it. The window still holds data, so the result is not found rather than no data.
            var calc = new WavFindLevelCrossing(Wave(), double.MinValue, double.MaxValue, WavFindDirection.kFindForward, CrossingType.CROSSINGTYPE_POSITIVE_AND_NEGATIVE, 10);
            calc.ExecAsync();
            calc.WaitForFinish();
            double time = 0;
            var crossing = CrossingType.kXUndefinedCrossing;
            Assert.Equal(WavCalcResult.kResultNotFound, calc.Result(ref time, ref crossing));
        }
    }
}
