/*
 * Tests the eDrive setup sheet and the Power Wizard setup directly, without the control. It covers
 * loading the sheet from a plugin folder and its refusal without a licence, first-start sheet
 * handling, template diagrams with their cycle detection and formulas, and deferred deployment. It
 * also covers converting a classic setup and the generic-settings, channel-assignment and
 * cycle-detector forms. Most tests create a Host for its global set-up and hold an Engine open for
 * their whole run. FromTemplate and AddBlock build setups as the control would, and handlers added
 * to the Deployer singleton are removed in finally blocks so later tests in the shared collection
 * never see them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Common;
using Perception.Core.Binding;
using Perception.FormulaDatabase;
using Perception.Interfaces;
using Perception.PluginManager;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.Sheets;
using Perception.Sheets.eDrive;
using Moq;
using Xunit;

namespace Perception.PowerWizard.Tests
{
    /// <summary>
    /// The eDrive setup sheet as the program loads it (Sheets folder, licence gate) and the Power Wizard
    /// jobs that run behind the gate on Mono, on the setup itself (ControlTests: through the control).
    /// </summary>
    [Collection("PowerWizard")]
    public class JobTests
    {
        [Fact]
        public void Sheet_FoundInTheSheetsFolder_RefusedByTheLicence()
        {
            // A unique temporary folder, so the plugin scan finds only the one copied assembly.
            string folder = Path.Combine(Path.GetTempPath(), "edrive-sheets-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, Path.GetFileName(typeof(eDriveSetupSheet).Assembly.Location));
            File.Copy(typeof(eDriveSetupSheet).Assembly.Location, file);
            // UseAppDomain false loads plugins into the test's own domain. The public key check is
            // demanded only when the security key does not allow the option.
            var plugins = new PluginManager<ISheet>(folder) { UseAppDomain = false, PublicKeyCheckNeeded = data => !SecurityKeyHelper.Instance.OptionAllowed(256) };
            plugins.AddStandardExclusions();
            plugins.Start();
            // Single asserts that the copied assembly exposes exactly one ISheet type, and its
            // name is kept for activation below.
            string type = plugins.Types.Single();
            Assert.True(PluginManager<ISheet>.CheckAssemblySignature(file));
            Directory.Delete(folder, true);

            var host = new Host();
            var sheet = (ISheet)Activator.CreateInstance(Type.GetType(type));
            // Initialization fails, and the program is left without an external object manager.
            Assert.Equal(InitializeState.InitializationFailed, sheet.Initialize(host.Program.Object));
            Assert.Null(host.Program.Object.ExternalObjectManager);
            // Without a Power Wizard control the sheet answers every eDrive call with False.
            string comment;
            Assert.Equal(eDriveCallBackResult.False, ((IeDriveSetup)sheet).GetComment(out comment));
            // The sheet registers the getting-started command the Power Wizard's menu asks for.
            Assert.NotNull(CommandProvider.GetCommand("ePower://GettingStarted"));
        }

        [Fact]
        public void Sheet_Shown_CreatesItsPowerWizard_WhichTellsAllItsListeners()
        {
            var host = new Host();
            var errors = new List<Exception>();
            // Records exceptions that WinForms routes to ThreadException while the handle is
            // created. The handler is removed right after, so later tests are not affected.
            ThreadExceptionEventHandler record = (sender, e) => errors.Add(e.Exception);
            Application.ThreadException += record;
            using (new Engine())
            using (var sheet = new eDriveSetupSheet())
            {
                sheet.Initialize(host.Program.Object);
                Assert.NotEqual(IntPtr.Zero, sheet.Handle);
                Application.ThreadException -= record;
                // The setup exists even though the getting-started window failed.
                Assert.NotNull(((IeDriveSetupSheet)sheet).PowerWizardSetup);
                // Mono has no WPF: only the getting-started window fails, in a call of its own.
                Assert.All(errors, e => Assert.Contains("GettingStartedForm", e.Message));
            }
        }

        [Fact]
        public void FirstStart_ShowsThisSheet_HidesTheInfoSheets_AndRemovesTheOthers()
        {
            var host = new Host();
            var sheet = new eDriveSetupSheet();
            sheet.Initialize(host.Program.Object);
            ISheet info = new Moq.Mock<IInfoSheet>().Object, other = new Moq.Mock<ISheet>().Object;
            // The list holds this sheet, an info sheet and an unrelated sheet, one of each case
            // first start must handle.
            host.SheetList.AddRange(new[] { sheet, info, other });
            // Forces the first-start path; the action is expected to reset this flag, as asserted
            // below.
            Perception.Sheets.eDrive.Properties.Settings.Default.FirstTimeStarted = true;

            Assert.True(((IApplicationSheet)sheet).PerformAction(ActionState.After, Perception.Sheets.Action.AddingToSheet));
            host.Sheets.Verify(m => m.Show(sheet));
            host.Sheets.Verify(m => m.SetStartupBehavior(typeof(eDriveSetupSheet), SheetStartupBehavior.LoadAndShow));
            host.Sheets.Verify(m => m.Hide(info));
            host.Sheets.Verify(m => m.Remove(other));
            // Exactly one removal: the info sheet is only hidden, and this sheet stays.
            host.Sheets.Verify(m => m.Remove(It.IsAny<ISheet>()), Moq.Times.Once());
            Assert.False(Perception.Sheets.eDrive.Properties.Settings.Default.FirstTimeStarted);

            // Later starts leave the sheets alone.
            ((IApplicationSheet)sheet).PerformAction(ActionState.After, Perception.Sheets.Action.AddingToSheet);
            // The removal count is still one, because the flag cleared by the first call sends the
            // second call past the first-start steps.
            host.Sheets.Verify(m => m.Remove(It.IsAny<ISheet>()), Moq.Times.Once());
        }

        [Fact]
        public void ApplicationMode_PicksTheTemplate_ThatTheDialogWasOpenedWith()
        {
            // Opened with MotorGenerator_DriveLine, which GetTemplateType returns before any
            // choice is made.
            using (var form = new ApplicationModeForm(true, PWTemplateType.MotorGenerator_DriveLine))
            {
                form.Show();
                Assert.Equal(PWTemplateType.MotorGenerator_DriveLine, form.GetTemplateType());
                Host.Field<RadioButton>(form, "radSingleBoard_Mains").Checked = true;
                // The checked radio button and the selected tab together make the dialog answer
                // Basic_Mains.
                Host.Field<TabControl>(form, "tabControl1").SelectedTab = Host.Field<TabPage>(form, "tab_Basic");
                Assert.Equal(PWTemplateType.Basic_Mains, form.GetTemplateType());
            }
        }

        [Fact]
        public void Template_BuildsTheDiagram_WithItsMeasurementAndCycleDetection()
        {
            new Host();
            using (new Engine())
            {
                IPWSetup setup = FromTemplate(PWTemplateType.Basic_eMachine);
                Assert.Equal(2, setup.Diagram.Blocks.Count);
                IPWMeasurementPoint inverter = setup.Diagram.Blocks[0].Outputs[0].MeasurementPoint;
                IPWMeasurementPoint motor = setup.Diagram.Blocks[1].Outputs[0].MeasurementPoint;
                Assert.NotNull(inverter.MeasurementMethod.ConfigSetup);
                Assert.NotNull(motor.MeasurementMethod.ConfigSetup);
                Assert.IsAssignableFrom<IPWCycleDetector>(inverter.CycleProvider);
                // The motor point's provider is a link to the inverter point, so the motor uses
                // the inverter's cycles rather than a detector of its own.
                Assert.Same(inverter, ((IPWCycleProviderLink)motor.CycleProvider).Link);
                // The inverter output is measured on the power card's inputs.
                IPWChannel u1 = inverter.MeasurementMethod.ConfigSetup.GetChannels(PWChannelType.Voltage)[0];
                // The inverter's first voltage channel sits on the recorder named "Power" and is
                // marked in use.
                Assert.Equal("Power", u1.ChannelGroup.RecorderName);
                Assert.True(u1.InUse);
            }
        }

        [Fact]
        public void Template_CycleDetectorTakesItsPointsVoltage_ThePointIsValid_AndGeneratesItsFormulas()
        {
            new Host();
            using (new Engine())
            using (PowerWizardSetup setup = FromTemplate(PWTemplateType.eGrid_Mains_Load))
            {
                IPWSetup pw = setup;
                IPWMeasurementPoint mains = pw.Diagram.Blocks.Single(b => b.Name == "Mains").Outputs[0].MeasurementPoint;
                Assert.True(mains.Valid, string.Join("; ", mains.InvalidReasons));
                // The detector's source is the very channel object that is the point's first
                // voltage channel.
                Assert.Same(mains.MeasurementMethod.ConfigSetup.GetChannels(PWChannelType.Voltage)[0], ((IPWCycleDetector)mains.CycleProvider).Source);
                pw.GenerateFormulas(false, false, null);
                // The point's voltage formula refers to "<detector identifier>_Cycle_Master",
                // which ties its cycles to the detector.
                Assert.Contains(FormulaDB.Instance.Formulas.Cast<Formula>(), f => f.Name == "Mains.out.U" && f.Expression.Contains(mains.CycleProvider.Identifier + "_Cycle_Master"));
            }
        }

        [Fact]
        public void PostProcessingFormulas_OfAnIntervalCycle_CutTheIntervalOnAReferenceChannel()
        {
            new Host();
            using (new Engine())
            using (PowerWizardSetup setup = FromTemplate(PWTemplateType.Basic_Mains))
            {
                IPWSetup pw = setup;
                var interval = Assert.IsAssignableFrom<IPWCycleInterval>(pw.Diagram.Blocks[0].Outputs[0].MeasurementPoint.CycleProvider);
                pw.GenerateFormulas(false, false, null);
                Formula master = FormulaDB.Instance.Formulas.Cast<Formula>().Single(f => f.Name == interval.Identifier + ".Cycle_Master");
                // For an interval identifier X, the master is "@CycleInterval (
                // Active.MF1.Power.U1 ; Formula.X_Cycle_interval )", which cuts the interval on
                // that voltage channel.
                Assert.Equal("@CycleInterval ( Active.MF1.Power.U1 ; Formula." + interval.Identifier + "_Cycle_interval )", master.Expression);
            }
        }

        [Fact]
        public void ObjectManager_ShowsTheSheetsPanes_AndHidesTheOthers()
        {
            var manager = eDriveObjectManager.Instance;
            // Adjust overrides the requested visibility: this pane is shown even when hiding is
            // asked, the next two are hidden even when showing is asked, and HardwareTree is left
            // as it was.
            Assert.Equal(PaneVisibility.Visible, manager.Adjust(PaneType.SingleMeter_PowerOutput, PaneVisibility.InvisibleAndDisabled));
            Assert.Equal(PaneVisibility.InvisibleAndDisabled, manager.Adjust(PaneType.InputFilterSetup, PaneVisibility.Visible));
            Assert.Equal(PaneVisibility.InvisibleAndDisabled, manager.Adjust(PaneType.SingleUpdater, PaneVisibility.Visible));
            Assert.Equal(PaneVisibility.SameAsBefore, manager.Adjust(PaneType.HardwareTree, PaneVisibility.Visible));
        }

        [Fact]
        public void Deployment_ABatchOfSetupChanges_RequestsOneDeploy()
        {
            new Host();
            using (new Engine())
            {
                IPWSetup setup = new PowerWizardSetup();
                int requests = 0;
                // Counts requests and ignores the createResultSheets flag.
                Deployer.BoolEventHandler count = (sender, createResultSheets) => requests++;
                // The setup is attached to the deployer so that its changes request deploys at
                // all.
                Deployer.Instance.SetupControl(setup, null);
                Deployer.Instance.DeployRequested += count;
                try
                {
                    Deployer.Instance.BeginDeferDeploy();
                    setup.AcquisitionNrOfCycles = setup.AcquisitionNrOfCycles + 1;
                    setup.AcquisitionNrOfCycles = setup.AcquisitionNrOfCycles + 1;
                    // Changes made while deferred request nothing yet.
                    Assert.Equal(0, requests);
                    Deployer.Instance.EndDeferDeploy();
                    // Ending the deferral merges the two changes into a single request.
                    Assert.Equal(1, requests);
                    setup.AcquisitionNrOfCycles = setup.AcquisitionNrOfCycles + 1;
                    // Outside a deferral, every change requests a deploy at once.
                    Assert.Equal(2, requests);
                }
                finally
                {
                    Deployer.Instance.DeployRequested -= count;
                    // Detaches the setup from the singleton so that later tests start with no
                    // setup attached.
                    Deployer.Instance.SetupControl(null, null);
                }
            }
        }

        [Fact]
        public void GenericSettings_AreEditableOnlyWhileTheAcquisitionIsIdle()
        {
            new Host();
            using (new Engine())
            {
                IPWSetup setup = new PowerWizardSetup();
                Assert.Equal(PWAcquisitionState.Idle, setup.PowerWizardHardwareManager.AcquisitionState);
                using (var form = new GenericSettingsForm(setup))
                    Assert.True(Host.Field<Control>(form, "genericSettingsCurrent").Enabled);
                // Any state other than Idle, here Record, is expected to disable the current
                // settings when the form is built.
                setup.PowerWizardHardwareManager.AcquisitionState = PWAcquisitionState.Record;
                using (var form = new GenericSettingsForm(setup))
                    Assert.False(Host.Field<Control>(form, "genericSettingsCurrent").Enabled);
            }
        }

        [Fact]
        public void ClassicSetup_LoadsAndConvertsIntoADiagram()
        {
            new Host();
            using (new Engine())
            {
                // A classic setup as its file holds it: a mains power source, three-phase.
                var info = new SerializationInfo(typeof(eDriveSetup), new FormatterConverter());
                // Enums are stored as int under the keys a classic file uses; keys not added here
                // are absent.
                info.AddValue("Mode", (int)eDriveMode.SingleBoard_Mains);
                info.AddValue("PowerSource_Type", (int)eDrivePowerBlockType.AC3p);
                info.AddValue("Comment", "classic");
                var context = new StreamingContext(StreamingContextStates.All);
                // SetObjectData is called through the surrogate interface with a null object and
                // selector, and the object it returns is the filled classic setup.
                var classic = (eDriveSetup)((ISerializationSurrogate)new eDriveSetup()).SetObjectData(null, info, context, null);

                IPWSetup setup = new PowerWizardSetup();
                var converter = new Perception.PowerWizard.Classic.ClassicToCreatorConverter(classic, setup);
                converter.Convert();
                // Channels are attached after conversion, and the call reports success.
                Assert.True(converter.AttachChannels());
                IPWBlock source = setup.Diagram.Blocks.Single();
                Assert.Equal("Powersource", source.Name);
                // A three-phase mains source converts to the AC3Phase_Phase2PhaseMM measurement
                // method.
                Assert.Equal("AC3Phase_Phase2PhaseMM", source.Outputs[0].MeasurementPoint.MeasurementMethod.GetType().Name);
            }
        }

        [Fact]
        public void ClassicSetup_RestoresTheMechanicalCycleTimeout()
        {
            var info = new SerializationInfo(typeof(eDriveSetup), new FormatterConverter());
            info.AddValue("Mode", (int)eDriveMode.DriveLine_2Recorders);
            info.AddValue("MotorOutput_Cycle_Timeout", false);
            var context = new StreamingContext(StreamingContextStates.All);
            var classic = (eDriveSetup)((ISerializationSurrogate)new eDriveSetup()).SetObjectData(null, info, context, null);

            // The false stored under "MotorOutput_Cycle_Timeout" lands in
            // Mechanical_Setup.Cycle_Timeout.
            Assert.False(classic.Mechanical_Setup.Cycle_Timeout);
        }

        [Fact]
        public void ChannelAssignment_ListsTheChannelsOfTheDiagram()
        {
            new Host();
            using (new Engine())
            {
                IPWSetup setup = new PowerWizardSetup();
                IPWBlock block = AddBlock(setup);
                // The connector is named "out", which gives the channel rows "<block>.out.u" and
                // "<block>.out.i".
                var connector = new Perception.PowerWizard.Data.BlockConnector(block, "out");
                block.Outputs.Add(connector);
                IPWMeasurementPoint point = ((IPWBlockConnector)connector).MeasurementPoint;
                // Single fails the test unless exactly one available method type is named
                // AC1PhaseMM.
                point.CreateMeasurementMethod(setup.MeasurementMethodFactory.GetAvailableMeasurementMethodInfo().Single(i => i.MeasurementMethodType.Name == "AC1PhaseMM"), setup.PowerWizardHardwareManager);
                point.MeasurementMethod.CreateConfigSetup(point.MeasurementMethod.PossibleConfigSetups.First());
                IPWConfigSetupInfo info = point.MeasurementMethod.ConfigSetup.ConfigSetupInfo;
                // Takes the first free voltage channel and the first free current channel for
                // phase 1.
                info.SetChannel((IPWVoltageChannel)setup.PowerWizardHardwareManager.GetAvailableChannels(info, PWChannelType.Voltage, 1).First(), 1);
                info.SetChannel((IPWCurrentChannel)setup.PowerWizardHardwareManager.GetAvailableChannels(info, PWChannelType.Current, 1).First(), 1);

                using (var form = new ChannelAssignmentForm(setup))
                {
                    var list = Host.Field<ListView>(form, "lvChannelAssignment");
                    var texts = list.Items.Cast<ListViewItem>().SelectMany(item => item.SubItems.Cast<ListViewItem.ListViewSubItem>()).Select(x => x.Text).ToList();
                    Assert.Contains(block.Name + ".out.u", texts);
                    Assert.Contains(block.Name + ".out.i", texts);
                    // Rows: mainframe, card, then its channels.
                    Assert.Equal(new[] { "MF1", "     Power", "          I1" }, texts.Take(3));
                }
            }
        }

        [Fact]
        public void DiagramEditor_DeletesAConfirmedBlock_AndItsCycleDetector()
        {
            new Host();
            using (new Engine())
            {
                IPWSetup setup = new PowerWizardSetup();
                IPWBlock kept = AddBlock(setup), deleted = AddBlock(setup);
                var connector = new Perception.PowerWizard.Data.BlockConnector(deleted, "out");
                deleted.Outputs.Add(connector);
                IPWMeasurementPoint point = ((IPWBlockConnector)connector).MeasurementPoint;
                point.CreateMeasurementMethod(setup.MeasurementMethodFactory.GetAvailableMeasurementMethodInfo().Single(i => i.MeasurementMethodType.Name == "AC1PhaseMM"), setup.PowerWizardHardwareManager);
                IPWCycleProviderManager cycles = setup.CycleDetectorManager;
                // Uses the first available voltage-based detector. The Single assertion that
                // follows shows it is the manager's only provider.
                point.CycleProvider = cycles.CreateCycleProvider(cycles.AvailableProviders.OfType<IPWCycleDetectorConfigSetupVoltageInfo>().First());
                Assert.Single(cycles.ExistingCycleProviders);

                // Silent mode answers the confirmation with its default, OK.
                Assert.True(BlockHelper.DeleteBlock(null, deleted, setup, null));
                // Only the kept block remains, and the detector of the deleted block's point is
                // removed with it.
                Assert.Equal(new[] { kept }, setup.Diagram.Blocks);
                Assert.Empty(cycles.ExistingCycleProviders);
            }
        }

        [Fact]
        public void CycleDetectorPanel_ChangesOnlyTheHysteresisOfTheDetectorsMode()
        {
            new Host();
            using (new Engine())
            using (PowerWizardSetup setup = FromTemplate(PWTemplateType.eGrid_Mains_Load))
            {
                IPWSetup pw = setup;
                IPWMeasurementPoint mains = pw.Diagram.Blocks.Single(b => b.Name == "Mains").Outputs[0].MeasurementPoint;
                var detector = (IPWCycleDetector)mains.CycleProvider;
                // The panel shows the hysteresis of the detector's mode; a change of the other one must not reach it.
                using (new CycleDetectorSetup(detector, pw, mains))
                {
                    // In dynamic mode, the static value set next must not change the dynamic 5.
                    detector.UseHysteresisDynamic = true;
                    detector.HysteresisDynamic = 5;
                    detector.HysteresisStatic = 0.2;
                    Assert.Equal(5, detector.HysteresisDynamic);

                    // After switching to static mode, the dynamic value 7 must not change the
                    // static 0.2.
                    detector.UseHysteresisDynamic = false;
                    detector.HysteresisDynamic = 7;
                    Assert.Equal(0.2, detector.HysteresisStatic);
                }
            }
        }

        /// <summary>A setup of the template's diagram with the template's channels, as the control makes it.</summary>
        private static PowerWizardSetup FromTemplate(PWTemplateType template)
        {
            var setup = new PowerWizardSetup();
            // The diagram is created before channels are assigned, because the channels go to its
            // measurement points.
            TemplateHelper.CreateDiagram(template, setup);
            TemplateHelper.AssignChannels(template, setup);
            return setup;
        }

        private static IPWBlock AddBlock(IPWSetup setup)
        {
            IPWBlock block = setup.Diagram.CreateBlock();
            // The block is appended explicitly, so it is the last entry of Blocks.
            setup.Diagram.Blocks.Add(block);
            return block;
        }
    }
}
