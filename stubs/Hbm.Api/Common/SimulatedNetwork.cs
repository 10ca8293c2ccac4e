// Stand-in for the Hbm.Api device library (simulated QuantumX system): the reader of the simulated-hardware file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Hbm.Api.Common.Entities.Channels;
using Hbm.Api.Common.Entities.ConnectionInfos;
using Hbm.Api.Common.Entities.Connectors;
using Hbm.Api.Common.Entities.Filters;
using Hbm.Api.Common.Entities.Signals;
using Hbm.Api.Common.Enums;
using Hbm.Api.Logging;
using Hbm.Api.QuantumX;
using Hbm.Api.QuantumX.Connectors;
using Hbm.Api.QuantumX.Signals;
using Hbm.Api.SensorDB.Entities;
using Hbm.Api.SensorDB.Entities.Sensors;

namespace Hbm.Api.Common
{
    /// <summary>
    /// The QuantumX modules on the simulated network, read once per process from the
    /// simulated-hardware file: the path in the environment variable PERCEPTION_SIMULATED_HARDWARE,
    /// else SimulatedHardware.xml in the application's base folder. Without either file a built-in
    /// system is used (DefaultSystem below). Each &lt;Device&gt; child of the root
    /// &lt;SimulatedHardware&gt; is one module; all attributes are optional:
    /// - model: MX471 (CAN bus module), MX809 or MX1609 (thermocouple modules); any other model is a
    ///   voltage module. Default MX840B.
    /// - extension: the label suffix, e.g. B, C, KB, TB (the module label is model + extension).
    ///   Default B.
    /// - address: the module's IPv4 address; loopback only (127.x.x.x), a device with any other
    ///   address is left out. Default 127.0.0.n, n = 2 + the device's position.
    /// - subnetMask (default 255.0.0.0), port (default 5001), dhcp (true/false, default false).
    /// - uuid: 12 hex digits (MAC address); default 0009E5 followed by the last three address bytes.
    /// - serial (default the uuid), name (default model_ + last six uuid digits).
    /// - firmware: four-part firmware version, default 5.0.2.20; hardware (default 2.0);
    ///   revision (default 1).
    /// - connectors: number of connectors; default 4 (MX471), 8 (MX809), 16 (MX1609), else 8.
    /// - channels: CAN signals per connector of an MX471, default 2.
    /// - thermocouple: type letter of the thermocouples; default T when the extension starts with
    ///   T, else K.
    /// - unplugged: comma-separated connector numbers (from 1) with no sensor plugged in.
    /// - frequency: frequency in Hz of the simulated sine on every channel, default 1.
    /// - dataRateDomain: Classic, Decimal or Binary, default Decimal.
    /// - ptpOffset: offset in ns from the PTP grandmaster once PTP is assigned, default 150.
    /// Analog channels are sampled synchronously at 100 /s by default, with a 10 Hz Bessel filter;
    /// CAN signals arrive asynchronously, one message every 10 ms.
    /// </summary>
    internal static class SimulatedNetwork
    {
        const string DefaultSystem =
            "<SimulatedHardware>" +
            "<Device model='MX1609' extension='KB' address='127.0.0.2' />" +
            "<Device model='MX809' extension='B' address='127.0.0.3' />" +
            "<Device model='MX471' extension='C' address='127.0.0.4' />" +
            "</SimulatedHardware>";

        static readonly object s_lock = new object();
        static List<QuantumXDevice> s_devices;

        internal static List<QuantumXDevice> Devices
        {
            get
            {
                lock (s_lock)
                {
                    return s_devices ?? (s_devices = Load());
                }
            }
        }

        static List<QuantumXDevice> Load()
        {
            string path = Environment.GetEnvironmentVariable("PERCEPTION_SIMULATED_HARDWARE");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SimulatedHardware.xml");
            XElement root = File.Exists(path) ? XDocument.Load(path).Root : XElement.Parse(DefaultSystem);
            LogManager.Write(false, "Simulated hardware: " + (File.Exists(path) ? path : "built-in system"));

            var devices = new List<QuantumXDevice>();
            int position = 0;
            foreach (XElement element in root.Elements("Device"))
            {
                try
                {
                    QuantumXDevice device = Create(element, position++);
                    if (device != null)
                        devices.Add(device);
                }
                catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is OverflowException)
                {
                    LogManager.Write(true, "Simulated hardware: device left out, " + ex.Message + ": " + element);
                }
            }
            return devices;
        }

        static QuantumXDevice Create(XElement e, int position)
        {
            Func<string, string, string> attr = (name, fallback) => (string)e.Attribute(name) ?? fallback;
            string model = attr("model", "MX840B");
            string address = attr("address", "127.0.0." + (position + 2));
            IPAddress ip;
            if (!IPAddress.TryParse(address, out ip) || !IPAddress.IsLoopback(ip))
            {
                LogManager.Write(true, "Simulated hardware: device left out, the address is not a loopback address: " + e);
                return null;
            }
            byte[] bytes = ip.GetAddressBytes();
            string uuid = attr("uuid", string.Format("0009E5{0:X2}{1:X2}{2:X2}", bytes[1], bytes[2], bytes[3]));
            string extension = attr("extension", "B");
            var connection = new StreamingConnectionInfo
            {
                IpAddress = address,
                Port = int.Parse(attr("port", "5001"), CultureInfo.InvariantCulture),
                SubnetMask = attr("subnetMask", "255.0.0.0"),
                NetworkConfiguration = bool.Parse(attr("dhcp", "false")) ? NetworkSettingsConfiguration.Automatic : NetworkSettingsConfiguration.Manual
            };
            var device = new QuantumXDevice(model, extension, uuid, attr("serial", uuid), attr("name", model + "_" + uuid.Substring(6)),
                attr("firmware", "5.0.2.20"), attr("hardware", "2.0"), attr("revision", "1"), connection);
            device.DataRateDomain = (DataRateDomainType)Enum.Parse(typeof(DataRateDomainType), attr("dataRateDomain", "Decimal"), true);
            device.SignalFrequency = double.Parse(attr("frequency", "1"), CultureInfo.InvariantCulture);
            device.PtpOffsetNs = double.Parse(attr("ptpOffset", "150"), CultureInfo.InvariantCulture);

            bool can = model == "MX471";
            bool thermo = model == "MX809" || model == "MX1609";
            string thermoType = attr("thermocouple", extension.StartsWith("T", StringComparison.OrdinalIgnoreCase) ? "T" : "K");
            int connectors = int.Parse(attr("connectors", can ? "4" : model == "MX1609" ? "16" : "8"), CultureInfo.InvariantCulture);
            int canChannels = int.Parse(attr("channels", "2"), CultureInfo.InvariantCulture);
            var unplugged = new HashSet<int>(attr("unplugged", "").Split(',').Where(s => s.Trim().Length > 0)
                .Select(s => int.Parse(s, CultureInfo.InvariantCulture)));

            for (int c = 1; c <= connectors; c++)
            {
                bool plugged = !unplugged.Contains(c);
                Connector connector;
                if (can)
                {
                    connector = new QuantumXCanConnector(device, c);
                    for (int k = 1; k <= canChannels; k++)
                    {
                        var channel = new CanInChannel(connector, string.Format("CAN {0}.{1}", c, k), new CanBusSensor(0x100 + k, 0), Phase(c, k), plugged);
                        channel.Signals.Add(new Signal(channel, SynchronousMode.Asynchronous, 2500));
                        connector.Channels.Add(channel);
                    }
                }
                else
                {
                    connector = new QuantumXAnalogInConnector(device, c);
                    Sensor sensor = thermo ? (Sensor)new ThermoCoupleSensor(thermoType) : new VoltageSensor();
                    var channel = new Channel(connector, "Channel " + c, sensor, Phase(c, 1), plugged);
                    channel.Signals.Add(new QuantumXAnalogInSignal(channel, 100, new BesselFilter { Frequency = 10 }));
                    connector.Channels.Add(channel);
                }
                device.Connectors.Add(connector);
            }
            return device;
        }

        static double Phase(int connector, int channel)
        {
            return (connector + channel) * Math.PI / 8;
        }
    }
}
