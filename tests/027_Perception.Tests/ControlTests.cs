using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Moq;
using Perception.Interfaces;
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
            var control = new PowerWizardUserControl(new Mock<IeDriveSetupSheet>().Object, PWTemplateType.Basic_eMachine, typeof(Perception.Sheets.eDrive.eDriveSetup));
            ((IeDriveSetupControl)control).Initialize(host.Program.Object);
            Assert.NotEqual(IntPtr.Zero, control.Handle);
            return control;
        }

        private static void Click(object owner, string handler)
        {
            owner.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, new object[] { null, EventArgs.Empty });
        }

        private static T Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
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
                var tiles = Host.Field<TableLayoutPanel>(control.canvas, "tableLayoutPanel").Controls.OfType<BlockContainer>().ToList();
                Assert.All(diagram.Blocks, b => Assert.NotNull(control.canvas.GetBlockContainerForBlock(b)));

                Click(tiles.First(t => t.Block == null && t.EfficiencyBlock == null), "btnCreateComponent_Click");
                IPWBlock added = diagram.Blocks.Last();
                Assert.Equal(3, diagram.Blocks.Count);
                BlockContainer tile = control.canvas.GetBlockContainerForBlock(added);
                Assert.NotNull(tile);

                // The user picks the new block; its properties add an output, its measurement point shown.
                control.canvas.SetActiveObjects(added, tile);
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
                Assert.Single(host.Files);

                using (var control = new PowerWizardUserControl(new Mock<IeDriveSetupSheet>().Object, PWTemplateType.Basic_Mains, typeof(Perception.Sheets.eDrive.eDriveSetup)))
                {
                    ((IeDriveSetupControl)control).Initialize(host.Program.Object);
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
                Assert.Equal(RPC_CallbackResult.RPC_BAD_PARAM, rpc.SetItem(RPC_CallBackItem.RPC_CID_COMMENT, 4));

                object strings = new StringPairs();
                Assert.Equal(RPC_CallbackResult.Ok, rpc.GetItem(RPC_CallBackItem.RPC_CID_CREATOR_CONFIG_STRINGS, ref strings));
                var keys = ((StringPairs)strings).Keys.ToList();
                Assert.Contains("Grid.out!IPWElectricalConfigSetup.VoltageSpan", keys);
            }
        }
    }
}
