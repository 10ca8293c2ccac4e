using System;
using System.Threading;
using Perception.ILO.Engine;
using Xunit;

namespace Perception.DataSrc.Core.Tests
{
    /// <summary>
    /// The engine stand-in's acquisition system with its mainframes connected and a preview running, so
    /// that the data pool holds the channels of the active recording (Active.mainframe.recorder.channel).
    /// </summary>
    public class Engine : IDisposable
    {
        internal const string U1 = "Active.SimGEN3i.Card 1.U1";
        internal const string Temperature = "Active.SimGEN3i.Card 2.Temperature";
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
            System.Groups.GroupAll.Pause();
            Thread.Sleep(200);
        }

        public void Dispose()
        {
            System.Groups.GroupAll.Stop();
        }
    }

    [CollectionDefinition("Engine")]
    public class EngineCollection : ICollectionFixture<Engine> { }
}
