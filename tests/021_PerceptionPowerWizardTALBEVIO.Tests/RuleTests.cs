/*
 * Runs against the shared engine fixture and checks several rules. It covers how ChannelHelper
 * clips spans and matches values within a tolerance, and what KeyByValue returns on a hit or a
 * miss. It checks where DeployRegion puts a region when the automatic-formula markers sit on the
 * table's last lines. It checks which recorders RecorderObserver admits and how it sorts their
 * channels into kinds. It also checks that the mainframes observer refreshes after a deferred Load
 * update but not after the end of a Busy one. The tests share one formula table and mainframe, so
 * a test that fills the table clears it first.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Perception.Common;
using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.TALBEVIO.AcquisitionSystem;
using Xunit;

namespace Perception.PowerWizard.TALBEVIO.Tests
{
    /// <summary>
    /// The rules the jobs rest on: span clipping and overlap, KeyByValue, region search at the edge of a
    /// full table, which recorders are allowed and how their channels are sorted into kinds, which deferred
    /// updates the mainframes observer refreshes on.
    /// </summary>
    [Collection("Engine")]
    public class RuleTests
    {
        readonly Engine E;

        /// <summary>
        /// xUnit passes in the single Engine built for the "Engine" collection, so every test here
        /// sees the same table and mainframe.
        /// </summary>
        public RuleTests(Engine engine)
        {
            E = engine;
        }

        [Fact]
        public void ChannelHelper_ClipsToSpansAllVoltageChannelsShareWithinFivePercent()
        {
            IPWHardwareProvider provider = new TALBEVIOPowerWizardHardwareProvider();
            var channels = new List<IPWChannel> { provider.Channel("U1"), provider.Channel("I1") };
            // 150 is above the span that U1 and I1 share and comes back as 100, while 0.01 is
            // below it and comes back as 0.1.
            Assert.Equal(100, ChannelHelper.ClipSpanToAvailble(150, channels));
            Assert.Equal(0.1, ChannelHelper.ClipSpanToAvailble(0.01, channels));
            // With TC1 as the only channel, 150 is returned unchanged.
            Assert.Equal(150, ChannelHelper.ClipSpanToAvailble(150, new List<IPWChannel> { provider.Channel("TC1") }));
            // With tolerance 5, 104 is 4% from 100 and 390 is 2.5% from 400, but 300 is 50% from
            // 200, so only 100 and 400 are kept, taken from the first list.
            Assert.Equal(new double[] { 100, 400 }, ChannelHelper.GetOverlappingValues(new double[] { 100, 200, 400 }, new double[] { 104, 300, 390 }, 5));
            // 106 is 6% away from 100, which is outside 5, so nothing overlaps.
            Assert.Empty(ChannelHelper.GetOverlappingValues(new double[] { 100 }, new double[] { 106 }, 5));
            // An empty list of values returns the input unchanged.
            Assert.Equal(7, ChannelHelper.ClipToListValue(7, new double[0]));
        }

        [Fact]
        public void KeyByValue_GivesTheFirstKeyOfTheValueOrTheDefault()
        {
            var renames = new Dictionary<string, string> { ["A"] = "X", ["B"] = "Y", ["C"] = "Y" };
            // Both B and C map to Y, and B is returned because it comes first.
            Assert.Equal("B", renames.KeyByValue("Y"));
            Assert.Null(renames.KeyByValue("Z"));
            // On a miss the key type's default comes back: null for string keys, 0 for int keys.
            Assert.Equal(0, new Dictionary<int, string> { [1] = "one" }.KeyByValue("two"));
        }

        [Fact]
        public void RegionSearch_ReachesTheEndMarkerOnTheTablesLastLine()
        {
            IPWHardwareProvider provider = new TALBEVIOPowerWizardHardwareProvider();
            var db = provider.RealTimeFormulaDatabase;
            var table = E.Table;
            table.Clear();
            for (int i = 1; i <= 18; i++)
            {
                table[i].Name = "u" + i;
                table[i].Expression = i.ToString();
            }
            table[19].Expression = "*** Automatic formulas are created below this line, you can add your own formulas at the bottom ***";
            table[20].Expression = "*** Automatic created formulas are finished, below this line you can add your own formulas ***";
            Assert.Equal(20, table.Count);

            // The region is deployed between BeginDefer and Helpers.EndDefer, and the table is
            // only inspected after the defer ends.
            db.BeginDefer();
            var op = db.FormulaFactory.Op(PWFormulas.Alias, "Edge.U", provider.Input("U1"));
            db.DeployRegion("Edge", new[] { (IPWFormulaOperation)op });
            Helpers.EndDefer(db);
            Assert.Equal(new[] { "u18=18", table[19].Expression, "#region Edge", "Edge_U=U1", "#endregion Edge", table[23].Expression }, Helpers.Lines(table).Skip(17));
        }

        [Fact]
        public void Recorders_SortTheirChannelsByAmplifierAndPartNumber()
        {
            // Recorders are indexed from 1.
            CtrlRecorder power = E.MainFrame.Recorders[1], bus = E.MainFrame.Recorders[2], iso = E.MainFrame.Recorders[3];
            Assert.True(RecorderObserver.IsRecorderAllowed(power));
            Assert.True(RecorderObserver.IsRecorderAllowed(bus));
            // Recorder 3 is refused, although its channels are still classified below.
            Assert.False(RecorderObserver.IsRecorderAllowed(iso));
            // A GN610B is allowed by the power-measurement option the engine reports installed on it.
            Assert.True(RecorderObserver.IsRecorderAllowed(E.MainFrame.Recorders[4]));
            Assert.False(RecorderObserver.IsRecorderAllowed(E.MainFrame.Recorders[5]));

            // u1 supports voltage but is neither voltage-only nor current-only; t1 supports both
            // temperature and voltage; on recorder 3 each channel carries a single kind.
            CtrlChannel u1 = power.Channels[1], t1 = power.Channels[3], u9 = iso.Channels[1], i9 = iso.Channels[2];
            Assert.True(RecorderObserver.SupportsVoltage(u1) && !RecorderObserver.VoltageOnly(u1) && !RecorderObserver.CurrentOnly(u1));
            Assert.False(RecorderObserver.SupportsTemperature(u1));
            Assert.True(RecorderObserver.SupportsTemperature(t1) && RecorderObserver.SupportsVoltage(t1));
            Assert.True(RecorderObserver.VoltageOnly(u9) && !RecorderObserver.CurrentOnly(u9));
            Assert.True(RecorderObserver.CurrentOnly(i9) && !RecorderObserver.VoltageOnly(i9));
        }

        [Fact]
        public void MainframesObserver_RefreshesOnADeferredUpdate_NotOnTheEndOfAnotherObserversRefresh()
        {
            // With two providers (two eDrive sheets), each refresh's end would start the other's, without end.
            const UpdatePerformanceManager.Action Busy = UpdatePerformanceManager.Action.Load | UpdatePerformanceManager.Action.Busy;
            int refreshes = 0;
            // A refresh is recognised by a begin event that carries the Busy flag.
            UpdatePerformanceManagerEventHandler begun = action =>
            {
                if ((action & UpdatePerformanceManager.Action.Busy) != 0)
                    Interlocked.Increment(ref refreshes);
            };
            // Creating the provider brings its observer into play, and the using block disposes it
            // when the test ends.
            using (new TALBEVIOPowerWizardHardwareProvider())
            {
                // The Busy begin is fired before the handler is attached, so that begin is never
                // counted; only its matching end is under test.
                UpdatePerformanceManager.FireBeginDeferUpdatesEvent(Busy);
                UpdatePerformanceManager.BeginDeferUpdates += begun;
                try
                {
                    UpdatePerformanceManager.FireEndDeferUpdatesEvent(Busy);
                    // The test waits one second for any refresh started in the background; a count
                    // of zero shows that the end of a Busy update started none.
                    Thread.Sleep(1000);
                    Assert.Equal(0, refreshes);

                    // A plain Load begin and end pair must start a refresh, so the loop polls
                    // every 50 ms for up to 30 seconds.
                    UpdatePerformanceManager.FireBeginDeferUpdatesEvent(UpdatePerformanceManager.Action.Load);
                    UpdatePerformanceManager.FireEndDeferUpdatesEvent(UpdatePerformanceManager.Action.Load);
                    var watch = Stopwatch.StartNew();
                    while (refreshes == 0 && watch.Elapsed.TotalSeconds < 30)
                        Thread.Sleep(50);
                    Assert.NotEqual(0, refreshes);
                }
                finally
                {
                    // The events are static, so the handler is detached here to keep later tests
                    // from adding to this count.
                    UpdatePerformanceManager.BeginDeferUpdates -= begun;
                }
            }
        }
    }
}
