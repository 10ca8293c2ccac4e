/*
 * Checks that the engine picks up simulated QuantumX modules from a hardware file and that a span
 * script action changes a channel's range. The test points the PERCEPTION_SIMULATED_HARDWARE
 * variable at a temporary XML file and starts the drivers. It waits until the engine lists the
 * modules, then connects one and pauses acquisition so its channel gets values. Next it runs the
 * span action twice through the automation process, once while paused and once while stopped, and
 * reads the resulting range back from the live preview recording. Wait polls each asynchronous
 * step, and the finally block undoes the engine, driver, variable and file in turn.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Perception.ILO.Engine;
using Perception.Interfaces;
using Perception.Managers;
using Perception.Processing;
using RecordingInterface;
using Xunit;

namespace Perception.Tests
{
    /// <summary>
    /// The drivers as the program's start hands them to the engine (DriverManager.Init, from Drivers\ beside the program),
    /// and the span script action on a channel of theirs, run as the program runs an action list.
    /// </summary>
    public class DriverTests
    {
        [Fact]
        public void Init_TheEngineListsTheQuantumXModulesOfTheHardwareFileAndAcquiresFromThem_TheSpanActionSetsTheModulesRange()
        {
            // A fresh name for each run, so runs never share or overwrite a hardware file.
            string hardware = Path.Combine(Path.GetTempPath(), "DriverTests." + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(hardware, "<SimulatedHardware><Device model=\"MX1609\" extension=\"KB\" address=\"127.0.0.2\" />" +
                "<Device model=\"MX809\" extension=\"B\" address=\"127.0.0.3\" /><Device model=\"MX471\" extension=\"C\" address=\"127.0.0.4\" /></SimulatedHardware>");
            // The variable must be set before DriverManager.Init, or the drivers do not see this
            // file.
            Environment.SetEnvironmentVariable("PERCEPTION_SIMULATED_HARDWARE", hardware);
            CtrlAcquisitionSystem engine = CtrlAcquisitionSystemFactory.Create();
            CtrlMainFrame mainframe = null;
            try
            {
                DriverManager.Init();
                Assert.True(Wait(() => new[] { "MX1609_000002", "MX809_000003", "MX471_000004" }.All(name => engine.Configuration[name] != null), 60));

                // Connect fills mainframe through the ref argument; the recorder and channel
                // lookups below read it.
                engine.Configuration["MX809_000003"].Connect("user", string.Empty, string.Empty, null, ref mainframe);
                engine.Groups.GroupAll.Pause();
                // LastValue is not public, so it is read by reflection; it stays NaN until the
                // channel has a sample.
                PropertyInfo lastValue = typeof(CtrlChannel).GetProperty("LastValue", BindingFlags.Instance | BindingFlags.NonPublic);
                CtrlChannel channel = mainframe.Recorders[1].Channels[1];
                Assert.True(Wait(() => !double.IsNaN((double)lastValue.GetValue(channel)), 10));
                // The first value must fall between 20 and 30.
                Assert.InRange((double)lastValue.GetValue(channel), 20.0, 30.0);

                // The MX809's thermocouple keeps the range within -100..1372 degrees; the next preview has the range it keeps.
                Assert.Equal(ScriptActionResult.Success, SetSpan(channel, 5000));
                // A span of 5000 is more than the range allows, so it is cut to 1372 - (-100) =
                // 1472.
                Assert.Equal(1472.0, channel.Span);
                engine.Groups.GroupAll.Stop();
                // The span is set while acquisition is stopped; the Pause after it starts the
                // preview that shows the new range.
                Assert.Equal(ScriptActionResult.Success, SetSpan(channel, 10));
                engine.Groups.GroupAll.Pause();
                // The active recording is the preview that the Pause started; the channel is found
                // in it by name.
                var preview = (IRecording)RecordingManagerFactory.Create().OpenRecordings.ActiveRecording.RecordingInterface;
                IDataSrc source = preview.Channels.Cast<IDataChannel>().Single(c => c.Name == channel.Name).get_DataSource(default(DataSourceSelect));
                IDataSegments segments = null;
                // The preview fills asynchronously, so this polls until its data has at least one
                // segment; segments keeps the last result for the read below.
                Assert.True(Wait(() => { source.Data(double.NaN, double.NaN, out object data); return (segments = (IDataSegments)data).Count > 0; }, 10));
                double from = 0, to = 0;
                segments.Cast<IDataSegment>().First().DisplayRange(ref from, ref to);
                // A span of 10 centred on 636, the middle of -100..1372, gives 631..641.
                Assert.Equal(new[] { 631.0, 641.0 }, new[] { from, to });
            }
            finally
            {
                // The next tests get an engine without these modules and their driver.
                engine.Dispose();
                // The null check covers a failure before Init created the instance.
                DriverManager.Instance?.Dispose();
                Environment.SetEnvironmentVariable("PERCEPTION_SIMULATED_HARDWARE", null);
                File.Delete(hardware);
            }
        }

        /// <summary>
        /// Builds a ChannelSpanScriptAction through its serialization constructor, with the two
        /// values a stored action list would hold. It then runs a one-action list as the program
        /// runs one and returns that run's result.
        /// </summary>
        private static ScriptActionResult SetSpan(CtrlChannel channel, double span)
        {
            var info = new SerializationInfo(typeof(ChannelSpanScriptAction), new FormatterConverter());
            // The channel is addressed as "recorder physical name.channel name".
            info.AddValue("ChannelNames", channel.Recorder.PhysicalName + "." + channel.Name);
            info.AddValue("ChannelSpan", span);
            var list = new ActionList();
            list.Actions.Add(new ChannelSpanScriptAction(info, new StreamingContext()));
            return AutomationProcess.Instance.Run(list, null, "Span");
        }

        /// <summary>
        /// Polls condition every 200 ms and returns true once it holds, or false once more than the
        /// given seconds have passed. The condition always runs at least once, and a slow condition
        /// can stretch the wait past the limit.
        /// </summary>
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
