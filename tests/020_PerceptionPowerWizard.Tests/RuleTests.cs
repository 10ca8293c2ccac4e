/*
 * These tests pin down the rules the wizard's jobs rest on: span overlap and clipping, channel
 * offering by type, skipping of incomplete methods, region nesting, Greek-letter spelling,
 * setpoint time formats, interval block snapping, slicer waiting and demo channel naming. Each
 * test builds its own objects. Tests on a full setup use SetupBuilder and read the deployed
 * regions from the test hardware's fake formula databases. The one test that changes shared state,
 * the Preferences singleton and the thread culture, restores both in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Data.DataHandling.Averaging;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.PowerWizardChannels;
using Perception.PowerWizard.Interfaces;
using Xunit;

namespace Perception.PowerWizard.Data.Tests
{
    /// <summary>
    /// The rules the jobs rest on, and their error paths.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void SpansIntersectWithinFivePercentAndClipDownwards()
        {
            // 5.0000002 and 4.9999995 are the 5 A ranges of two amplifiers: the same span.
            IReadOnlyList<double> common = ChannelHelper.GetOverlappingValues(new[] { 1, 5.0000002, 10 }, new[] { 4.9999995, 10, 20 }, 5);
            // The kept values come from the first list: 5.0000002 survives rather than 4.9999995,
            // while 1 and 20 have no partner within five percent.
            Assert.Equal(new[] { 5.0000002, 10 }, common);
            // Without any overlap the result is an empty list, not null.
            Assert.Empty(ChannelHelper.GetOverlappingValues(new[] { 1.0 }, new[] { 2.0 }, 5));
            // With no first list, the second list's values are returned.
            Assert.Equal(new[] { 2.0 }, ChannelHelper.GetOverlappingValues(null, new[] { 2.0 }, 5));

            // 7 falls between 5 and 10 and is clipped down to 5, the largest value not above it.
            Assert.Equal(5, ChannelHelper.ClipToListValue(7, new[] { 1.0, 5, 10 }));
            // 10.00001 lies above the last value, so it clips down to 10.
            Assert.Equal(10, ChannelHelper.ClipToListValue(10.00001, new[] { 1.0, 5, 10 }));
            Assert.Equal(1, ChannelHelper.ClipToListValue(0.5, new[] { 1.0, 5, 10 }));    // none below: the first
            Assert.Equal(7, ChannelHelper.ClipToListValue(7, new double[0]));              // nothing to clip to
            Assert.Equal(7, ChannelHelper.ClipToListValue(7, null));

            // Through channels: only the voltage channels' spans count.
            TestHardwareProvider hardware = new TestHardwareProvider();
            // 600 clips to 500, so 500 is the largest voltage span of the test channels that is
            // not above 600.
            Assert.Equal(500, ChannelHelper.ClipSpanToAvailble(600, hardware.Channels.ToList()));
        }

        [Fact]
        public void ChannelsAreOfferedByTypeWhileFreeAndSetupsOnlyWhenEnoughExist()
        {
            // The setup's hardware is the test provider, with twelve voltage-and-current channels
            // and six each of digital and analog speed-and-torque channels.
            IPWSetup setup = new PowerWizardSetup();
            IPWHardwareManager manager = setup.PowerWizardHardwareManager;
            IPWMeasurementPoint first = SetupBuilder.AddPoint(setup, SetupBuilder.AddBlock(setup), "in", "AC1PhaseMM");
            IPWConfigSetupInfo info = first.MeasurementMethod.ConfigSetup.ConfigSetupInfo;

            // A second setup is offered the voltage channels the first does not hold, and no others.
            IPWConfigSetupInfo other = manager.CreateEmptyConfiguration(new ElectricalConfigurationSetupRequirements(1, false), null);
            IReadOnlyList<IPWChannel> voltages = manager.GetAvailableChannels(other, PWChannelType.Voltage, 1);
            // Ten of the twelve voltage-and-current channels are still free after the first
            // setup's slots take theirs.
            Assert.Equal(10, voltages.Count);
            Assert.All(voltages, c => Assert.IsAssignableFrom<IPWVoltageChannel>(c));
            Assert.DoesNotContain(voltages, c => info.Channels.Contains(c));
            // The first setup holds no analog channel, so all six are offered.
            Assert.Equal(6, manager.GetAvailableChannels(other, PWChannelType.AnalogTorque, 1).Count);

            // A slot the requirements do not have takes no channel.
            Assert.False(other.SetChannel(manager.Channels.OfType<IPWDigitalSpeedChannel>().First(), 1));
            // Phase 2 does not exist under one-phase requirements.
            Assert.False(other.SetChannel((IPWVoltageChannel)voltages[0], 2));

            // Thirteen phases want more voltage channels than the hardware has.
            Assert.Empty(manager.GetPossibleConfigurations(new ElectricalConfigurationSetupRequirements(13, false)));
            // Twelve phases use exactly the twelve voltage-capable channels and yield a single
            // configuration.
            Assert.Single(manager.GetPossibleConfigurations(new ElectricalConfigurationSetupRequirements(12, false)));
            // Two of each mechanical slot fits within the six channels of each kind.
            Assert.Single(manager.GetPossibleConfigurations(new MechanicalConfigurationSetupRequirements(2, 2, 2, 2, false, false)));
        }

        [Fact]
        public void MethodWithAnEmptySlotDeploysNothing()
        {
            IPWSetup setup = new PowerWizardSetup();
            IPWBlock block = SetupBuilder.AddBlock(setup);
            block.Name = "Motor";
            IPWMeasurementPoint point = SetupBuilder.AddPoint(setup, block, "in", "MechanicalMM_AllAnalog");
            SetupBuilder.AddCycleProvider<IPWCycleIntervalInfo>(setup, point);
            IPWConfigSetupInfo info = point.MeasurementMethod.ConfigSetup.ConfigSetupInfo;
            // Clearing analog speed slot 1 leaves the method incomplete.
            info.SetChannel((IPWAnalogSpeedChannel)null, 1);

            setup.GenerateFormulas(true, false, null);
            Assert.False(point.Valid);
            Assert.NotEmpty(point.InvalidReasons);

            // Asked directly, the method finds the slot empty and keeps an empty list.
            point.MeasurementMethod.GenerateFormulas(point.CycleProvider, true);
            // Region keys are "block.connector", so this setup's region would be "Motor.in".
            Assert.False(SetupBuilder.Hardware(setup).RealTime.Regions.ContainsKey("Motor.in"));
            Assert.Empty(point.MeasurementMethod.Formulas);
        }

        [Fact]
        public void RegionsCloseWithTheirOwnText()
        {
            // A real-time factory is used, and the helper is disposed when the block ends.
            using (GenericFormulaHelper helper = new GenericFormulaHelper(new FakeFormulaFactory(true)))
            {
                helper.AddRegionStart("Outer");
                helper.AddRegionStart("Inner");
                helper.AddRegionEnd("Inner");
                helper.AddRegionEnd("Outer");
                // Matched start and end texts produce no fault.
                Assert.Empty(SetupBuilder.RegionFaults(helper.Operations));
                helper.AddRegionStart("Voltage transformation conversion n-1 to n");
                helper.AddRegionEnd("Voltage conversion n-1 to n");
                // The mismatch is reported in RegionFaults' "'start' closed as 'end'" form.
                Assert.Equal(new[] { "'Voltage transformation conversion n-1 to n' closed as 'Voltage conversion n-1 to n'" }, SetupBuilder.RegionFaults(helper.Operations));
            }

            // The Aron method, whose conversion region was closed under another name.
            IPWSetup setup = new PowerWizardSetup();
            IPWBlock block = SetupBuilder.AddBlock(setup);
            block.Name = "Grid";
            SetupBuilder.AddCycleProvider<IPWCycleIntervalInfo>(setup, SetupBuilder.AddPoint(setup, block, "in", "AC3Phase_Phase2PhaseAronMM"));
            setup.GenerateFormulas(true, false, null);
            List<IPWFormulaOperation> region = SetupBuilder.Hardware(setup).RealTime.Regions["Grid.in"];
            // Exactly two non-comment operations carry the conversion text, its start and its end,
            // so the end reuses the start's text.
            Assert.Equal(2, region.Count(o => SetupBuilder.RegionText(o) == "Voltage transformation conversion n-1 to n" && ((FakeOperation)o).Formula != PWFormulas.Comment));
            Assert.Empty(SetupBuilder.RegionFaults(region));
        }

        [Fact]
        public void GreekLettersAreSpelledAndWrittenForLatexAsTheyAre()
        {
            // Each Greek letter becomes its spelled name and the underscore is kept.
            Assert.Equal("eta_upsilon", MeasurementMethods.GreekCharactersAndNames.ReplaceGreekCharacters("\u03b7_\u03c5"));
            // For LaTeX, letters become backslash commands and the underscore is escaped.
            Assert.Equal(@"\eta\_\upsilon", MeasurementMethods.GreekCharactersAndNames.ReplaceGreekCharactersWithLatexCode("\u03b7_\u03c5"));
        }

        [Fact]
        public void SetpointTimeFollowsTheChosenFormat()
        {
            // The culture and the chosen format are saved first, because Preferences.Instance is
            // shared and the assertions below depend on both.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            TimeFormat format = Preferences.Instance.SelectedTimeFormat;
            // The invariant culture fixes the date pattern as MM/dd/yyyy.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // 23:59:59 UTC plus the setpoint's 2.5 s crosses midnight, giving 00:00:01.500 on
                // the next day, which checks the date rollover.
                DateTime start = new DateTime(2024, 5, 6, 23, 59, 59, DateTimeKind.Utc);
                IPWSetpoint setpoint = new Setpoint(2.5, start);

                Preferences.Instance.SelectedTimeFormat = TimeFormat.relative;
                // The relative format shows only the seconds since start.
                Assert.Equal("2.5", setpoint.FormatSpecificTime);
                Preferences.Instance.SelectedTimeFormat = TimeFormat.UTCAbsolute;
                Assert.Equal("05/07/2024 00:00:01.500", setpoint.FormatSpecificTime);
                Preferences.Instance.SelectedTimeFormat = TimeFormat.AbsoluteLocal;
                DateTime local = start.ToLocalTime().AddSeconds(2.5);
                // The local format is the short date of the current culture plus HH:mm:ss.fff.
                Assert.Equal(local.ToShortDateString() + " " + local.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture), setpoint.FormatSpecificTime);

                // Without a start time only the seconds can be shown.
                Assert.Equal("2.5", ((IPWSetpoint)new Setpoint(2.5)).FormatSpecificTime);
            }
            finally
            {
                // Restoring both values keeps the change from reaching other tests.
                Preferences.Instance.SelectedTimeFormat = format;
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Traced: 56.4 s is 3.6 s short of 60, well over a thousandth of a 60 s block, so it stays
        /// at 0. 59.95 is 0.05 s short, below 0.06, so it snaps to 60. 999.5 is 0.5 s short of
        /// 1000, below 1, so it snaps, while 990 is 10 s short and does not. 1.4999 is 0.0001 s
        /// short of 1.5, below 0.0005, so it snaps.
        /// </summary>
        [Theory]
        [InlineData(60, 56.4, 0)]        // 3.6 s early stays in its block
        [InlineData(60, 59.95, 60)]      // within a thousandth of a block: the next
        [InlineData(1000, 990, 0)]
        [InlineData(1000, 999.5, 1000)]
        [InlineData(0.5, 1.4999, 1.5)]
        public void BlockStartsSnapWithinAThousandthOfABlock(double interval, double time, double expected)
        {
            AlgorithmAverageInterval algorithm = new AlgorithmAverageInterval(new AveragerSettings(PWAveragingMode.Interval, interval, 1));
            double start = time, end = time;
            algorithm.AdjustTimes(ref start, ref end);
            // Only the adjusted start is checked, to nine decimals.
            Assert.Equal(expected, start, 9);
        }

        [Fact]
        public void SliceWaitsOnlyForTheMostRelevantNotifiers()
        {
            PowerWizardDataSlicer slicer = new PowerWizardDataSlicer(null);
            SliceRecorder recorder = new SliceRecorder();
            slicer.RegisterConsumer(recorder);
            FakeDataProvider a = new FakeDataProvider("a", t => t, 0.1, 5) { SlicerRelevance = PWSlicerRelevanceType.None };
            FakeDataProvider b = new FakeDataProvider("b", t => t, 0.1, 5) { SlicerRelevance = PWSlicerRelevanceType.None };
            slicer.RegisterDataNotifier(a);
            slicer.RegisterDataNotifier(b);

            // With both notifiers equally relevant, data from one alone produces no slice.
            a.Add(0, 1);
            Assert.Empty(recorder.Slices);
            b.Add(0, 2);
            // Once the second notifier has reported as well, a single new-data slice follows.
            Assert.Equal(Tuple.Create(0.0, 1.0, PWDataSliceReason.NewData), Assert.Single(recorder.Slices));

            // A more relevant notifier takes over: the others no longer hold a slice back.
            FakeDataProvider channel = new FakeDataProvider("channel", t => t, 0.1, 5) { SlicerRelevance = PWSlicerRelevanceType.High };
            slicer.RegisterDataNotifier(channel);
            // Data from the higher-relevance notifier alone is enough to produce a slice.
            channel.Add(1, 3);
            Assert.Equal(Tuple.Create(1.0, 3.0, PWDataSliceReason.NewData), recorder.Slices.Last());
            a.Add(1, 4);
            // The less relevant notifier's new data adds no slice: the count stays at two.
            Assert.Equal(2, recorder.Slices.Count);
        }

        [Fact]
        public void DemoChannelsAreNamedAlikeInEverySet()
        {
            DemoPowerWizardChannelProvider first = new DemoPowerWizardChannelProvider();
            first.GenerateDemoChannels();
            DemoPowerWizardChannelProvider second = new DemoPowerWizardChannelProvider();
            second.GenerateDemoChannels();
            string[] names = ((IPWHardwareProvider)first).Channels.Select(c => c.Name).ToArray();

            // Each generated set has eight channels named Demo_1 to Demo_8 in order.
            Assert.Equal(Enumerable.Range(1, 8).Select(i => "Demo_" + i), names);
            Assert.Equal(names, ((IPWHardwareProvider)second).Channels.Select(c => c.Name));
            // The fifth channel's identification matches across the two sets, as it does for
            // names, so channels can be matched between separate instances.
            Assert.Equal(((IPWHardwareProvider)first).Channels[4].Identification, ((IPWHardwareProvider)second).Channels[4].Identification);
        }
    }
}
