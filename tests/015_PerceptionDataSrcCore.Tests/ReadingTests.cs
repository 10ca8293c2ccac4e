/*
 * Tests reading a source forward, segment by segment and sample by sample, and reducing the
 * samples to min/max pairs. Buffer fetchers deliver fixed-size chunks in order, for one core or
 * several. Reading stops early when a segment holds fewer samples than it claims, and a read that
 * returns nothing is reported through the buffer result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Perception.Data.Core.Interfaces;
using Perception.Data.Core.Processing;
using Perception.DataSrc.Core.Interfaces;
using Perception.DataSrc.Core.Processing;
using Perception.DataSrc.Core.Waveform;
using RecordingInterface;
using Xunit;

namespace Perception.DataSrc.Core.Tests
{
    [Collection("Engine")]
    public class ReadingTests
    {
        /// <summary>
        /// Reads until GetNextSample returns false and collects each sample as a pair of position
        /// and value.
        /// </summary>
        static List<double[]> ReadAll(DataSegmentForwardProcessor p)
        {
            var samples = new List<double[]>();
            while (p.GetNextSample())
                samples.Add(new[] { p.SamplePosition, p.SampleValue });
            return samples;
        }

        [Fact]
        public void SourceProcessor_StepsThroughEachSegmentSampleBySample()
        {
            // This ramp runs from 6 to 12 in steps of 0.25 s starting at 10 s, so its last sample
            // falls at 10 + 6 × 0.25 = 11.5.
            var second = TestSegment.Ramp(10.0, 6, 7, 0.25);
            second.RelationToPrevious = SegmentRelation.NotRelated;
            var source = new TestSource("Read") { Segments = new IDataSegment[] { TestSegment.Ramp(0.0, 1, 5), second } };

            // FetchConfig takes the number of samples per chunk and then the number of cores, as
            // in the fetcher test; here chunks of 2 are read on 3 cores.
            using (var p = new DataSourceForwardProcessor(source, 0, 20, new FetchConfig(2, 3)))
            {
                Assert.Equal(2, p.NumberOfSegments);
                Assert.True(p.GetNextSegment());
                ISegmentProcessor first = p.Segment;
                Assert.Equal(0.0, first.StartTime);
                // Five samples 0.5 s apart end at 0 + 4 × 0.5 = 2.0.
                Assert.Equal(2.0, first.EndTime);
                // The first segment keeps TestSegment's default relation, Continuous.
                Assert.True(first.IsContiguousWithPrevious);
                Assert.Equal(new[] { new[] { 0.0, 1 }, new[] { 0.5, 2 }, new[] { 1.0, 3 }, new[] { 1.5, 4 }, new[] { 2.0, 5 } }, ReadAll(p.Segment));

                Assert.True(p.GetNextSegment());
                Assert.False(p.Segment.IsContinuousToPrevious);
                var samples = ReadAll(p.Segment);
                Assert.Equal(7, samples.Count);
                Assert.Equal(new[] { 10.0, 6 }, samples[0]);
                Assert.Equal(new[] { 11.5, 12 }, samples[6]);
                Assert.False(p.GetNextSegment());
            }
        }

        /// <summary>The engine's U1 (325 V, 50 Hz, 1 kHz) read and reduced through its pool entry.</summary>
        [Fact]
        public void EngineChannel_IsReadAndReducedThroughThePool()
        {
            IDataSrc u1 = PoolEntryEx.GetPoolEntry(Engine.U1).DataSource;
            // Waits until the preview has more than 50 ms of data, so the 20 ms window below is
            // full.
            Assert.True(SpinWait.SpinUntil(() => u1.Sweeps.EndTime > 0.05, 2000));
            using (var p = new DataSourceForwardProcessor(u1, 0, 0.02, null))
            {
                Assert.True(p.GetNextSegment());
                var samples = ReadAll(p.Segment);
                // Both ends of the range are included: 0 to 0.02 s at 1 kHz gives 21 samples.
                Assert.Equal(21, samples.Count);
                foreach (var s in samples)
                    Assert.Equal(325 * Math.Sin(2 * Math.PI * 50 * s[0]), s[1], 6);

                object data;
                // With reduction 20 the first bin covers samples 1 to 20, one full 50 Hz period,
                // so its min and max are -325 and 325. The second bin holds only sample 21, at t =
                // 0.02, where the sine is 0.
                UnreducedToReduced.ReduceData(p.Segment.DataSegment, DataSourceResultType.dsrDouble, 1, 2, 20, out data);
                var r = (double[,])data;
                Assert.Equal(new double[] { -325, 325, 0, 0 }, new[] { r[0, 0], r[1, 0], r[0, 1], r[1, 1] }.Select(v => Math.Round(v, 6)));
            }
        }

        [Theory]
        [InlineData(1)]
        [InlineData(3)]
        public void Fetchers_DeliverChunksInOrderAndEndAtAShortRead(int cores)
        {
            var segment = TestSegment.Ramp(0.0, 1, 10);
            // Reads 9 samples from sample 2, giving the values 2 to 10, in chunks of 4 with a
            // shorter last chunk.
            ISampleBufferFetcher fetcher = DataSegmentFetcherFactory.CreateFetcher(segment, 2, 9, new FetchConfig(4, cores));
            var chunks = new List<double[]>();
            var starts = new List<double>();
            ISampleBuffer buffer;
            // A null buffer or any result other than NoError ends the loop.
            while ((buffer = fetcher.GetNextBuffer()) != null && buffer.Result == ProcessingResult.NoError)
            {
                chunks.Add(buffer.Samples);
                starts.Add(buffer.StartTime);
            }
            Assert.Equal(new[] { new double[] { 2, 3, 4, 5 }, new double[] { 6, 7, 8, 9 }, new double[] { 10 } }, chunks);
            // Each chunk starts at (sample - 1) × 0.5: samples 2, 6 and 10 give 0.5, 2.5 and 4.5.
            Assert.Equal(new[] { 0.5, 2.5, 4.5 }, starts);

            // The segment claims 10 samples but holds 6: reading ends after the sixth.
            var shortSegment = TestSegment.Ramp(0.0, 1, 6);
            shortSegment.NumberOfSamples = 10;
            var p = new DataSegmentForwardProcessor(DataSegmentFetcherFactory.CreateFetcher(shortSegment, 1, 10, new FetchConfig(4, cores)), shortSegment);
            Assert.Equal(6, ReadAll(p).Count);
        }

        [Fact]
        public void Buffer_ReportsAReadThatGivesNothing()
        {
            var segment = TestSegment.Ramp(0.0, 1, 4);
            // The read is still made and logged, but it returns null data, which the buffer
            // reports as NoSuchData with no samples.
            segment.ReturnsNothing = true;
            var fetcher = DataSegmentFetcherFactory.CreateFetcher(segment, 1, 4, new FetchConfig(4, 1));
            var buffer = fetcher.GetNextBuffer();
            Assert.Equal(ProcessingResult.NoSuchData, buffer.Result);
            Assert.Null(buffer.Samples);
            Assert.Empty(ReadAll(new DataSegmentForwardProcessor(DataSegmentFetcherFactory.CreateFetcher(segment, 1, 4, new FetchConfig(4, 1)), segment)));

            // The segment claims 4 samples but holds none, so each read returns an empty array,
            // which is reported as NoSamples.
            var empty = new TestSegment(0.0, 1.0) { NumberOfSamples = 4 };
            Assert.Equal(ProcessingResult.NoSamples, DataSegmentFetcherFactory.CreateFetcher(empty, 1, 4, new FetchConfig(4, 1)).GetNextBuffer().Result);
        }
    }
}
