/*
 * Checks the reduction engine and the forward processor on BufferFetcher data: bins of reduced
 * data cross buffer boundaries, an empty fetcher yields no result, and samples are walked in order
 * across buffers.
 */
namespace Perception.Data.Core.Tests
{
    using System.Collections.Generic;
    using Perception.Data.Core.Processing;
    using Xunit;

    public class ReductionTests
    {
        [Fact]
        public void ReduceData_GivesMinMaxPerBin_WithBinsSpanningBuffers()
        {
            // 10 samples in buffers of 4, 3 and 3; bins of 3 samples: {5,1,7} {2,9,4} {3,8,0} {6}
            var fetcher = new BufferFetcher(new double[] { 5, 1, 7, 2 }, new double[] { 9, 4, 3 }, new double[] { 8, 0, 6 });

            // With bins of 3 samples, the 10 samples give 4 bins, and the last bin holds a single
            // sample.
            ReductionEngine.ReduceData(fetcher, 100, 3, out object data);

            var result = Assert.IsType<double[,]>(data);
            // Row 0 holds each bin's minimum and row 1 its maximum, so the one-sample last bin
            // gives 6 in both rows.
            Assert.Equal(new double[,] { { 1, 2, 0, 6 }, { 7, 9, 8, 6 } }, result);
        }

        [Fact]
        public void ReduceData_LeavesNullWithoutSamples()
        {
            ReductionEngine.ReduceData(new BufferFetcher(), 10, 2, out object data);

            Assert.Null(data);
        }

        [Fact]
        public void ForwardProcessor_WalksEverySampleInOrderAcrossBuffers()
        {
            var processor = new DataBufferForwardProcessor(new BufferFetcher(new double[] { 1, 2 }, new double[] { 3 }, new double[] { 4, 5 }));
            var values = new List<double>();
            var positions = new List<double>();

            while (processor.GetNextSample())
            {
                values.Add(processor.SampleValue);
                positions.Add(processor.SamplePosition);
            }

            Assert.Equal(new double[] { 1, 2, 3, 4, 5 }, values);
            // Positions keep counting across buffers because BufferFetcher starts each buffer at
            // the point where the previous one ended.
            Assert.Equal(new double[] { 0, 1, 2, 3, 4 }, positions);
        }
    }
}
