using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using Perception.Common;
using Perception.Driver.Base;
using Perception.ILO.Engine;
using PerceptionDriver;
using Xunit;

namespace Perception.Driver.CommonAPI.Tests
{
    /// <summary>
    /// The driver's monitor as the program builds it, over the modules of SimulatedHardware.xml,
    /// hosted by the acquisition engine as DriverManager hosts it. The tests' monitor does not wait
    /// the 12 s before its first scan and reads the firmware package the test names.
    /// </summary>
    public class DriverFixture : IDisposable
    {
        public DriverFixture()
        {
            Environment.SetEnvironmentVariable("PERCEPTION_SIMULATED_HARDWARE", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SimulatedHardware.xml"));
            NotificationManager.Instance.IsPopupAllowed = false;
            Monitor = new TestMonitor();
            Events = new MonitorEvents(Monitor);
            Monitor.PollForMainframes();
            Assert.True(Events.WaitFor(() => Events.New.Count >= 13, 30), "scan");
            Engine = CtrlAcquisitionSystemFactory.Create();
            Engine.RegisterDriver(Monitor);
        }

        public TestMonitor Monitor { get; }

        public MonitorEvents Events { get; }

        public CtrlAcquisitionSystem Engine { get; }

        /// <summary>The connection arguments of the module at 127.0.0.n from the scan.</summary>
        public string Xml(int n)
        {
            return Events.New.Last(e => e.Key.Contains("<Address>127.0.0." + n + "</Address>")).Key;
        }

        /// <summary>Builds and connects the mainframe of the module at 127.0.0.n as the engine does.</summary>
        public DrvQXMainframe Connect(int n)
        {
            IDrvCtrlMainFrame mainframe;
            Monitor.GetMainframe(Xml(n), out mainframe);
            Assert.True(mainframe.Connect(PlazaConnectionType.PlazaConnectionTypeComputerInterface, Xml(n), "user", "station", string.Empty));
            return (DrvQXMainframe)mainframe;
        }

        public void Dispose()
        {
            Engine.Dispose();
        }

        /// <summary>Calls a method of the driver's settings contract, which the host reaches through COM; ref and out values come back in args.</summary>
        public static object[] Call(object target, string method, params object[] args)
        {
            MethodInfo info = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .First(m => m.Name == method && m.GetParameters().Length == args.Length);
            object result = info.Invoke(target, args);
            return info.ReturnType == typeof(void) ? args : args.Concat(new[] { result }).ToArray();
        }

        public static bool WaitFor(Func<bool> condition, int seconds)
        {
            for (var start = DateTime.Now; !condition(); Thread.Sleep(100))
            {
                if (DateTime.Now - start > TimeSpan.FromSeconds(seconds))
                    return false;
            }
            return true;
        }

        /// <summary>A firmware package holding only Images.ini with the CPU image's version.</summary>
        public static string Package(string version)
        {
            string path = Path.Combine(Path.GetTempPath(), "QuantumX_" + version + ".pEsw");
            Perception.NSS.INSSStorage root;
            Perception.NSS.INSSStream stream;
            new Perception.NSS.NSSFiles().CreateStorage(path, Perception.NSS.nssFlags.nssACCESS_READ_WRITE, out root);
            root.CreateStream("Images.ini", Perception.NSS.nssFlags.nssACCESS_READ_WRITE, out stream);
            byte[] text = System.Text.Encoding.ASCII.GetBytes("[QuantumX.CPU]\r\nVersion=" + version + "\r\n");
            int written = 0;
            stream.Write(text, text.Length, ref written);
            root.Flush();
            return path;
        }
    }

    public class TestMonitor : DrvCommonConfigurationMonitor
    {
        public string FirmwareFile;

        protected override bool ReadyForFirstScanForQXDevices => true;

        protected override string GetFirmwarePath(string NameOrAddress) => FirmwareFile ?? base.GetFirmwarePath(NameOrAddress);
    }

    /// <summary>Records the monitor's events (connection arguments and name).</summary>
    public class MonitorEvents : _IDrvConfigurationMonitorEvents
    {
        public readonly List<KeyValuePair<string, string>> New = new List<KeyValuePair<string, string>>();
        public readonly List<KeyValuePair<string, string>> Gone = new List<KeyValuePair<string, string>>();

        public MonitorEvents(object monitor)
        {
            Guid events = typeof(_IDrvConfigurationMonitorEvents).GUID;
            IConnectionPoint point;
            ((IConnectionPointContainer)monitor).FindConnectionPoint(ref events, out point);
            point.Advise(this, out _);
        }

        public void NewMainframe(string ArgumentsXML, string Name)
        {
            lock (New) New.Add(new KeyValuePair<string, string>(ArgumentsXML, Name));
        }

        public void MainframeDisconnected(string ArgumentsXML, string Name)
        {
            lock (Gone) Gone.Add(new KeyValuePair<string, string>(ArgumentsXML, Name));
        }

        public bool WaitFor(Func<bool> condition, int seconds)
        {
            return DriverFixture.WaitFor(() => { lock (New) lock (Gone) return condition(); }, seconds);
        }
    }

    [CollectionDefinition("Driver")]
    public class DriverCollection : ICollectionFixture<DriverFixture>
    {
    }
}
