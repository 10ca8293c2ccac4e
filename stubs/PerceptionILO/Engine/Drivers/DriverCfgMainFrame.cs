// Stand-in for the acquisition engine (Perception.ILO): a mainframe a hosted driver reported as available.
// Connecting it asks the driver for the mainframe's connection status (by the connection arguments the driver
// reported), then for the mainframe, connects it and builds the engine's mainframe from the driver's recorders and
// channels (names, enabled state, sample rate); each engine channel keeps its input range in its driver channel.
using System;
using System.Collections.Generic;
using Perception.ILO.Engine.Simulation;
using PerceptionDriver;

namespace Perception.ILO.Engine.Drivers
{
    internal class DriverCfgMainFrame : CfgMainFrame
    {
        readonly DriverHost m_Host;
        readonly string m_Arguments;

        internal DriverCfgMainFrame(CtrlAcquisitionSystem system, DriverHost host, string name, string arguments)
            : base(system, new MainframeSpec { Name = name, Type = "Driver", Address = string.Empty, Serial = string.Empty })
        {
            m_Host = host;
            m_Arguments = arguments;
        }

        internal override CtrlMainFrame CreateMainFrame()
        {
            m_Host.Monitor.GetConnectionStatus(m_Arguments, out PlazaCommunicationStatus status);
            if ((status & PlazaCommunicationStatus.PLAZACOMMSTATE_INVALID_FIRMWARE) != 0)
            {
                // The driver does not support the mainframe's firmware: the program asks the user, and it is not connected.
                CtrlAcquisitionSystem.RequestMessageBox(MessageBoxAction.UnsupportedMainframe, new object[] { Name }, new object[] { status, Name }, null);
                throw new InvalidOperationException("The driver does not support the firmware of " + Name);
            }
            m_Host.Monitor.GetMainframe(m_Arguments, out IDrvCtrlMainFrame driver);
            if (driver == null || !driver.Connect(PlazaConnectionType.PlazaConnectionTypeComputerInterface, m_Arguments,
                    Environment.UserName, Environment.MachineName, string.Empty))
                throw new InvalidOperationException("The driver could not connect " + Name);
            var spec = new MainframeSpec { Name = Name, Type = Spec.Type, Address = string.Empty, Serial = string.Empty, Driver = driver, Host = m_Host };
            string physical = null, serial = null, type = null, version = null;
            int conflict = 0;
            driver.ReadInfoSettings(ref physical, ref conflict, ref serial, ref conflict, ref type, ref conflict, ref version, ref conflict);
            spec.Type = type ?? spec.Type;
            spec.Serial = serial ?? string.Empty;
            for (int r = 0; r < driver.NumRecorders; r++)
            {
                var recorder = driver.GetRecorder(r);
                string name = null, group = null;
                bool enabled = true;
                PlazaSampleWidth width = PlazaSampleWidth.plspw32bitFloat;
                recorder.ReadCommonSettingsEx(ref name, ref conflict, ref group, ref conflict, ref enabled, ref conflict, ref width, ref conflict);
                double high = 0, low = 0;
                PlazaClockSource clock = PlazaClockSource.plcsInternal;
                int divider = 0;
                recorder.ReadTimebaseSettings(ref high, ref conflict, ref low, ref conflict, ref clock, ref conflict, ref divider, ref conflict);
                string recType = null;
                recorder.ReadInfoSettings(ref physical, ref conflict, ref serial, ref conflict, ref recType, ref conflict, ref version, ref conflict);
                var recorderSpec = new RecorderSpec
                {
                    Name = string.IsNullOrEmpty(name) ? "Recorder " + (r + 1) : name,
                    Type = recType ?? string.Empty,
                    SampleRate = high > 0 ? high : 1000,
                    SampleRates = high > 0 ? new[] { high } : new[] { 1000.0 },
                    Driver = recorder
                };
                for (int c = 0; c < recorder.NumChannels; c++)
                {
                    var channel = recorder.GetChannel(c);
                    recorderSpec.Channels.Add(new ChannelSpec { Name = channel.Name, Enabled = channel.Enabled, Signal = SignalShape.Constant, Amplitude = 0, Driver = channel });
                }
                spec.Recorders.Add(recorderSpec);
            }
            return new CtrlMainFrame(m_System, this, spec);
        }
    }
}
