using System;
using System.IO;
using Perception.RTFormulaDatabase;
using Perception.ILO.Engine;
using Xunit;

namespace Perception.PowerWizard.Tests
{
    /// <summary>The engine stand-in on 021's test hardware (a power card, a CAN bus, an MX1601), connected.</summary>
    internal sealed class Engine : IDisposable
    {
        internal readonly CtrlAcquisitionSystem System;

        internal Engine()
        {
            Environment.SetEnvironmentVariable("PERCEPTION_SIMULATED_HARDWARE", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SimulatedHardware.xml"));
            System = CtrlAcquisitionSystemFactory.Create();
            // The program has the formula tables follow the mainframes before it connects them.
            RTFormulasManager manager = RTFormulasManager.Instance;
            foreach (CfgMainFrame cfg in System.Configuration)
            {
                CtrlMainFrame mf = null;
                cfg.Connect("", "", "", null, ref mf);
            }
        }

        public void Dispose()
        {
            System.Groups.GroupAll.Stop();
        }
    }

    [CollectionDefinition("PowerWizard")]
    public class PowerWizardCollection { }
}
