// Stand-in for the Hbm.Api device library (simulated QuantumX system): the entry point that finds, connects and configures devices.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.ConnectionInfos;
using Hbm.Api.Common.Entities.Problems;
using Hbm.Api.Common.Enums;
using Hbm.Api.Logging;

namespace Hbm.Api.Common
{
    public class DaqEnvironment : IDisposable
    {
        static readonly object s_lock = new object();
        static DaqEnvironment s_instance;

        DaqEnvironment()
        {
        }

        /// <summary>
        /// The one environment of the process; a new one after the last was disposed.
        /// </summary>
        public static DaqEnvironment GetInstance()
        {
            lock (s_lock)
            {
                return s_instance ?? (s_instance = new DaqEnvironment());
            }
        }

        /// <summary>
        /// The devices of the simulated network that answer now (not those restarting).
        /// </summary>
        public List<Device> Scan()
        {
            List<Device> found = SimulatedNetwork.Devices.Where(d => d.IsOnline).Cast<Device>().ToList();
            LogManager.Write(false, "Scan found " + found.Count + " device(s)");
            return found;
        }

        public bool Connect(Device device, out List<Problem> problems)
        {
            problems = new List<Problem>();
            if (!Problem.Check(device.IsOnline, problems, device.Name, "The device does not answer."))
                return false;
            device.IsConnected = true;
            LogManager.Write(false, "Connected " + device.Name);
            return true;
        }

        public void Disconnect(Device device)
        {
            device.IsConnected = false;
            LogManager.Write(false, "Disconnected " + device.Name);
        }

        /// <summary>
        /// Writes the addressing of the device, which then restarts with it. Under DHCP the device
        /// keeps its address; otherwise the address must be a loopback address (the simulated
        /// network has no other) and the mask a valid IPv4 mask.
        /// </summary>
        public bool ChangeIpAddress(Device device, bool useDhcp, string ipAddress, string subnetMask, out List<Problem> problems)
        {
            problems = new List<Problem>();
            IPAddress parsed;
            if (!Problem.Check(device.IsOnline, problems, device.Name, "The device does not answer.")
                || !useDhcp && !Problem.Check(IPAddress.TryParse(ipAddress, out parsed) && IPAddress.IsLoopback(parsed) && IPAddress.TryParse(subnetMask, out parsed),
                    problems, device.Name, "Not a loopback address with a valid subnet mask: " + ipAddress + " / " + subnetMask))
                return false;

            var connection = (StreamingConnectionInfo)device.ConnectionInfo;
            connection.NetworkConfiguration = useDhcp ? NetworkSettingsConfiguration.Automatic : NetworkSettingsConfiguration.Manual;
            if (!useDhcp)
            {
                connection.IpAddress = ipAddress;
                connection.SubnetMask = subnetMask;
            }
            device.Restart();
            return true;
        }

        /// <summary>
        /// Loads the firmware image onto each device, which then restarts with it. The image must
        /// hold its version as "Version=a.b.c.d" (in the [QuantumX.CPU] section where there is one);
        /// an older version than the device's is refused unless a downgrade is allowed.
        /// </summary>
        public bool UpdateFirmware(string imageFile, List<Device> devices, bool allowDowngrade, out Dictionary<Device, List<Problem>> problems)
        {
            problems = new Dictionary<Device, List<Problem>>();
            Version image = ReadImageVersion(imageFile);
            foreach (Device device in devices)
            {
                var list = new List<Problem>();
                problems[device] = list;
                Version current;
                if (Problem.Check(image != null, list, imageFile, "The firmware image is missing or holds no version.")
                    && Problem.Check(device.IsOnline, list, device.Name, "The device does not answer.")
                    && Problem.Check(allowDowngrade || !Version.TryParse(device.FirmwareVersion, out current) || image >= current,
                        list, device.Name, "The image " + image + " is older than the firmware " + device.FirmwareVersion + "."))
                {
                    device.FirmwareVersion = image.ToString();
                    LogManager.Write(false, "Firmware " + image + " loaded onto " + device.Name);
                    device.Restart();
                }
            }
            return problems.Values.All(p => p.Count == 0);
        }

        static Version ReadImageVersion(string imageFile)
        {
            if (string.IsNullOrEmpty(imageFile) || !File.Exists(imageFile))
                return null;
            string text = Encoding.ASCII.GetString(File.ReadAllBytes(imageFile));
            int section = text.IndexOf("[QuantumX.CPU]", StringComparison.Ordinal);
            Match match = new Regex(@"Version\s*=\s*(\d+\.\d+\.\d+\.\d+)").Match(text, Math.Max(section, 0));
            return match.Success ? new Version(match.Groups[1].Value) : null;
        }

        /// <summary>
        /// Disconnects every device; the next GetInstance creates a new environment.
        /// </summary>
        public void Dispose()
        {
            lock (s_lock)
            {
                foreach (Device device in SimulatedNetwork.Devices)
                    device.IsConnected = false;
                if (s_instance == this)
                    s_instance = null;
            }
        }
    }
}
