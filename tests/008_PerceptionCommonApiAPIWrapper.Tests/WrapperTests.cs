/*
 * Tests the API wrapper against the device library's built-in modules. A class fixture owns one
 * WSystem, scans it and connects a module by its type. The tests cover channel lookup on a
 * connector and filter settings that must survive a disconnect and reconnect. They also cover the
 * logging switches, checked by running LoggingProgram as a separate mono process and then reading
 * the new call log file and the newly appended part of the device log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Driver.CommonAPI.Enums;
using Xunit;

namespace Perception.CommonApi.APIWrapper.Tests
{
    /// <summary>
    /// The wrapper over the device library's built-in system (an MX1609KB, an MX809B and an MX471C).
    /// </summary>
    public class WrapperTests : IClassFixture<WrapperTests.Modules>
    {
        public class Modules : IDisposable
        {
            /// <summary>
            /// xUnit creates the fixture once for the class, so every test shares this system,
            /// which is disposed after the last test.
            /// </summary>
            public readonly WSystem System = new WSystem();

            public IQXDevice Connected(string type)
            {
                // Single throws unless exactly one scanned device has the type, so a missing or
                // duplicated module fails the test at this point.
                var device = (IQXDevice)System.Scan().Single(d => d.ModuleType == type);
                Assert.True(device.Connect());
                return device;
            }

            public void Dispose()
            {
                System.Dispose();
            }
        }

        readonly Modules m_Modules;

        public WrapperTests(Modules modules)
        {
            m_Modules = modules;
        }

        [Fact]
        public void ChannelsOfAConnectorCanBeAskedForInAnyOrder()
        {
            IQXDevice device = m_Modules.Connected("MX471");
            try
            {
                // The second CAN channel is asked for before the first, then again through the
                // general channel lookup, so the order of requests must not change which channel
                // comes back.
                IConnector connector = device.Connectors[1];
                Assert.Equal("CAN 2.2", connector.GetCanChannel(1).Name);
                Assert.Equal("CAN 2.1", connector.GetCanChannel(0).Name);
                Assert.Equal("CAN 2.2", connector.GetChannel(1).Name);
            }
            finally
            {
                device.Disconnect();
            }
        }

        [Fact]
        public void AnAnalogSignalKeepsItsFilterKind()
        {
            IQXDevice device = m_Modules.Connected("MX809");
            try
            {
                device.Connectors[2].GetAnalogInChannel(0).AnalogInSignal.setFilter(LowpassFilterCharacteristic.LinearPhase, 2);
                device.Connectors[3].GetAnalogInChannel(0).AnalogInSignal.setFilter(LowpassFilterCharacteristic.ButterworthFir, 5);
                // Disconnecting and reconnecting between setting and reading the filters shows
                // that the settings are kept across a connection.
                device.Disconnect();
                Assert.True(device.Connect());
                IFilter linear = device.Connectors[2].GetAnalogInChannel(0).AnalogInSignal.Filter;
                Assert.Equal(LowpassFilterCharacteristic.LinearPhase, linear.Characteristic);
                Assert.Equal(2m, linear.Frequency);
                Assert.Equal(LowpassFilterCharacteristic.ButterworthFir, device.Connectors[3].GetAnalogInChannel(0).AnalogInSignal.Filter.Characteristic);
            }
            finally
            {
                device.Disconnect();
            }
        }

        [Fact]
        public void TheLoggingSwitchesStartTheDeviceLogAndTheCallLog()
        {
            string deviceLog = Path.Combine(Path.GetTempPath(), "Hbm.Api.log");
            // The device log may already hold text from earlier runs, so its length is noted and
            // only what is appended after it gets checked.
            long deviceLogLength = File.Exists(deviceLog) ? new FileInfo(deviceLog).Length : 0;
            Directory.CreateDirectory(Perception.Common.Folders.Diagnostics);
            // Call log files that already exist are recorded here, so the file the child process
            // adds can be singled out by difference.
            var before = Directory.GetFiles(Perception.Common.Folders.Diagnostics, "CommonAPICalls_*.txt");

            // Runs the wrapper in a new process under mono with the logging switches on its
            // command line; that process writes both logs.
            var process = Process.Start(new ProcessStartInfo("mono", "\"" + typeof(LoggingProgram).Assembly.Location + "\" /enablecommonapilogging:all logallcommonapicalls") { UseShellExecute = false, RedirectStandardError = true, RedirectStandardOutput = true });
            // The combined output is kept so that a non-zero exit code shows it in the assertion
            // message.
            string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
            // Waits at most 60000 ms, so a hung child fails the test instead of blocking it.
            Assert.True(process.WaitForExit(60000));
            Assert.True(process.ExitCode == 0, output);

            string callLog = Assert.Single(Directory.GetFiles(Perception.Common.Folders.Diagnostics, "CommonAPICalls_*.txt").Except(before));
            Assert.Contains("CALL: DaqEnvironment.Scan()", File.ReadAllText(callLog));
            // FileShare.ReadWrite lets the log be opened even if another process still holds it
            // open for writing.
            using (var reader = new StreamReader(new FileStream(deviceLog, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                reader.BaseStream.Seek(deviceLogLength, SeekOrigin.Begin);
                string added = reader.ReadToEnd();
                Assert.Contains("Log started (FileLog, All)", added);
                // The 3 devices match the count that LoggingProgram needs to return exit code 0.
                Assert.Contains("Scan found 3 device(s)", added);
            }
        }
    }

    /// <summary>
    /// Scans the modules once, with the logging switches the test gives on the command line.
    /// </summary>
    public static class LoggingProgram
    {
        public static int Main(string[] args)
        {
            // Returns 0 only when the scan finds exactly 3 modules; any other count returns 1,
            // which the test reports together with the process output.
            using (var system = new WSystem())
                return system.Scan().Count == 3 ? 0 : 1;
        }
    }
}
