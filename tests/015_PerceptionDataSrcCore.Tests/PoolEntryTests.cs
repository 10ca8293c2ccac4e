/*
 * Tests pool-entry wrappers against the engine's live channels and against TestSource entries the
 * tests create. Lookup is by name or by wildcard pattern, and two wrappers for the same name
 * compare equal. A source's connection-point events, and changes made through the wrapper, turn
 * into wrapper events until the wrapper is disposed. Subscriptions go to the source's
 * ISubscribeMonitor and ISubscribeParameter, and TestSource records each call so the order can be
 * checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DataSrcManager;
using Perception.DataSrc.Core.Interfaces;
using RecordingInterface;
using Xunit;

namespace Perception.DataSrc.Core.Tests
{
    [Collection("Engine")]
    public class PoolEntryTests
    {
        /// <summary>
        /// Every access builds a new DataManagerClass, but all of them share one pool, so entries
        /// added here stay visible to later lookups.
        /// </summary>
        static PoolEntries Pool => new DataManagerClass().PoolEntries;

        [Fact]
        public void Lookup_FindsTheEnginesChannelsByName()
        {
            Assert.True(PoolEntryEx.EntryExists(Engine.U1));
            Assert.False(PoolEntryEx.EntryExists("Active.NoSuchChannel"));

            using (var entry = PoolEntryEx.GetPoolEntry(Engine.U1))
            using (var same = PoolEntryEx.GetPoolEntry(Engine.U1))
            {
                Assert.Equal(Engine.U1, entry.Name);
                Assert.Equal("Card 1.U1", entry.DataSource.Name);
                Assert.True((entry.EntryType & PoolEntryType.POOL_TYPE_WAVEFORMS) != 0);
                // Two wrappers for the same name are equal and have the same hash even though they
                // are separate objects.
                Assert.Equal(entry, same);
                Assert.Equal(entry.GetHashCode(), same.GetHashCode());
            }

            IPoolEntryProvider provider = new PoolEntryProvider();
            // Here * and ? act as wildcards. The result order is not fixed, so it is sorted before
            // comparing.
            Assert.Equal(new[] { "Active.SimGEN3i.Card 1.U1", "Active.SimGEN3i.Card 1.U2", "Active.SimGEN3i.Card 1.U3" },
                         provider.GetMatchingNames("Active.*.U?", PoolEntryType.POOL_TYPE_WAVEFORMS).OrderBy(n => n));
            // None of the engine's active entries is of the STRING type, so this returns nothing.
            Assert.Empty(provider.GetMatchingNames("Active.*", PoolEntryType.STRING));
            Assert.Equal("Card 2.Temperature", provider[Engine.Temperature].DataSource.Name);
        }

        [Fact]
        public void Events_ReachTheWrapperUntilDisposed()
        {
            var seen = new List<string>();
            using (var live = PoolEntryEx.GetPoolEntry(Engine.U1))
            using (var added = new ManualResetEventSlim())
            {
                // Only notifications that add at least one sample count, so an empty one cannot
                // pass the wait.
                live.OnDataAdded += (s, start, end) => { if (end > start) added.Set(); };
                Assert.True(added.Wait(2000), "the preview's new samples reach the wrapper");
            }

            var source = new TestSource("Events");
            // The pool indexer creates the entry when it is missing; TestSource.Subscribe relies
            // on the same behaviour.
            Pool["Test.Events"].DataSource = source;
            var entry = PoolEntryEx.GetPoolEntry("Test.Events");
            entry.OnDataAdded += (s, a, b) => seen.Add($"added {a} {b}");
            entry.OnDataChanged += s => seen.Add("changed");
            entry.OnInfoChanged += (s, m) => seen.Add($"info {(int)m}");
            entry.OnPropertiesChanged += s => seen.Add("properties");
            entry.OnDataSourceChanged += s => seen.Add("source " + s.DataSource.Name);
            entry.OnEntryTypeChanged += (s, t) => seen.Add("type " + t);
            entry.OnEntryRenamed += (s, n) => seen.Add("renamed " + n);

            // Firing through the source's connection point is how a real source notifies, and the
            // wrapper receives it by advising on that point.
            source.Events.Fire<_IDataSrcEvents>(e => e.DataAdded(1, 2));
            source.Events.Fire<_IDataSrcEvents>(e => e.DataChanged());
            source.Events.Fire<_IDataSrcEvents>(e => e.InfoChanged((DataSrcInfoMaskItem)4));
            source.Events.Fire<_IDataSrcEvents>(e => e.PropertiesChanged());
            var replacement = new TestSource("Replacement");
            // Setting the source or the type through the wrapper raises its own events, which come
            // after the four forwarded ones.
            entry.DataSource = replacement;
            entry.EntryType = PoolEntryType.Parameter;
            Assert.Equal(new[] { "added 1 2", "changed", "info 4", "properties", "source Replacement", "type Parameter" }, seen);

            seen.Clear();
            PoolEntryEx renamed;
            // Rename gives back a new wrapper under the new name, moves the source to it, and
            // removes the old name from the pool.
            entry.Rename("Test.Events.Renamed", out renamed);
            Assert.Equal(new[] { "renamed Test.Events.Renamed" }, seen);
            Assert.Equal("Test.Events.Renamed", renamed.Name);
            Assert.Same(replacement, renamed.DataSource);
            Assert.False(PoolEntryEx.EntryExists("Test.Events"));

            // Removing the entry's only source deletes the entry itself.
            renamed.RemoveDataSource(replacement);
            Assert.False(PoolEntryEx.EntryExists("Test.Events.Renamed"));

            entry.Dispose();
            seen.Clear();
            // The old name is reused with the same source, yet a disposed wrapper must receive
            // nothing.
            Pool["Test.Events"].DataSource = source;
            source.Events.Fire<_IDataSrcEvents>(e => e.DataChanged());
            Assert.Empty(seen);
            renamed.Dispose();
        }

        [Fact]
        public void Subscriptions_AreForwardedToTheLiveSourceAndCancelledOnce()
        {
            var source = new TestSource("Test.Live");
            Pool["Test.Live"].DataSource = source;
            using (IPoolEntryEx entry = PoolEntryEx.GetPoolEntry("Test.Live"))
            {
                var minMax = entry.SubscribeMinMax(100, 0.5, MonitorTriggerMode.Immediate, 0.2, 1.0);
                var oneOfN = entry.SubscribeOneOutOfN(10, MonitorTriggerMode.Immediate, 0.3, 0.4, 4);
                var parameter = entry.SubscribeParameter(0.5);
                // The expected log shows how the wrapper maps each call. A min/max subscription
                // becomes a monitor with mdmMinMax and reduction 2. One-out-of-N is sent with a
                // time frame of 0.1 and its own reduction. The parameter interval is passed
                // unchanged.
                Assert.Equal(new[] { "Monitor 100 0.5 Immediate 0.2 1 mdmMinMax 2", "Monitor 10 0.1 Immediate 0.3 0.4 mdmOneOutOfN 4", "Parameter 0.5" }, source.Calls);
                // The name comes from TestSource.Subscribe's counter: source name plus ".Sub" plus
                // 1 for the first call.
                Assert.Equal("Test.Live.Sub1", minMax.Name);

                minMax.ModifySubscription(50, MonitorTriggerMode.No, 0.25, 0.1, 2.0);
                oneOfN.ModifySubscription(20, MonitorTriggerMode.No, 0.6, 0.7, 8);
                parameter.ModifySubscription(0.25);
                // minMax is cancelled explicitly and then disposed, but its log holds only one
                // Cancel, so a second cancel is not sent. The other two get their Cancel from
                // Dispose alone.
                minMax.CancelSubscription();
                foreach (var s in new IPoolEntrySubscription[] { minMax, oneOfN, parameter })
                    s.Dispose();

                // Modify and Cancel are recorded on the subscription's own TestSource, which the
                // pool finds under its ".SubN" name, not on the parent.
                Assert.Equal(new[] { "Modify 50 0.25 No 0.1 2 mdmMinMax 2", "Cancel" }, ((TestSource)PoolEntryEx.GetPoolEntry("Test.Live.Sub1").DataSource).Calls);
                Assert.Equal(new[] { "Modify 20 0.1 No 0.6 0.7 mdmOneOutOfN 8", "Cancel" }, ((TestSource)PoolEntryEx.GetPoolEntry("Test.Live.Sub2").DataSource).Calls);
                Assert.Equal(new[] { "Modify 0.25", "Cancel" }, ((TestSource)PoolEntryEx.GetPoolEntry("Test.Live.Sub3").DataSource).Calls);
            }

            // The preview's channel of the engine hands out a live subscription.
            using (IPoolEntryEx live = PoolEntryEx.GetPoolEntry(Engine.U1))
            using (var subscription = live.SubscribeMinMax(100, 0.5, MonitorTriggerMode.Immediate, 0, 1))
            {
                Assert.NotNull(subscription);
            }
        }
    }
}
