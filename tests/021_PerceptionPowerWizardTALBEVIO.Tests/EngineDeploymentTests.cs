/*
 * Builds a one-point AC1PhaseMM setup by hand on the shared Engine fixture and generates its
 * formulas. It then checks how long deployment takes, which deployment reasons the mainframe's
 * formula table reports, and the generated expressions.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Perception.ILO.Engine;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Xunit;

namespace Perception.PowerWizard.TALBEVIO.Tests
{
    /// <summary>A Power Wizard setup deployed into the engine stand-in's formula table, as the wizard's deployment runs it.</summary>
    [Collection("Engine")]
    public class EngineDeploymentTests
    {
        readonly Engine E;

        public EngineDeploymentTests(Engine engine)
        {
            E = engine;
        }

        [Fact]
        public void AnAC1PhasePointDeploysInSeconds_ReportedAsTheRewrittenTable()
        {
            IPWSetup setup = new PowerWizardSetup();
            IPWBlock block = setup.Diagram.CreateBlock();
            setup.Diagram.Blocks.Add(block);
            block.Name = "Drive";
            var connector = new BlockConnector(block, "in");
            block.Inputs.Add(connector);
            IPWMeasurementPoint point = ((IPWBlockConnector)connector).MeasurementPoint;
            point.Enabled = true;
            // The method is picked by its type name. Single fails if that name is missing or
            // listed twice.
            point.CreateMeasurementMethod(setup.MeasurementMethodFactory.GetAvailableMeasurementMethodInfo().Single(i => i.MeasurementMethodType.Name == "AC1PhaseMM"),
                setup.PowerWizardHardwareManager);
            point.MeasurementMethod.CreateConfigSetup(point.MeasurementMethod.PossibleConfigSetups.First());
            IPWConfigSetupInfo info = point.MeasurementMethod.ConfigSetup.ConfigSetupInfo;
            // Slot 1 gets the first voltage channel, and then the first current channel, that the
            // manager still offers to this configuration.
            info.SetChannel((IPWVoltageChannel)setup.PowerWizardHardwareManager.GetAvailableChannels(info, PWChannelType.Voltage, 1).First(), 1);
            info.SetChannel((IPWCurrentChannel)setup.PowerWizardHardwareManager.GetAvailableChannels(info, PWChannelType.Current, 1).First(), 1);
            point.CycleProvider = setup.CycleDetectorManager.CreateCycleProvider(setup.CycleDetectorManager.AvailableProviders.OfType<IPWCycleIntervalInfo>().First());
            var reasons = new List<CtrlRTFormulaDBDeploymentReason>();
            // Every finished-deployment event is recorded, so the last entry shows the kind of the
            // most recent deployment.
            E.Table.FormulasDeploymentFinished += (s, reason, status) => reasons.Add(reason);

            var watch = Stopwatch.StartNew();
            setup.GenerateFormulas(true, false, null);
            // The whole generation must finish within 20 seconds.
            Assert.InRange(watch.Elapsed.TotalSeconds, 0, 20);
            // A full generation is reported as a file load of the table, not as formula changes.
            Assert.Equal(CtrlRTFormulaDBDeploymentReason.FileLoad, reasons.Last());
            // The instantaneous current i and its RMS value I are formulas of their own.
            Assert.Equal("I1", E.Table["Drive_in_i"].Expression);
            Assert.Empty(E.Table["Drive_in_I"].ErrorInfos.GetErrors());

            // A change of one formula is a formula change.
            E.Table["Drive_in_φ_u"].Expression = "1";
            // Editing one expression directly on the table raises a formulaChange deployment.
            Assert.Equal(CtrlRTFormulaDBDeploymentReason.formulaChange, reasons.Last());
        }
    }
}
