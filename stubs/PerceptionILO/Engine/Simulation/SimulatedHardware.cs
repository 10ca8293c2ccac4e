// Stand-in for the acquisition engine (Perception.ILO): reads the mainframes of the simulated acquisition
// system from the simulated-hardware file.
//
// The file is the path in the environment variable PERCEPTION_SIMULATED_HARDWARE, else SimulatedHardware.xml in
// the application's base folder. Its root is <SimulatedHardware>; this engine reads its <Mainframe> children (other
// children belong to other stand-ins). When neither file exists, or it lists no mainframe, one built-in mainframe
// is used (see Default()).
//
//   <Mainframe Name="GEN3i-1"          the mainframe's name (required, unique)
//              Type="GEN3i"            the mainframe type shown in the configuration (default "GEN3i")
//              Address="127.0.0.2"     its network address; loopback only (127.x.x.x), others are ignored
//              Serial="SIM0001">       its serial number (default: derived from the name)
//     <Recorder Name="Card 1"          the recorder's name (required)
//               Type="GN610B"          the recorder type (default "GN610B")
//               PartNumber="MX1601"    a CtrlRecorderPartNumberType name (default icNPN_Unknown)
//               Options="icrcoWmt"     the installed options, CtrlRecorderOption names separated by commas (default none)
//               SampleRate="1000"      samples per second (default 1000)
//               SampleRates="100,1000,10000"  the rates the recorder offers (default 100,1000,10000,100000)
//               EventBits="16"         bits of its one event channel (default 0: no event channel)
//               TimerCounters="0">     number of timer/counter channels (default 0)
//       <Channel Name="U1"             the channel's name (required)
//                Units="V"             engineering units (default "V")
//                Span="20"             input span, full range in units (default 20)
//                Signal="Sine"         Sine, Square, Triangle, Sawtooth, Constant or Noise (default Sine)
//                Amplitude="5"         peak value in units (default 1)
//                Frequency="50"        Hz (default 50)
//                Phase="0"             degrees (default 0)
//                Offset="0"            added to every sample (default 0)
//                Enabled="true" />     whether the channel samples (default true)
//     </Recorder>
//   </Mainframe>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Perception.ILO.Engine.Simulation
{
    internal static class SimulatedHardware
    {
        internal const string EnvironmentVariable = "PERCEPTION_SIMULATED_HARDWARE";

        /// <summary>The file that describes the simulated hardware, or null when there is none.</summary>
        internal static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(EnvironmentVariable);
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SimulatedHardware.xml");
                return File.Exists(path) ? path : null;
            }
        }

        /// <summary>The mainframes of the file, or the built-in system when there is no file or no mainframe in it.</summary>
        internal static List<MainframeSpec> Read()
        {
            string path = FilePath;
            if (path != null)
            {
                var root = XDocument.Load(path).Root;
                var list = root == null ? new List<MainframeSpec>()
                    : root.Elements("Mainframe").Select(ReadMainframe).Where(m => m != null).ToList();
                if (list.Count > 0)
                    return list;
            }
            return Default();
        }

        static MainframeSpec ReadMainframe(XElement e)
        {
            string name = Text(e, "Name", null);
            string address = Text(e, "Address", "127.0.0.2");
            if (string.IsNullOrEmpty(name) || !address.StartsWith("127.", StringComparison.Ordinal))
                return null;
            var mf = new MainframeSpec
            {
                Name = name,
                Type = Text(e, "Type", "GEN3i"),
                Address = address,
                Serial = Text(e, "Serial", "SIM-" + name)
            };
            foreach (var r in e.Elements("Recorder"))
            {
                var rec = new RecorderSpec
                {
                    Name = Text(r, "Name", "Recorder " + (mf.Recorders.Count + 1)),
                    Type = Text(r, "Type", "GN610B"),
                    SampleRate = Number(r, "SampleRate", 1000),
                    EventBits = (int)Number(r, "EventBits", 0),
                    TimerCounters = (int)Number(r, "TimerCounters", 0)
                };
                Enum.TryParse(Text(r, "PartNumber", "icNPN_Unknown"), out rec.PartNumber);
                rec.Options = Text(r, "Options", "").Split(',').Select(s => s.Trim()).Where(s => s.Length > 0)
                    .Select(s => (CtrlRecorderOption)Enum.Parse(typeof(CtrlRecorderOption), s)).ToArray();
                string rates = Text(r, "SampleRates", null);
                if (rates != null)
                    rec.SampleRates = rates.Split(',').Select(s => double.Parse(s.Trim(), CultureInfo.InvariantCulture)).ToArray();
                foreach (var c in r.Elements("Channel"))
                {
                    var ch = new ChannelSpec
                    {
                        Name = Text(c, "Name", "Ch" + (rec.Channels.Count + 1)),
                        Units = Text(c, "Units", "V"),
                        Span = Number(c, "Span", 20),
                        Amplitude = Number(c, "Amplitude", 1),
                        Frequency = Number(c, "Frequency", 50),
                        Phase = Number(c, "Phase", 0),
                        Offset = Number(c, "Offset", 0),
                        Enabled = !string.Equals(Text(c, "Enabled", "true"), "false", StringComparison.OrdinalIgnoreCase)
                    };
                    Enum.TryParse(Text(c, "Signal", "Sine"), true, out ch.Signal);
                    rec.Channels.Add(ch);
                }
                mf.Recorders.Add(rec);
            }
            return mf;
        }

        /// <summary>
        /// The built-in system: one GEN3i with a voltage card (three phases and a square wave) and a current card, both
        /// power cards (Part_V1_I1_H1) with the power-measurement option.
        /// </summary>
        internal static List<MainframeSpec> Default()
        {
            var mf = new MainframeSpec { Name = "SimGEN3i", Type = "GEN3i", Address = "127.0.0.2", Serial = "SIM0001" };
            var voltage = new RecorderSpec { Name = "Card 1", Type = "GN610B", PartNumber = CtrlRecorderPartNumberType.Part_V1_I1_H1, EventBits = 16,
                Options = new[] { CtrlRecorderOption.icrcoWmt } };
            voltage.Channels.Add(new ChannelSpec { Name = "U1", Units = "V", Span = 800, Amplitude = 325, Frequency = 50, Phase = 0 });
            voltage.Channels.Add(new ChannelSpec { Name = "U2", Units = "V", Span = 800, Amplitude = 325, Frequency = 50, Phase = -120 });
            voltage.Channels.Add(new ChannelSpec { Name = "U3", Units = "V", Span = 800, Amplitude = 325, Frequency = 50, Phase = 120 });
            voltage.Channels.Add(new ChannelSpec { Name = "Sync", Units = "V", Span = 20, Amplitude = 5, Frequency = 10, Signal = SignalShape.Square });
            var current = new RecorderSpec { Name = "Card 2", Type = "GN610B", PartNumber = CtrlRecorderPartNumberType.Part_V1_I1_H1,
                Options = new[] { CtrlRecorderOption.icrcoWmt } };
            current.Channels.Add(new ChannelSpec { Name = "I1", Units = "A", Span = 40, Amplitude = 14, Frequency = 50, Phase = -30 });
            current.Channels.Add(new ChannelSpec { Name = "I2", Units = "A", Span = 40, Amplitude = 14, Frequency = 50, Phase = -150 });
            current.Channels.Add(new ChannelSpec { Name = "I3", Units = "A", Span = 40, Amplitude = 14, Frequency = 50, Phase = 90 });
            current.Channels.Add(new ChannelSpec { Name = "Temperature", Units = "°C", Span = 200, Amplitude = 0, Offset = 25, Signal = SignalShape.Constant });
            mf.Recorders.Add(voltage);
            mf.Recorders.Add(current);
            return new List<MainframeSpec> { mf };
        }

        static string Text(XElement e, string name, string fallback) => (string)e.Attribute(name) ?? fallback;

        static double Number(XElement e, string name, double fallback)
        {
            string text = (string)e.Attribute(name);
            return text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : fallback;
        }
    }

    internal enum SignalShape { Sine, Square, Triangle, Sawtooth, Constant, Noise }

    internal class MainframeSpec
    {
        internal string Name, Type, Address, Serial;
        internal readonly List<RecorderSpec> Recorders = new List<RecorderSpec>();

        /// <summary>The driver's mainframe and its host, for a mainframe a hosted driver provides (else null).</summary>
        internal PerceptionDriver.IDrvCtrlMainFrame Driver;
        internal Drivers.DriverHost Host;
    }

    internal class RecorderSpec
    {
        internal string Name, Type;
        internal CtrlRecorderPartNumberType PartNumber;
        internal CtrlRecorderOption[] Options = new CtrlRecorderOption[0];
        internal double SampleRate = 1000;
        internal double[] SampleRates = { 100, 1000, 10000, 100000 };
        internal int EventBits, TimerCounters;
        internal readonly List<ChannelSpec> Channels = new List<ChannelSpec>();

        /// <summary>The driver's recorder whose data blocks the recorder delivers (null for a simulated recorder).</summary>
        internal PerceptionDriver.IDrvCtrlRecorder Driver;
    }

    internal class ChannelSpec
    {
        internal string Name, Units = "V";
        internal double Span = 20, Amplitude = 1, Frequency = 50, Phase, Offset;
        internal SignalShape Signal;
        internal bool Enabled = true;

        /// <summary>The driver's channel that keeps the channel's input range (null for a simulated channel).</summary>
        internal PerceptionDriver.IDrvCtrlChannel Driver;

        /// <summary>The value at time t seconds after the start of the acquisition.</summary>
        internal double ValueAt(double t)
        {
            double cycles = Frequency * t + Phase / 360.0;
            double frac = cycles - Math.Floor(cycles);
            switch (Signal)
            {
                case SignalShape.Square: return Offset + (frac < 0.5 ? Amplitude : -Amplitude);
                case SignalShape.Triangle: return Offset + Amplitude * (frac < 0.5 ? 4 * frac - 1 : 3 - 4 * frac);
                case SignalShape.Sawtooth: return Offset + Amplitude * (2 * frac - 1);
                case SignalShape.Constant: return Offset + Amplitude;
                case SignalShape.Noise:
                    // A deterministic pseudo-random value per sample time, uniform in [-Amplitude, Amplitude].
                    ulong x = (ulong)BitConverter.DoubleToInt64Bits(t) * 6364136223846793005UL + 1442695040888963407UL;
                    x ^= x >> 33;
                    return Offset + Amplitude * ((x % 2000001) / 1000000.0 - 1);
                default: return Offset + Amplitude * Math.Sin(2 * Math.PI * cycles);
            }
        }
    }
}
