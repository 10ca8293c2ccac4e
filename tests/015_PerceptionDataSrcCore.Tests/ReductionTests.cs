/*
 * Tests min/max reduction of segment samples into bins of a fixed size. Each result is a 2×N array
 * with minimums in row 0 and maximums in row 1, and the last bin may be partial. The chunked
 * overloads and the short overload are checked against the same expected result.
 */
using Perception.DataSrc.Core.Waveform;
using RecordingInterface;
using Xunit;

namespace Perception.DataSrc.Core.Tests
{
    public class ReductionTests
    {
        /// <summary>
        /// The ten samples split into bins of 3 as {3,1,2} {9,7,8} {4,6,5} {0}, giving minimums 1,
        /// 7, 4, 0 and maximums 3, 9, 6, 0.
        /// </summary>
        static readonly double[,] Expected = { { 1, 7, 4, 0 }, { 3, 9, 6, 0 } };

        static TestSegment Segment() => new TestSegment(0.0, 1.0, 3, 1, 2, 9, 7, 8, 4, 6, 5, 0);

        [Fact]
        public void ReduceData_GivesMinMaxPairsWithAPartialLastBin()
        {
            object data;
            UnreducedToReduced.ReduceData(Segment(), DataSourceResultType.dsrAny, 1, 10, 3, out data);
            Assert.Equal(Expected, data);

            // Starting at sample 4, one bin covers samples 4 to 6 (9, 7, 8), so its min is 7 and
            // its max is 9.
            UnreducedToReduced.ReduceData(Segment(), DataSourceResultType.dsrDouble, 4, 1, 3, out data);
            Assert.Equal(new double[,] { { 7 }, { 9 } }, data);

            // This overload gives null for dsrShort, although dsrAny is reduced.
            UnreducedToReduced.ReduceData(Segment(), DataSourceResultType.dsrShort, 1, 10, 3, out data);
            Assert.Null(data);
        }

        [Fact]
        public void ChunkedReductions_FollowTheSameBinRules()
        {
            object data;
            UnreducedToReduced.ReduceData(Segment(), DataSourceResultType.dsrDouble, 1, 10, 3, 4, out data);
            Assert.Equal(Expected, data);
            // The first sample, 11, lies beyond the ten samples, so there is nothing to reduce.
            UnreducedToReduced.ReduceData(Segment(), DataSourceResultType.dsrDouble, 11, 10, 3, 4, out data);
            Assert.Null(data);

            int chunk = UnreducedToReduced.SamplesPerIterationCompatibility;
            // The chunk size is static and shared by every caller, so the old value is restored in
            // the finally block even if the call fails.
            UnreducedToReduced.SamplesPerIterationCompatibility = 4;
            try
            {
                // Chunks of 4 do not line up with bins of 3, yet the result must match the
                // unchunked reduction.
                UnreducedToReduced.ReduceDataShort(Segment(), 1, 10, 3, out data);
            }
            finally
            {
                UnreducedToReduced.SamplesPerIterationCompatibility = chunk;
            }
            Assert.Equal(new short[,] { { 1, 7, 4, 0 }, { 3, 9, 6, 0 } }, data);
        }
    }
}
