using System;
using Perception.ILO.Engine;
using Xunit;

namespace Perception.Controls.Engine.Tests
{
    /// <summary>
    /// The engine stand-in's acquisition system (its built-in simulated hardware) with its mainframes
    /// connected, so that its groups hold recorders and a preview or run changes the acquisition state.
    /// </summary>
    public class Engine
    {
        internal readonly CtrlAcquisitionSystem System;

        public Engine()
        {
            Environment.SetEnvironmentVariable("PERCEPTION_SIMULATED_HARDWARE", null);
            System = CtrlAcquisitionSystemFactory.Create();
            foreach (CfgMainFrame cfg in System.Configuration)
            {
                CtrlMainFrame mf = null;
                cfg.Connect("", "", "", null, ref mf);
            }
        }
    }

    [CollectionDefinition("Engine")]
    public class EngineCollection : ICollectionFixture<Engine> { }
}
