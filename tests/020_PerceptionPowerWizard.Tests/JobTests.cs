/*
 * Exercises the PowerWizard model end to end from a fresh PowerWizardSetup. The tests cover
 * plug-in discovery, channel assignment through the connection-diagram controls, formula
 * generation per measurement method, efficiency blocks and cycle detectors, and XmlFormatter save
 * and load. They also cover the data path from PowerWizardDataSlicer through DataAverager and
 * SetpointCollector. Most tests build a diagram with SetupBuilder, call GenerateFormulas and
 * inspect the regions of the test hardware's RealTime database, keyed by block and point name. The
 * setpoint test changes shared singletons and restores or clears them before it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Data.PowerWizardChannels;
using Perception.PowerWizard.Interfaces;
using Perception.Serialization;
using Xunit;

namespace Perception.PowerWizard.Data.Tests
{
    /// <summary>
    /// The jobs of the PowerWizard model, each from PowerWizardSetup on, as 027's user control
    /// drives it, with the test plug-ins as hardware.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void SetupLoadsItsPlugIns()
        {
            // The constructor alone brings in the measurement methods, hardware provider, comment
            // handler, data source and cycle providers that the other tests rely on.
            IPWSetup setup = new PowerWizardSetup();

            // Sorted with the default comparer, so AllMethods must be listed in the same order.
            string[] methods = setup.MeasurementMethodFactory.GetAvailableMeasurementMethodInfo().Select(i => i.MeasurementMethodType.Name).OrderBy(n => n).ToArray();
            Assert.Equal(AllMethods, methods);
            Assert.IsType<TestHardwareProvider>(Assert.Single(setup.PowerWizardHardwareManager.Providers));
            Assert.Equal(24, setup.PowerWizardHardwareManager.Channels.Count);
            Assert.IsType<TestCommentHandler>(setup.PowerWizardCommentHandler);
            Assert.Equal("Recorded", Assert.Single(setup.PowerWizardDataSourceManager.DataSources).Name);
            Assert.Equal(7, setup.CycleDetectorManager.AvailableProviders.Count);

            // "manualscreenshots" adds the demo provider the same way: its eight channels join.
            DemoPowerWizardChannelProvider demo = new DemoPowerWizardChannelProvider();
            // Channels are generated before the provider is registered, so registration brings in
            // its eight and the count goes from 24 to 32.
            demo.GenerateDemoChannels();
            Assert.True(setup.PowerWizardHardwareManager.RegisterChannelProvider(demo));
            Assert.Equal(32, setup.PowerWizardHardwareManager.Channels.Count);
            // Six of the eight demo channels can serve as both voltage and current.
            Assert.Equal(6, setup.PowerWizardHardwareManager.Channels.Count(c => c.Provider == demo && c is IPWVoltageChannel && c is IPWCurrentChannel));
        }

        [Fact]
        public void DiagramAssignsChannelsThroughConfigSetupAndPanel()
        {
            IPWSetup setup = new PowerWizardSetup();
            IPWBlock block = setup.Diagram.CreateBlock();
            BlockConnector connector = new BlockConnector(block, "out");
            block.Outputs.Add(connector);
            // The point belongs to the connector and exists before any method is chosen.
            IPWMeasurementPoint point = ((IPWBlockConnector)connector).MeasurementPoint;
            point.CreateMeasurementMethod(Info(setup, "AC3Phase_Phase2NeutralMM"), setup.PowerWizardHardwareManager);
            IPWMeasurementMethod method = point.MeasurementMethod;
            // The method must offer exactly one config setup, or Assert.Single fails.
            method.CreateConfigSetup(Assert.Single(method.PossibleConfigSetups));
            IPWElectricalConfigSetup configSetup = (IPWElectricalConfigSetup)method.ConfigSetup;
            // Three empty voltage slots: with the second argument true, unassigned phases come
            // back as nulls.
            Assert.Equal(new IPWChannel[3], configSetup.GetChannels(PWChannelType.Voltage, true));

            // The user picks a channel per phase in the connection diagram.
            using (Form form = new Form())
            {
                Control panel = (Control)method.ConnectionDiagram;
                form.Controls.Add(panel);
                // Showing the form creates the handles of the panel's combo boxes before they are
                // driven.
                form.Show();
                string[] offered = Pick(panel, "cmb_u_1_Channel", "Demo_1");
                Assert.Equal("None", offered[0]);
                // Apart from the leading None entry, twelve channels are offered for the first
                // voltage phase.
                Assert.Equal(12, offered.Length - 1);
                Pick(panel, "cmb_u_2_Channel", "Demo_2");
                Pick(panel, "cmb_u_3_Channel", "Demo_3");
                // A channel taken for a voltage phase is no longer offered for a current phase.
                Assert.DoesNotContain("Demo_1", Pick(panel, "cmb_i_1_Channel", "Demo_4"));
                Pick(panel, "cmb_i_2_Channel", "Demo_5");
                // Demo_6 appears exactly once in the list for the last current phase.
                Assert.Equal(new[] { "Demo_6" }, Pick(panel, "cmb_i_3_Channel", "Demo_6").Where(n => n == "Demo_6"));
            }
            Assert.Equal(new[] { "Demo_1", "Demo_2", "Demo_3" }, configSetup.GetChannels(PWChannelType.Voltage).Select(c => c.Name));
            Assert.Equal(new[] { "Demo_4", "Demo_5", "Demo_6" }, configSetup.GetChannels(PWChannelType.Current).Select(c => c.Name));
            // Assigned channels are flagged as InUse.
            Assert.All(configSetup.GetChannels(PWChannelType.Voltage), c => Assert.True(c.InUse));

            // Settings of the setup are pushed to its channels, the span clipped to one they all offer.
            configSetup.VoltageSpan = 150;
            configSetup.CurrentSpan = 20;
            configSetup.AutoRangeEnabled_Current = true;
            // 150 was asked for and 100 remains.
            Assert.Equal(100, configSetup.VoltageSpan);
            // Every voltage channel took the clipped 100, and every current channel took 20
            // together with auto range.
            Assert.All(configSetup.GetChannels(PWChannelType.Voltage), c => Assert.Equal(100, ((IPWVoltageChannel)c).Span));
            Assert.All(configSetup.GetChannels(PWChannelType.Current), c => Assert.Equal(20, ((IPWCurrentChannel)c).Span));
            Assert.All(configSetup.GetChannels(PWChannelType.Current), c => Assert.True(((IPWCurrentChannel)c).AutoRangeEnabled));
            configSetup.VoltageFilterEnabled = true;
            // Picking the last offered frequency with the filter enabled leaves no voltage channel
            // reporting Off.
            configSetup.VoltageFilterFrequency = configSetup.AvailableVoltageFilterFrequencies.Last();
            Assert.All(configSetup.GetChannels(PWChannelType.Voltage), c => Assert.NotEqual(PWFilterTypes.Off, ((IPWVoltageChannel)c).FilterType));

            // The first interval-type cycle provider completes the point; if the point is still
            // invalid, InvalidReasons becomes the assertion message.
            point.CycleProvider = setup.CycleDetectorManager.CreateCycleProvider(setup.CycleDetectorManager.AvailableProviders.OfType<IPWCycleIntervalInfo>().First());
            Assert.True(point.Valid, string.Join("; ", point.InvalidReasons));
        }

        [Fact]
        public void NPhaseDiagramShowsTheAssignedChannelsOnceBuilt()
        {
            IPWSetup setup = new PowerWizardSetup();
            // SetupBuilder has already assigned the channels, so the grid must show them as soon
            // as the panel is built, without any user action.
            IPWMeasurementMethod method = SetupBuilder.AddPoint(setup, SetupBuilder.AddBlock(setup), "in", "ACnPhaseMM").MeasurementMethod;
            using (Control panel = (Control)method.ConnectionDiagram)
            {
                // Find with searchAllChildren set to true reaches the grid wherever it sits inside
                // the panel.
                DataGridView grid = (DataGridView)panel.Controls.Find("gridPhases", true).Single();
                // Rows are phases, with the current channel in column 1 and the voltage channel in
                // column 2, so row 3 is the fourth phase. The ?. yields null for an empty cell.
                Assert.Equal(method.ConfigSetup.GetChannels(PWChannelType.Current, true)[0].Name, grid.Rows[0].Cells[1].Value?.ToString());
                Assert.Equal(method.ConfigSetup.GetChannels(PWChannelType.Voltage, true)[3].Name, grid.Rows[3].Cells[2].Value?.ToString());
            }
        }

        [Theory]
        [MemberData(nameof(Methods))]
        public void EachMethodDeploysItsRegion(string methodTypeName, string[] expectedFormulas)
        {
            // Runs once for each row that Methods yields.
            IPWSetup setup = new PowerWizardSetup();
            IPWBlock block = SetupBuilder.AddBlock(setup);
            block.Name = "Drive";
            IPWMeasurementPoint point = SetupBuilder.AddPoint(setup, block, "in", methodTypeName);
            // Any interval-type provider will do; AC formulas refer to it as Cycles1.Cycle_Master.
            SetupBuilder.AddCycleProvider<IPWCycleIntervalInfo>(setup, point);

            setup.GenerateFormulas(true, false, null);

            // The region is named block.point, here Drive.in.
            List<IPWFormulaOperation> region = SetupBuilder.Hardware(setup).RealTime.Regions["Drive.in"];
            Assert.Empty(SetupBuilder.RegionFaults(region));
            List<string> named = SetupBuilder.Named(region);
            Assert.All(expectedFormulas, f => Assert.Contains(f, named));
            // Every formula of the method reached the region, no more and no fewer.
            Assert.Equal(region.Count, point.MeasurementMethod.Formulas.Count);
        }

        [Fact]
        public void EfficiencyBlockAndCycleDetectorAndOptionalFormulas()
        {
            IPWSetup setup = BuildInverter();
            setup.GenerateFormulas(true, false, null);
            FakeFormulaDatabase database = SetupBuilder.Hardware(setup).RealTime;

            // The key collection is compared as a sequence, so the regions must also appear in
            // this order: settings, the two points, then the efficiency block.
            Assert.Equal(new[] { "PowerWizardSettings", "Inverter.in", "Inverter.out", "Eff" }, database.Regions.Keys);
            Assert.All(database.Regions.Values, r => Assert.Empty(SetupBuilder.RegionFaults(r)));

            // The detector's formulas come once, with the first point that uses it.
            List<string> input = SetupBuilder.Named(database.Regions["Inverter.in"]);
            // Demo_3 is the output's first voltage channel. The DC input takes Demo_1 and Demo_2,
            // and the output takes Demo_3 to Demo_8, voltages first.
            Assert.Contains("Cycles1.Cycle_source = Alias(Demo_3)", input);
            Assert.Contains(input, f => f.StartsWith("Cycles1.Cycle_Master = CycleDetector(Cycles1.Cycle_source_filt;"));
            Assert.Contains("Cycles1.Cycle_Check = CycleFrequency(Cycles1.Cycle_Master)", input);
            Assert.Contains("Inverter.in.P = CycleMean(Multiply(Inverter.in.u;Inverter.in.i);Cycles1.Cycle_Master)", input);
            // The output shares the detector but defines none of its formulas.
            Assert.DoesNotContain(SetupBuilder.Named(database.Regions["Inverter.out"]), f => f.Contains(".Cycle_Master = "));

            // The harmonics chosen for the second current, and the space vectors.
            List<string> output = SetupBuilder.Named(database.Regions["Inverter.out"]);
            // Only the selected second current, at index 1 of the current channels, gets
            // harmonics.
            Assert.Single(output, f => f.Contains("CycleHarmonicsIEC61000("));
            Assert.Contains(output, f => f.StartsWith("Inverter.out.I_ha_2 = CycleHarmonicsIEC61000(Inverter.out.i_2;"));
            Assert.Contains("Inverter.out.i_alpha = SpaceVectorTransformation(Inverter.out.i_1;Inverter.out.i_2;Inverter.out.i_3;0)", output);

            List<string> efficiency = SetupBuilder.Named(database.Regions["Eff"]);
            Assert.Contains("Eff.P_in = Add(Inverter.in.P)", efficiency);
            Assert.Contains("Eff.P_out = Add(Inverter.out.P)", efficiency);
            Assert.Contains("Eff.η_I>O = Multiply(Divide(Eff.P_out;Eff.P_in);100)", efficiency);
            Assert.Contains("Eff.η_O>I = Multiply(Divide(Eff.P_in;Eff.P_out);100)", efficiency);
            Assert.Contains("Eff.P_loss_I>O = Subtract(Eff.P_in;Eff.P_out)", efficiency);
        }

        [Fact]
        public void AronHarmonicsLeaveOutThePhaseOfADeselectedChannel()
        {
            IPWSetup setup = new PowerWizardSetup();
            IPWBlock block = SetupBuilder.AddBlock(setup);
            block.Name = "Grid";
            IPWMeasurementPoint point = SetupBuilder.AddPoint(setup, block, "in", "AC3Phase_Phase2PhaseAronMM");
            SetupBuilder.AddCycleProvider<IPWCycleIntervalInfo>(setup, point);
            IPWMeasurementMethod method = point.MeasurementMethod;
            // Harmonics are expected only for channels in SelectedHarmonicsChannels once this
            // option is on.
            method.OptionalFormulas.Add(PWOptionalFormulas.HarmonicAnlysis);
            // The second current and line voltage channels (phase 3: i_3 and u_32) are not chosen.
            method.SelectedHarmonicsChannels.Add(method.ConfigSetup.GetChannels(PWChannelType.Current)[0]);
            method.SelectedHarmonicsChannels.Add(method.ConfigSetup.GetChannels(PWChannelType.Voltage)[0]);

            setup.GenerateFormulas(true, false, null);

            // Only the harmonics formulas are kept, so the checks below look at their first
            // arguments.
            List<string> harmonics = SetupBuilder.Named(SetupBuilder.Hardware(setup).RealTime.Regions["Grid.in"]).Where(f => f.Contains("CycleHarmonicsIEC61000(")).ToList();
            Assert.Contains(harmonics, f => f.Contains("(Grid.in.i_1;"));
            Assert.Contains(harmonics, f => f.Contains("(Grid.in.u_1;"));
            Assert.DoesNotContain(harmonics, f => f.Contains("(Grid.in.i_3;"));
            Assert.DoesNotContain(harmonics, f => f.Contains("(Grid.in.u_3;"));
        }

        [Fact]
        public void CycleDetectorHysteresisOfTheInactiveModeLeavesTheLiveChainAlone()
        {
            IPWSetup setup = new PowerWizardSetup();
            IPWBlock block = SetupBuilder.AddBlock(setup);
            block.Name = "Drive";
            IPWMeasurementPoint point = SetupBuilder.AddPoint(setup, block, "in", "AC3Phase_Phase2NeutralMM");
            IPWCycleDetector detector = (IPWCycleDetector)SetupBuilder.AddCycleProvider<IPWCycleDetectorConfigSetupVoltageInfo>(setup, point);
            // Dynamic hysteresis is off, so the static value 2 is the one deployed.
            detector.UseHysteresisDynamic = false;
            detector.HysteresisStatic = 2;
            setup.GenerateFormulas(true, false, null);
            List<IPWFormulaOperation> region = SetupBuilder.Hardware(setup).RealTime.Regions["Drive.in"];
            // GenerateFormulas is not called again below. The same region list is reread after
            // each change, so the detector updates its deployed formula in place.
            Assert.Contains("Cycles1.Cycle_hyst = Alias(2)", SetupBuilder.Named(region));

            // The value of the mode that is off waits until the mode is switched.
            detector.HysteresisDynamic = 15;
            Assert.Contains("Cycles1.Cycle_hyst = Alias(2)", SetupBuilder.Named(region));
            detector.UseHysteresisDynamic = true;
            Assert.Contains("Cycles1.Cycle_hyst = Alias(15)", SetupBuilder.Named(region));
            detector.HysteresisStatic = 3;
            // Changing the static value while the dynamic mode is active leaves Alias(15).
            Assert.Contains("Cycles1.Cycle_hyst = Alias(15)", SetupBuilder.Named(region));
        }

        [Fact]
        public void SetupSavesAndLoads()
        {
            IPWSetup setup = BuildInverter();
            setup.PowerWizardCommentHandler.Comment = "bench 3";
            setup.GenerateFormulas(true, false, null);
            Dictionary<string, List<string>> before = SetupBuilder.Hardware(setup).RealTime.Regions.ToDictionary(r => r.Key, r => SetupBuilder.Named(r.Value));

            MemoryStream stream = new MemoryStream();
            // The writer names the root elements; the reader is given no names, and the cast shows
            // the document restores an IPWSetup.
            new XmlFormatter { DocumentElementName = "PowerWizard", ObjectRootName = "setup" }.Serialize(stream, setup);
            stream.Position = 0;
            IPWSetup loaded = (IPWSetup)new XmlFormatter().Deserialize(stream);

            Assert.Equal("bench 3", loaded.PowerWizardCommentHandler.Comment);
            IPWBlock block = Assert.Single(loaded.Diagram.Blocks);
            Assert.Equal("Inverter", block.Name);
            IPWMeasurementPoint output = block.Outputs.Single().MeasurementPoint;
            Assert.Equal("AC3Phase_Phase2NeutralMM", output.MeasurementMethod.GetType().Name);
            // An ordinal sort puts Demo_3 to Demo_8 in this order regardless of culture.
            Assert.Equal(new[] { "Demo_3", "Demo_4", "Demo_5", "Demo_6", "Demo_7", "Demo_8" }, output.MeasurementMethod.ConfigSetup.ConfigSetupInfo.Channels.Select(c => c.Name).OrderBy(n => n, StringComparer.Ordinal));
            Assert.Contains(PWOptionalFormulas.HarmonicAnlysis, output.MeasurementMethod.OptionalFormulas);
            // A detector shared by both points before saving is still one instance after loading.
            Assert.Same(output.CycleProvider, block.Inputs.Single().MeasurementPoint.CycleProvider);
            Assert.Equal(PWEfficiencyDirections.BothDirections, Assert.Single(loaded.Diagram.EfficiencyBlocks).EfficiencyDirectionCalculation);

            loaded.GenerateFormulas(true, false, null);
            Dictionary<string, List<string>> after = SetupBuilder.Hardware(loaded).RealTime.Regions.ToDictionary(r => r.Key, r => SetupBuilder.Named(r.Value));
            // Dictionary equality compares each key and its formula list, so the loaded setup must
            // regenerate exactly the same formulas in every region.
            Assert.Equal(before, after);
        }

        [Fact]
        public void MechanicalSetupKeepsInvertAndReferencePulseOverSaveAndLoad()
        {
            IPWSetup setup = new PowerWizardSetup();
            IPWBlock block = SetupBuilder.AddBlock(setup);
            block.Name = "Motor";
            IPWConfigSetup configSetup = SetupBuilder.AddPoint(setup, block, "out", "MechanicalMM_AllDigital").MeasurementMethod.ConfigSetup;
            // MechanicalMM_AllDigital must have exactly one digital speed channel and one digital
            // torque channel, or Single fails.
            IPWDigitalSpeedChannel speed = (IPWDigitalSpeedChannel)configSetup.GetChannels(PWChannelType.DigitalSpeed).Single();
            speed.UseReferencePulse = true;
            speed.InvertReferencePulse = true;
            speed.ReferencePulseAngleOffset = 30;
            speed.InvertSpeed = true;
            ((IPWDigitalTorqueChannel)configSetup.GetChannels(PWChannelType.DigitalTorque).Single()).InvertTorque = true;

            // The loaded setup finds new channels of the same names and gives them the settings.
            MemoryStream stream = new MemoryStream();
            new XmlFormatter { DocumentElementName = "PowerWizard", ObjectRootName = "setup" }.Serialize(stream, setup);
            stream.Position = 0;
            IPWSetup loaded = (IPWSetup)new XmlFormatter().Deserialize(stream);

            IPWConfigSetup loadedSetup = Assert.Single(loaded.Diagram.Blocks).Outputs.Single().MeasurementPoint.MeasurementMethod.ConfigSetup;
            IPWDigitalSpeedChannel loadedSpeed = (IPWDigitalSpeedChannel)loadedSetup.GetChannels(PWChannelType.DigitalSpeed).Single();
            // The loaded channel is a different object, so the settings were copied onto it on
            // load.
            Assert.NotSame(speed, loadedSpeed);
            Assert.True(loadedSpeed.UseReferencePulse);
            Assert.True(loadedSpeed.InvertReferencePulse);
            Assert.Equal(30, loadedSpeed.ReferencePulseAngleOffset);
            Assert.True(loadedSpeed.InvertSpeed);
            Assert.True(((IPWDigitalTorqueChannel)loadedSetup.GetChannels(PWChannelType.DigitalTorque).Single()).InvertTorque);
        }

        [Fact]
        public void AveragerHandsOnIntervalBlocks()
        {
            // The fake providers below feed the slicer directly.
            PowerWizardDataSlicer slicer = new PowerWizardDataSlicer(null);
            FakeDataProvider voltage = new FakeDataProvider("u", t => t < 1 ? 10 : 20, 0.1, 3);
            FakeDataProvider current = new FakeDataProvider("i", t => 2, 0.1, 3);
            // Low relevance lets the slicer advance without this provider, which never receives
            // any data.
            FakeDataProvider formula = new FakeDataProvider("p", t => 0, 0.1, 3) { SlicerRelevance = PWSlicerRelevanceType.Low };
            slicer.RegisterDataNotifier(voltage);
            slicer.RegisterDataNotifier(current);
            slicer.RegisterDataNotifier(formula);
            // Interval mode with one-second blocks, so the averaged provider hands on one value
            // per completed block.
            DataAverager averager = new DataAverager(slicer, new AveragerSettings(PWAveragingMode.Interval, 1.0, 1));
            SliceRecorder meter = new SliceRecorder();
            // Returns the averaged view of voltage, and meter records each block the averager
            // passes on.
            IPWDataProvider averaged = averager.RegisterConsumer(voltage, meter);

            voltage.Add(0, 0.6);
            current.Add(0, 0.6);     // slice 0-0.6: no whole second yet
            voltage.Add(0.6, 1.3);
            current.Add(0.6, 1.2);   // slice up to 1.2: the block 0-1 is complete
            current.Add(1.2, 1.9);   // slice up to 1.3: nothing new
            voltage.Add(1.3, 2.1);
            current.Add(1.9, 2.2);   // slice up to 2.1: the block 1-2

            // Block ends are rounded to nine digits so floating-point error in the times does not
            // break the comparison.
            Assert.Equal(new[] { Tuple.Create(0.0, 1.0), Tuple.Create(1.0, 2.0) }, meter.Slices.Select(s => Tuple.Create(s.Item1, Math.Round(s.Item2, 9))));
            averaged.GetData(0, 2, true, out double[] values, out double xStep, out double[] triggers);
            // Voltage is 10 before 1 s and 20 after it, so the two blocks average to exactly 10
            // and 20.
            Assert.Equal(new[] { 10.0, 20.0 }, values);
            Assert.True(averaged.SignalType.HasFlag(PWSignalType.Averaged));
            averager.Dispose();
        }

        [Fact]
        public void SetpointsAreCollectedPerSliceAndWritten()
        {
            // The singleton preferences are switched to no averaging and restored in finally, so
            // other tests keep their settings.
            IPWAveragerSettings averaging = Preferences.Instance.AveragerSettings;
            Preferences.Instance.AveragerSettings = new AveragerSettings(PWAveragingMode.None, 1.0, 1);
            string folder = Path.Combine(Path.GetTempPath(), "pw020_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                SetpointManager manager = SetpointManager.Instance;
                PowerWizardDataSlicer slicer = new PowerWizardDataSlicer(null);
                // Torque is 10·t, giving 10 at the 1 s trigger and 30 at the 3 s trigger; rounding
                // removes floating-point noise from 10 * t.
                FakeDataProvider torque = new FakeDataProvider("M", t => Math.Round(10 * t, 6), 0.1, 5) { Units = "Nm" };
                FakeDataProvider speed = new FakeDataProvider("n", t => 1500, 0.1, 5) { Units = "rpm" };
                // Both providers carry triggers at 1 s and 3 s, and these become the setpoint
                // times.
                torque.TriggerTimes.AddRange(new[] { 1.0, 3.0 });
                speed.TriggerTimes.AddRange(new[] { 1.0, 3.0 });
                slicer.RegisterDataNotifier(torque);
                slicer.RegisterDataNotifier(speed);
                SetpointCollector collector = new SetpointCollector(manager);
                collector.SetupControl(slicer, null);
                collector.SetpointProcessors.Add(manager);
                // A fixed start time, checked again after each file round trip.
                manager.BeginRecording(new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc));

                ((IPWDataConsumer)collector).Started();
                torque.Add(0, 2);
                speed.Add(0, 2);       // slice 0-2: the setpoint at 1 s
                torque.Add(2, 5);
                speed.Add(2, 5);       // slice 2-5: the setpoint at 3 s

                Assert.Equal(new[] { 1.0, 3.0 }, manager.Setpoints.Select(s => s.Time));
                Assert.Equal(10, manager.Setpoints[0]["M"].Value);
                Assert.Equal("rpm", manager.Setpoints[1]["n"].Unit);

                foreach (PWSetpointManagerOutputFileType type in new[] { PWSetpointManagerOutputFileType.CSV_Matlab, PWSetpointManagerOutputFileType.XML, PWSetpointManagerOutputFileType.NSS })
                {
                    // The enum name becomes the extension, as in setpoints.XML, which the
                    // workbench step below loads again.
                    string file = Path.Combine(folder, "setpoints." + type);
                    Assert.True(manager.SaveToFile(file, type), type.ToString());
                    // Clearing the setpoints before loading shows that the values come from the
                    // file.
                    manager.RemoveAllSetpoints();
                    Assert.True(manager.LoadFromFile(file, type), type.ToString());
                    Assert.Equal(new[] { 1.0, 3.0 }, manager.Setpoints.Select(s => s.Time));
                    Assert.Equal(30, manager.Setpoints[1]["M"].Value);
                    Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc), manager.GetStartTimeUtc());
                }

                // AutoMerge writes them into the workbench file as well.
                string workbench = Path.Combine(folder, "bench.vwb");
                Assert.True(manager.SaveToFile(workbench, PWSetpointManagerOutputFileType.NSS));
                manager.RemoveAllSetpoints();
                manager.LoadFromFile(Path.Combine(folder, "setpoints.XML"), PWSetpointManagerOutputFileType.XML);
                // A fourth setpoint at 4 s joins the two loaded from XML.
                manager.AddSetpoint(new Setpoint(4.0, manager.GetStartTimeUtc()));
                SetpointXMLFileWriter.SaveToNSSFile(workbench);
                // Reloading the workbench gives 1, 3 and 4 s, the setpoints the manager held when
                // SaveToNSSFile ran.
                Assert.True(manager.LoadFromFile(workbench, PWSetpointManagerOutputFileType.NSS));
                Assert.Equal(new[] { 1.0, 3.0, 4.0 }, manager.Setpoints.Select(s => s.Time));
                // SetpointManager.Instance is shared, so it is emptied before the test ends.
                manager.RemoveAllSetpoints();
            }
            finally
            {
                Preferences.Instance.AveragerSettings = averaging;
                // The recursive delete removes the setpoint files and the workbench together.
                Directory.Delete(folder, true);
            }
        }

        #region Helpers

        /// <summary>
        /// Kept in the order that OrderBy with the default comparer gives the discovered names.
        /// </summary>
        public static readonly string[] AllMethods =
        {
            "AC1PhaseMM", "AC3Phase_Phase2ArtificialStarMM", "AC3Phase_Phase2GroundMM", "AC3Phase_Phase2NeutralMM",
            "AC3Phase_Phase2PhaseAronMM", "AC3Phase_Phase2PhaseMM", "ACnPhaseMM", "DC1PhaseMM", "eAxleMM", "GearboxMM",
            "MechanicalMM_AllAnalog", "MechanicalMM_AllDigital", "MechanicalMM_SpeedAnalogTorqueDigital",
            "MechanicalMM_SpeedDigitalTorqueAnalog",
        };

        /// <summary>
        /// Each method with formulas of its region. The channels are assigned in slot order:
        /// voltage, current, digital speed, digital torque, analog speed, analog torque; Demo_1-12
        /// are voltage/current, then digital (odd) and analog (even) speed/torque channels.
        /// </summary>
        public static IEnumerable<object[]> Methods()
        {
            yield return M("AC1PhaseMM", "Drive.in.P = CycleMean(Drive.in.p;Cycles1.Cycle_Master)");
            yield return M("AC3Phase_Phase2ArtificialStarMM", "Drive.in.P = Add(Drive.in.P_1;Drive.in.P_2;Drive.in.P_3)");
            // u_1 = (2·u_1G − u_2G − u_3G) / 3, so 4, 1 and 1 give 2.
            yield return M("AC3Phase_Phase2GroundMM", "Drive.in.u_1 = Divide(Subtract(Multiply(2;Drive.in.u_1G);Drive.in.u_2G;Drive.in.u_3G);3)");
            yield return M("AC3Phase_Phase2NeutralMM", "Drive.in.P = Add(Drive.in.P_1;Drive.in.P_2;Drive.in.P_3)");
            // i_2 is derived as −i_1 − i_3, so i_1 = 3 and i_3 = −1 give −2.
            yield return M("AC3Phase_Phase2PhaseAronMM", "Drive.in.i_2 = Subtract(Multiply(-1;Drive.in.i_1);Drive.in.i_3)");
            yield return M("AC3Phase_Phase2PhaseMM", "Drive.in.u_1 = Divide(Subtract(Drive.in.u_12;Drive.in.u_31);3)");
            yield return M("ACnPhaseMM", "Drive.in.P = Add(Drive.in.P_1;Drive.in.P_2;Drive.in.P_3;Drive.in.P_4)");
            yield return M("DC1PhaseMM", "Drive.in.P = CycleMean(Multiply(Drive.in.u;Drive.in.i);Cycles1.Cycle_Master)");
            yield return M("eAxleMM", "Drive.in.A_side.M_raw = Alias(Demo_17)", "Drive.in.B_side.y_mech = Alias(Demo_15)",
                "Drive.in.P_mech = Add(Drive.in.A_side.P_mech;Drive.in.B_side.P_mech)");
            yield return M("GearboxMM", "Drive.in.A_side.M_raw = Alias(Demo_15)", "Drive.in.B_side.n = Multiply(Drive.in.A_side.n;Drive.in.SpeedRatio)");
            yield return M("MechanicalMM_AllAnalog", "Drive.in.M_raw = Alias(Demo_16)", "Drive.in.n_raw = Alias(Demo_14)",
                "Drive.in.P_mech = Multiply(2;PI();Drive.in.M;Divide(Drive.in.n;60))");
            // Digital speed comes before digital torque in slot order, so speed takes Demo_13 and
            // torque takes the next odd channel, Demo_15.
            yield return M("MechanicalMM_AllDigital", "Drive.in.M_raw = Alias(Demo_15)", "Drive.in.y_mech = Alias(Demo_13)");
            // With no digital speed, the digital torque takes the first odd channel, Demo_13, and
            // the analog speed takes the first even one, Demo_14.
            yield return M("MechanicalMM_SpeedAnalogTorqueDigital", "Drive.in.M_raw = Alias(Demo_13)", "Drive.in.n_raw = Alias(Demo_14)");
            yield return M("MechanicalMM_SpeedDigitalTorqueAnalog", "Drive.in.M_raw = Alias(Demo_14)", "Drive.in.y_mech = Alias(Demo_13)");
        }

        /// <summary>
        /// Packs one MemberData row: the method name and its formulas, matching the theory's two
        /// parameters.
        /// </summary>
        private static object[] M(string methodTypeName, params string[] expectedFormulas) => new object[] { methodTypeName, expectedFormulas };

        private static IPWMeasurementMethodInfo Info(IPWSetup setup, string methodTypeName)
        {
            // Single throws if the name matches no method or more than one.
            return setup.MeasurementMethodFactory.GetAvailableMeasurementMethodInfo().Single(i => i.MeasurementMethodType.Name == methodTypeName);
        }

        /// <summary>
        /// An inverter: DC in, three-phase (neutral) out with harmonics of the second current,
        /// one voltage cycle detector on the output for both, and an efficiency block both ways.
        /// </summary>
        private static IPWSetup BuildInverter()
        {
            IPWSetup setup = new PowerWizardSetup();
            IPWBlock block = SetupBuilder.AddBlock(setup);
            block.Name = "Inverter";
            IPWMeasurementPoint input = SetupBuilder.AddPoint(setup, block, "in", "DC1PhaseMM");
            IPWMeasurementPoint output = SetupBuilder.AddPoint(setup, block, "out", "AC3Phase_Phase2NeutralMM");
            // The detector is added for the output, and assigning the returned provider to the
            // input makes both points share it.
            input.CycleProvider = SetupBuilder.AddCycleProvider<IPWCycleDetectorConfigSetupVoltageInfo>(setup, output);
            output.MeasurementMethod.OptionalFormulas.Add(PWOptionalFormulas.HarmonicAnlysis);
            // Index 1 is the second current, i_2.
            output.MeasurementMethod.SelectedHarmonicsChannels.Add(output.MeasurementMethod.ConfigSetup.GetChannels(PWChannelType.Current)[1]);
            IPWEfficiencyBlock efficiency = setup.Diagram.CreateEfficiencyBlock();
            // The created block is added to EfficiencyBlocks explicitly, and the Eff region comes
            // from it.
            setup.Diagram.EfficiencyBlocks.Add(efficiency);
            efficiency.Name = "Eff";
            efficiency.EfficiencyDirectionCalculation = PWEfficiencyDirections.BothDirections;
            // The points are cast to efficiency items; the input's P feeds P_in and the output's P
            // feeds P_out.
            efficiency.Inputs.Add((IPWEfficiencyItem)input);
            efficiency.Outputs.Add((IPWEfficiencyItem)output);
            return setup;
        }

        /// <summary>
        /// Opens the combo box of the panel as the user does, picks the channel and commits the
        /// choice; returns what the list offered.
        /// </summary>
        private static string[] Pick(Control panel, string comboName, string channelName)
        {
            ComboBox combo = (ComboBox)panel.Controls.Find(comboName, true).Single();
            // The offered list is read after OnDropDown, as it would be when a user opens the box.
            Raise(combo, "OnDropDown");
            string[] offered = combo.Items.Cast<object>().Select(i => i.ToString()).ToArray();
            // IndexOf gives −1 for a channel that is not offered, which clears the selection
            // instead of picking one.
            combo.SelectedIndex = Array.IndexOf(offered, channelName);
            // Setting SelectedIndex in code does not raise SelectionChangeCommitted, so it is
            // raised by hand to commit the choice.
            Raise(combo, "OnSelectionChangeCommitted");
            return offered;
        }

        private static void Raise(ComboBox combo, string method)
        {
            // The On… handlers are protected, hence the reflection. A wrong name makes GetMethod
            // return null, and Invoke then throws NullReferenceException.
            typeof(ComboBox).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(combo, new object[] { EventArgs.Empty });
        }

        #endregion
    }
}
