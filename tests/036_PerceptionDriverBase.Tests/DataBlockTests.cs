/*
 * Checks that TimeJumpHandler splits an asynchronous block where its timestamps run backwards,
 * carrying the data, timestamps, start times and channel into each part. It also checks that an
 * evenly sampled block is returned whole, as the same instance.
 */
using System;
using PerceptionDriver;
using Xunit;

namespace Perception.Driver.Base.Tests
{
    public class DataBlockTests
    {
        [Fact]
        public void ABlockWhoseTimeRunsBackIsSplitWhereItJumps()
        {
            var start = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);
            var block = new AsyncDataBlock(3, 10.0, 10.2, 0.1, start);
            // The timestamps rise to 10.2 and then drop to 4.0. That drop is the jump, so samples
            // 1–3 form one part and samples 4–5 form another.
            block.SetData(new[] { 1.0, 2.0, 3.0, 4.0, 5.0 }, new[] { 10.0, 10.1, 10.2, 4.0, 4.1 });

            AsyncDataBlock[] parts = TimeJumpHandler.CheckForTimeJumpsWithinBlock(block);

            Assert.Equal(2, parts.Length);
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, parts[0].Data);
            Assert.Equal(new[] { 4.0, 5.0 }, parts[1].Data);
            Assert.Equal(new[] { 4.0, 4.1 }, parts[1].TimeStamps);
            Assert.Equal(4.0, parts[1].StartTime);
            // The second part's UTC start moves by the time difference, 4.0 − 10.0 = −6 seconds
            // from the block's UTC start.
            Assert.Equal(start.AddSeconds(-6), parts[1].StartTimeUTC);
            // The part made from a block constructed with 3 as its first argument reports
            // ChannelIndex 2 through the interface.
            Assert.Equal(2, ((IDrvDataBlock)parts[1]).ChannelIndex);
        }

        [Fact]
        public void ABlockOfEvenlyTakenSamplesStaysWhole()
        {
            var block = new SyncDataBlock(1, 0.0, 0.2, 0.1, DateTime.UtcNow);
            block.SetData(new[] { 1.0, 2.0, 3.0 });
            // Assert.Same shows the block itself is returned, not a copy.
            Assert.Same(block, Assert.Single(TimeJumpHandler.CheckForTimeJumpsWithinBlock(block)));
        }
    }
}
