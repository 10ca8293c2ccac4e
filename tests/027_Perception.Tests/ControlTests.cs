/*
 * Drives the Power Wizard control through its WinForms handlers, serialization calls, RPC handler
 * and setpoint sheets. Create builds and initializes a control and forces its handle. Click
 * invokes a private event handler by name, and Find searches the control tree depth first. Each
 * test makes a Host, then opens an Engine and the control in nested using blocks, so they are
 * disposed in reverse order. Tests that add setpoints to the shared SetpointManager singleton
 * clear it again before they leave, so later tests start empty.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Moq;
using Perception.Components;
using Perception.Interfaces;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.RPC;
using Perception.RPC_Callback;
using Perception.Sheets;
using PerceptionCommon;
using Xunit;

namespace Perception.PowerWizard.Tests
{
    /// <summary>
    /// The Power Wizard control as the eDrive sheet creates it (template, program, handle created: the
    /// template's diagram is built and the RPC handler registered), on 021 over the engine stand-in.
    /// </summary>
    [Collection("PowerWizard")]
    public class ControlTests
    {
        private static PowerWizardUserControl Create(Host host)
        {
            // Built from the Basic_eMachine template; the first test relies on this diagram having
            // exactly two blocks.
            var control = new PowerWizardUserControl(new Mock<IeDriveSetupSheet>().Object, PWTemplateType.Basic_eMachine, typeof(Perception.Sheets.eDrive.eDriveSetup));
            ((IeDriveSetupControl)control).Initialize(host.Program.Object);
            // Reading Handle creates the window handle, so this assertion both forces creation and
            // checks that it succeeded.
            Assert.NotEqual(IntPtr.Zero, control.Handle);
            return control;
        }

        private static void Click(object owner, string handler)
        {
            // The handler receives a null sender, so only handlers that ignore it can be driven
            // this way. A misspelt name makes GetMethod return null, and Invoke then fails with a
            // NullReferenceException.
            owner.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, new object[] { null, EventArgs.Empty });
        }

        private static T Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                // Depth-first and preorder: a child that is a T wins over its own descendants, and
                // the first match in Controls order is returned. The parent itself is never
                // tested, and the result is null when nothing below it is a T.
                T found = child as T ?? Find<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        [Fact]
        public void DiagramEditor_AddsABlockOnAFreeTile_AndAConnectorToIt()
        {
            var host = new Host();
            using (new Engine())
            using (PowerWizardUserControl control = Create(host))
            {
                IPWDiagram diagram = control.PowerWizardSetup.Diagram;
                Assert.Equal(2, diagram.Blocks.Count);
                // The canvas's tiles are the BlockContainer cells of its private table layout.
                var tiles = Host.Field<TableLayoutPanel>(control.canvas, "tableLayoutPanel").Controls.OfType<BlockContainer>().ToList();
                Assert.All(diagram.Blocks, b => Assert.NotNull(control.canvas.GetBlockContainerForBlock(b)));

                // The free tile is the first one holding neither a block nor an efficiency block.
                // Its create button appends the new block, which is why Last picks it up.
                Click(tiles.First(t => t.Block == null && t.EfficiencyBlock == null), "btnCreateComponent_Click");
                IPWBlock added = diagram.Blocks.Last();
                Assert.Equal(3, diagram.Blocks.Count);
                BlockContainer tile = control.canvas.GetBlockContainerForBlock(added);
                Assert.NotNull(tile);

                // The user picks the new block; its properties add an output, its measurement point shown.
                control.canvas.SetActiveObjects(added, tile);
                // The BlockProperties panel is searched inside the private properties form; the
                // panel acts on the block made active just above.
                Click(Find<BlockProperties>(Host.Field<Control>(control, "_propertiesForm")), "btnAddOutputConnector_Click");
                IPWBlockConnector output = Assert.Single(added.Outputs);
                Assert.True(output.MeasurementPoint.Enabled);
            }
        }

        [Fact]
        public void Setup_IsSavedToTheWorkbench_AndLoadedFromIt()
        {
            var host = new Host();
            using (new Engine())
            {
                var context = new StreamingContext(StreamingContextStates.All);
                using (PowerWizardUserControl control = Create(host))
                {
                    ((IeDriveSetup)control).SetComment("rig 4");
                    ((IeDriveSetupControl)control).Serialize(new SerializationInfo(typeof(object), new FormatterConverter()), context, "setup.pvwb");
                }
                // Exactly one file in the host proves the Serialize call wrote the workbench file
                // for the name it was given.
                Assert.Single(host.Files);

                // The second control uses a different template from the saved one, so the Grid and
                // Motor blocks checked below come from the loaded file.
                using (var control = new PowerWizardUserControl(new Mock<IeDriveSetupSheet>().Object, PWTemplateType.Basic_Mains, typeof(Perception.Sheets.eDrive.eDriveSetup)))
                {
                    ((IeDriveSetupControl)control).Initialize(host.Program.Object);
                    // The SerializationInfo stays empty; the test expects the setup to come back
                    // through PostLoad with the file name, called once the handle exists.
                    var info = new SerializationInfo(typeof(object), new FormatterConverter());
                    ((IeDriveSetupControl)control).Deserialize(info, context);
                    Assert.NotEqual(IntPtr.Zero, control.Handle);
                    ((IeDriveSetupControl)control).PostLoad("setup.pvwb");

                    string comment;
                    ((IeDriveSetup)control).GetComment(out comment);
                    Assert.Equal("rig 4", comment);
                    Assert.Equal(new[] { "Grid", "Motor" }, control.PowerWizardSetup.Diagram.Blocks.Select(b => b.Name));
                }
            }
        }

        [Fact]
        public void Rpc_GetsAndSetsTheCommentAndTheCreatorStrings()
        {
            var host = new Host();
            using (new Engine())
            using (PowerWizardUserControl control = Create(host))
            {
                IRPC_CallbackHandler rpc = Assert.Single(host.Rpc);
                Assert.Equal(RPC_CallbackResult.Ok, rpc.SetItem(RPC_CallBackItem.RPC_CID_COMMENT, "rig 4"));
                object comment = null;
                Assert.Equal(RPC_CallbackResult.Ok, rpc.GetItem(RPC_CallBackItem.RPC_CID_COMMENT, ref comment));
                Assert.Equal("rig 4", comment);
                // A comment that is not a string is refused with RPC_BAD_PARAM and leaves the
                // stored "rig 4" untouched.
                Assert.Equal(RPC_CallbackResult.RPC_BAD_PARAM, rpc.SetItem(RPC_CallBackItem.RPC_CID_COMMENT, 4));

                // GetItem fills the StringPairs passed by ref. Its keys look like
                // "Grid.out!IPWElectricalConfigSetup.VoltageSpan": block and connector, then
                // interface and property.
                object strings = new StringPairs();
                Assert.Equal(RPC_CallbackResult.Ok, rpc.GetItem(RPC_CallBackItem.RPC_CID_CREATOR_CONFIG_STRINGS, ref strings));
                var keys = ((StringPairs)strings).Keys.ToList();
                Assert.Contains("Grid.out!IPWElectricalConfigSetup.VoltageSpan", keys);

                // A creator string set is applied and answered OK.
                IStringPairs set = new StringPairs();
                set.SetValue("Grid.out!IPWElectricalConfigSetup.VoltageSpan", "400");
                Assert.Equal(RPC_CallbackResult.Ok, rpc.SetItem(RPC_CallBackItem.RPC_CID_CREATOR_CONFIG_STRINGS, set));
                // The string "400" arrives as the numeric VoltageSpan 400 on the config setup of
                // the first block's first output.
                Assert.Equal(400, ((IPWElectricalConfigSetup)control.PowerWizardSetup.Diagram.Blocks[0].Outputs[0].MeasurementPoint.MeasurementMethod.ConfigSetup).VoltageSpan);
            }
        }

        /// <summary>The setpoint sheet the user creates for the active item ("Create mapping").</summary>
        private static UserSheet MappingSheet(Host host, PowerWizardUserControl control)
        {
            // Clears the singleton first, so setpoints left by another test cannot reach the new
            // sheet's table or map.
            SetpointManager.Instance.RemoveAllSetpoints();
            control.CreateMappingSheet("Setpoints", " \"Grid\"", null);
            // The new sheet is appended to the host's sheet list, so it is the last entry.
            return (UserSheet)host.SheetList.Last();
        }

        private static Setpoint Setpoint(double time, double speed, double torque, double efficiency)
        {
            // Speed goes to X, torque to Y and efficiency to Z. For example, Setpoint(1.5, 1500,
            // 100, 91.5) is placed at 1500 rpm and 100 N*m with 91.5 %.
            var setpoint = new Setpoint(time, DateTime.UtcNow);
            setpoint.AddValue(new SetpointSingleValue("Motor.n", speed, "rpm"), PWSetpointValue.X);
            setpoint.AddValue(new SetpointSingleValue("Motor.M", torque, "N*m"), PWSetpointValue.Y);
            setpoint.AddValue(new SetpointSingleValue("Eff.η", efficiency, "%"), PWSetpointValue.Z);
            return setpoint;
        }

        [Fact]
        public void MappingSheet_FillsItsTableWithTheCollectedSetpoints()
        {
            var host = new Host();
            using (new Engine())
            using (PowerWizardUserControl control = Create(host))
            {
                Table table = MappingSheet(host, control).Components.OfType<SetpointTableControl>().Single().Controls.Find("efficiencyTable", true).OfType<Table>().Single();
                SetpointManager.Instance.AddSetpoint(Setpoint(1.5, 1500, 100, 91.5));
                // All cells are flattened into one list of texts, and values that are not strings
                // become null. A value shows joined to its unit, so 1500 with "rpm" reads
                // "1500rpm".
                var texts = table.dataGridView.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>()).Select(c => c.Value as string).ToList();
                Assert.Contains("Motor.n", texts);
                Assert.Contains("1500rpm", texts);
                SetpointManager.Instance.RemoveAllSetpoints();
            }
        }

        [Fact]
        public void SetpointTable_AddedToASheet_ListsTheFirstCollectedSetpoint()
        {
            // The Host is created only for the global set-up it performs; no Engine or control is
            // needed for a bare table.
            new Host();
            SetpointManager.Instance.RemoveAllSetpoints();
            // A table that the user adds to a sheet takes the setpoints as they come, without a mapping sheet's set-up.
            using (var component = new SetpointTableControl())
            {
                Table table = component.Controls.Find("efficiencyTable", true).OfType<Table>().Single();
                SetpointManager.Instance.AddSetpoint(Setpoint(1.5, 1500, 100, 91.5));
                var texts = table.dataGridView.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>()).Select(c => c.Value as string).ToList();
                Assert.Contains("1500rpm", texts);
                SetpointManager.Instance.RemoveAllSetpoints();
            }
        }

        [Fact]
        public void SetpointFile_SavedAndLoaded_KeepsTheRolesThatPlaceItOnTheMap()
        {
            var host = new Host();
            using (new Engine())
            using (PowerWizardUserControl control = Create(host))
            {
                ContourPlot map = Host.Field<ContourPlot>(MappingSheet(host, control).Components.OfType<SetpointMapControl>().Single(), "_contourPlot");
                // A leftover "{0}" would mean an axis label's placeholder was never filled with a
                // setpoint name.
                Assert.DoesNotContain("{0}", map.XAxisLabel + map.YAxisLabel + map.ZAxisLabel);
                SetpointManager.Instance.AddSetpoints(new[] { Setpoint(1, 1500, 100, 91), Setpoint(2, 3000, 50, 93) });
                foreach (var type in new[] { PWSetpointManagerOutputFileType.CSV_Matlab, PWSetpointManagerOutputFileType.XML })
                {
                    // A fresh file name for each format, so the two round trips cannot read each
                    // other's file.
                    string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".setpoints");
                    Assert.True(SetpointManager.Instance.SaveToFile(file, type));
                    Assert.True(SetpointManager.Instance.LoadFromFile(file, type));
                    File.Delete(file);
                    // Index 1 is the second setpoint, at time 2. Its X, Y and Z roles must survive
                    // both file formats.
                    IPWSetpoint loaded = SetpointManager.Instance.Setpoints[1];
                    Assert.Equal(new[] { "Motor.n", "Motor.M", "Eff.η" }, new[] { PWSetpointValue.X, PWSetpointValue.Y, PWSetpointValue.Z }.Select(r => loaded[r].Name));
                    // The map still counts two after each round trip, so loading replaces the
                    // setpoints rather than appending to them.
                    Assert.Equal(2, map.SetpointCount);
                }
                SetpointManager.Instance.RemoveAllSetpoints();
            }
        }

        [Fact]
        public void Deployment_OfAThreePhasePoint_EndsInSeconds_AndCreatesTheResultSheets_TheSpaceVectorsWithTheirXYDisplay()
        {
            var host = new Host();
            using (var engine = new Engine())
            using (PowerWizardUserControl control = Create(host))
            {
                // The grid's three phases go to the GN610B's inputs, in one batch as the template's channels go.
                IPWConfigSetupInfo info = control.PowerWizardSetup.Diagram.Blocks[0].Outputs[0].MeasurementPoint.MeasurementMethod.ConfigSetup.ConfigSetupInfo;
                // The indexing below expects the "Wmt" recorder's channels in order: three voltage
                // channels, then three current channels.
                var channels = control.PowerWizardSetup.PowerWizardHardwareManager.Channels.Where(c => c.ChannelGroup.RecorderName == "Wmt").ToList();
                // A refresh of the mainframes that an earlier batch started holds the deployment back until it ends;
                // 021's 60 s wait for deployment notices that never come would overrun the bound.
                var watch = System.Diagnostics.Stopwatch.StartNew();
                Deployer.Instance.BeginDeferDeploy();
                for (int phase = 1; phase <= 3; phase++)
                {
                    // Phase 1 takes channels[0] as voltage and channels[3] as current; phase 3
                    // takes channels[2] and channels[5].
                    info.SetChannel((IPWVoltageChannel)channels[phase - 1], phase);
                    info.SetChannel((IPWCurrentChannel)channels[phase + 2], phase);
                }
                // Ending the deferral releases the six channel changes as one deployment.
                Deployer.Instance.EndDeferDeploy();
                // Pumps the message loop until the five result sheets exist or 40 s have passed,
                // whichever comes first.
                while (host.SheetList.Count < 5 && watch.Elapsed.TotalSeconds < 40)
                    Application.DoEvents();
                Assert.InRange(watch.Elapsed.TotalSeconds, 0, 40);
                // Phase 1's current formula reads input A1.
                Assert.Equal("A1", engine.Table["Grid_out_i_1"].Expression);
                Assert.Empty(engine.Table["Grid_out_P"].ErrorInfos.GetErrors());

                Assert.Equal(new[] { "Input Signals", "CycleCheck", "Power", "SpaceVectors", "Phasors" }, host.SheetList.Select(s => s.UserName));
                // Index 3 is the "SpaceVectors" sheet named in the list above.
                var sheet = (UserSheet)host.SheetList[3];
                var xy = sheet.Components.OfType<XYDisplay>().Single();
                Assert.Same(sheet.Components.OfType<Display>().Single().ComInterface, xy.Layout.LinkedDisplay);
                var pair = Host.Field<ListView>(xy, "lvPairs").Items.Cast<ListViewItem>().Single();
                // The single pair holds the Grid.out point, then the alpha and beta current
                // formulas that form its XY trace.
                Assert.Equal(new[] { "Grid.out", "Active.RTFormulas.MF1_Formulas.Grid_out_i_alpha", "Active.RTFormulas.MF1_Formulas.Grid_out_i_beta" }, pair.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(i => i.Text));
            }
        }
    }
}
