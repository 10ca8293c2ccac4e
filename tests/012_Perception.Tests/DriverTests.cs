using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Perception.ILO.Engine;
using Perception.Managers;
using Xunit;

namespace Perception.Tests
{
    /// <summary>The drivers as the program's start hands them to the engine (DriverManager.Init, from Drivers\ beside the program).</summary>
    public class DriverTests
    {
        [Fact]
        public void Init_TheEngineListsTheQuantumXModulesOfTheHardwareFileAndAcquiresFromThem()
        {
            string hardware = Path.Combine(Path.GetTempPath(), "DriverTests." + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(hardware, "<SimulatedHardware><Device model=\"MX1609\" extension=\"KB\" address=\"127.0.0.2\" />" +
                "<Device model=\"MX809\" extension=\"B\" address=\"127.0.0.3\" /><Device model=\"MX471\" extension=\"C\" address=\"127.0.0.4\" /></SimulatedHardware>");
            Environment.SetEnvironmentVariable("PERCEPTION_SIMULATED_HARDWARE", hardware);
            CtrlAcquisitionSystem engine = CtrlAcquisitionSystemFactory.Create();
            CtrlMainFrame mainframe = null;
            try
            {
                DriverManager.Init();
                Assert.True(Wait(() => new[] { "MX1609_000002", "MX809_000003", "MX471_000004" }.All(name => engine.Configuration[name] != null), 60));

                engine.Configuration["MX809_000003"].Connect("user", string.Empty, string.Empty, null, ref mainframe);
                engine.Groups.GroupAll.Pause();
                PropertyInfo lastValue = typeof(CtrlChannel).GetProperty("LastValue", BindingFlags.Instance | BindingFlags.NonPublic);
                CtrlChannel channel = mainframe.Recorders[1].Channels[1];
                Assert.True(Wait(() => !double.IsNaN((double)lastValue.GetValue(channel)), 10));
                Assert.InRange((double)lastValue.GetValue(channel), 20.0, 30.0);
            }
            finally
            {
                engine.Groups.GroupAll.Stop();
                mainframe?.Disconnect();
                DriverManager.Instance?.Dispose();
                Environment.SetEnvironmentVariable("PERCEPTION_SIMULATED_HARDWARE", null);
                File.Delete(hardware);
            }
        }

        private static bool Wait(Func<bool> condition, int seconds)
        {
            for (DateTime start = DateTime.Now; !condition(); Thread.Sleep(200))
            {
                if (DateTime.Now - start > TimeSpan.FromSeconds(seconds))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
