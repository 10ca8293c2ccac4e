/*
 * An xUnit collection fixture shared by every test in the Engine collection. It points the
 * acquisition engine at SimulatedHardware.xml in the application base directory, creates the
 * acquisition system, takes the formula manager and connects every configured mainframe once.
 * Dispose stops the whole group.
 */
using System;
using System.IO;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase;
using Xunit;

namespace Perception.PowerWizard.TALBEVIO.Tests
{
    /// <summary>
    /// The engine stand-in's acquisition system on SimulatedHardware.xml, its mainframe connected.
    /// </summary>
    public class Engine : IDisposable
    {
        internal readonly CtrlAcquisitionSystem System;
        internal readonly RTFormulasManager Manager;

        public Engine()
        {
            // The variable is set before Create, so the system is built from that hardware file.
            Environment.SetEnvironmentVariable("PERCEPTION_SIMULATED_HARDWARE", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SimulatedHardware.xml"));
            System = CtrlAcquisitionSystemFactory.Create();
            // The program has the formula tables follow the mainframes before it connects them.
            Manager = RTFormulasManager.Instance;
            Connect();
        }

        internal CtrlMainFrame MainFrame => System.MainFrames[1];

        internal RTFormulas Table => Manager.GetRTFormulasFromMainframe(MainFrame);

        internal void Connect()
        {
            foreach (CfgMainFrame cfg in System.Configuration)
            {
                CtrlMainFrame mf = null;
                // Connect fills mf by reference, but the value is not kept, because MainFrame
                // reads System.MainFrames instead.
                cfg.Connect("", "", "", null, ref mf);
            }
        }

        public void Dispose()
        {
            System.Groups.GroupAll.Stop();
        }
    }

    [CollectionDefinition("Engine")]
    public class EngineCollection : ICollectionFixture<Engine> { }
}
