// Stand-in for the Hbm.Api device library (simulated QuantumX system): a device on the simulated network, its settings, connection and statuses.
using System;
using System.Collections.Generic;
using System.Globalization;
using Hbm.Api.Common.Entities.Channels;
using Hbm.Api.Common.Entities.ConnectionInfos;
using Hbm.Api.Common.Entities.Connectors;
using Hbm.Api.Common.Entities.Problems;
using Hbm.Api.Common.Entities.Signals;
using Hbm.Api.Common.Entities.Statuses;
using Hbm.Api.Common.Entities.TimeSources;
using Hbm.Api.Common.Enums;
using Hbm.Api.Logging;

namespace Hbm.Api.Common.Entities
{
    public abstract class Device
    {
        /// <summary>
        /// How long a device is away from the network while it restarts.
        /// </summary>
        internal static readonly TimeSpan RestartTime = TimeSpan.FromSeconds(3);

        /// <summary>
        /// The PTP grandmaster the simulated devices synchronise to.
        /// </summary>
        const string PtpGrandmaster = "0009e5.fffe.0000fe";

        readonly string m_uniqueId;
        TimeSource m_assignedTimeSource;
        DateTime m_offlineUntil = DateTime.MinValue;

        protected Device(string model, string uniqueId, string serialNo, string name, string firmwareVersion, EthernetConnectionInfo connectionInfo)
        {
            Model = model;
            m_uniqueId = uniqueId;
            SerialNo = serialNo;
            Name = name;
            FirmwareVersion = firmwareVersion;
            ConnectionInfo = connectionInfo;
            Connectors = new List<Connector>();
            TimeSource = m_assignedTimeSource = new AutoTimeSource();
            SignalFrequency = 1;
        }

        public string GetUniqueID()
        {
            return m_uniqueId;
        }

        public string Name { get; set; }

        public string FirmwareVersion { get; internal set; }

        public string SerialNo { get; private set; }

        public string Model { get; private set; }

        public EthernetConnectionInfo ConnectionInfo { get; private set; }

        public List<Connector> Connectors { get; private set; }

        public bool IsConnected { get; internal set; }

        public DataRateDomainType DataRateDomain { get; set; }

        /// <summary>
        /// The time source chosen for the device; AssignTimeSource sends it to the device.
        /// </summary>
        public TimeSource TimeSource { get; set; }

        internal LedFlashMode LedMode { get; private set; }

        /// <summary>
        /// Frequency in Hz of the sine that the device's channels simulate.
        /// </summary>
        internal double SignalFrequency { get; set; }

        /// <summary>
        /// Offset in ns of the device clock from the PTP grandmaster.
        /// </summary>
        internal double PtpOffsetNs { get; set; }

        internal TimeSource AssignedTimeSource
        {
            get { return m_assignedTimeSource; }
        }

        /// <summary>
        /// False while the device restarts.
        /// </summary>
        internal bool IsOnline
        {
            get { return DateTime.UtcNow >= m_offlineUntil; }
        }

        /// <summary>
        /// Drops the connection; the device answers again after RestartTime.
        /// </summary>
        internal void Restart()
        {
            IsConnected = false;
            LedMode = LedFlashMode.Off;
            m_offlineUntil = DateTime.UtcNow + RestartTime;
            LogManager.Write(false, "Device " + Name + " restarts");
        }

        public bool SetDeviceName(string name, out List<Problem> problems)
        {
            problems = new List<Problem>();
            if (!Problem.Check(!string.IsNullOrWhiteSpace(name), problems, Name, "The device name must not be empty."))
                return false;
            Name = name;
            return true;
        }

        public bool FlashLed(LedFlashMode mode, out List<Problem> problems)
        {
            problems = new List<Problem>();
            if (!Problem.Check(IsOnline, problems, Name, "The device does not answer."))
                return false;
            LedMode = mode;
            LogManager.Write(false, "Device " + Name + " LED: " + mode);
            return true;
        }

        public bool AssignTimeSource(out List<Problem> problems)
        {
            problems = new List<Problem>();
            if (!CheckConnected(problems) || !Problem.Check(TimeSource != null, problems, Name, "No time source is set."))
                return false;
            m_assignedTimeSource = TimeSource;
            return true;
        }

        /// <summary>
        /// Gives the clock offset and, under PTP, the quality as
        /// "grandmaster,syncmode,timescaleflags,utcoffset,utcoffsetused,masteroffset" (offset in
        /// ns, sync mode 0 = slave of the grandmaster). Without PTP the quality is empty.
        /// </summary>
        public void GetTimeSourceQuality(out double offsetInMs, out string quality)
        {
            if (m_assignedTimeSource is PtpTimeSource)
            {
                offsetInMs = PtpOffsetNs / 1e6;
                // Only the master offset follows PtpOffsetNs. The grandmaster, sync mode,
                // time-scale flags and UTC offset fields are fixed values, whereas a real device
                // reports its own PTP state in them.
                quality = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5}", PtpGrandmaster, 0, "PTP", 37, 1, PtpOffsetNs);
            }
            else
            {
                offsetInMs = 0;
                quality = string.Empty;
            }
        }

        /// <summary>
        /// Sends the signal's settings to the device.
        /// </summary>
        public bool AssignSignal(Signal signal, out List<Problem> problems)
        {
            problems = new List<Problem>();
            // In this stub the call only checks that the device is connected and owns the signal's
            // connector, and it changes no state. The Hbm library also writes the signal's
            // settings to the hardware.
            return CheckConnected(problems) && CheckOwn(signal.Channel.Connector, problems);
        }

        /// <summary>
        /// Sends the settings of the connector's channels and signals to the device.
        /// </summary>
        public bool AssignConnector(Connector connector, out List<Problem> problems)
        {
            problems = new List<Problem>();
            // As with AssignSignal, this stub only runs the connection and ownership checks and
            // sends nothing to a device.
            return CheckConnected(problems) && CheckOwn(connector, problems);
        }

        public bool SetCanChannelActivation(List<Channel> channels, bool activated, out List<Problem> problems)
        {
            problems = new List<Problem>();
            foreach (Channel channel in channels)
            {
                CanInChannel can = channel as CanInChannel;
                if (Problem.Check(can != null && can.Connector.Device == this, problems, channel.Name, "Not a CAN channel of device " + Name + "."))
                    can.IsActivated = activated;
            }
            return problems.Count == 0;
        }

        public string GetUnit(Channel channel)
        {
            return channel.Sensor != null ? channel.Sensor.Scaling.EngineeringUnit : string.Empty;
        }

        public bool SetUnit(Channel channel, string unit, out List<Problem> problems)
        {
            problems = new List<Problem>();
            if (!Problem.Check(channel.Sensor != null, problems, channel.Name, "The channel has no sensor."))
                return false;
            channel.Sensor.Scaling.EngineeringUnit = unit;
            return true;
        }

        public List<DeviceStatus> GetDeviceStatusList(Connector connector, out List<Problem> problems)
        {
            problems = new List<Problem>();
            var statuses = new List<DeviceStatus>();
            if (CheckOwn(connector, problems))
                statuses.Add(new ConnectorParamBusyStatus(IsOnline ? ConnectorParamBusyValueType.NotBusy : ConnectorParamBusyValueType.Busy));
            return statuses;
        }

        public List<DeviceStatus> GetDeviceStatusList(Channel channel, out List<Problem> problems)
        {
            problems = new List<Problem>();
            var statuses = new List<DeviceStatus>();
            if (CheckOwn(channel.Connector, problems))
            {
                statuses.Add(new ChannelConnectedStatus(channel.HasInput ? ChannelConnectedValueType.IsConnected : ChannelConnectedValueType.NotConnected));
                statuses.Add(new ChannelOverflowStatus(channel.HasInput ? ChannelOverflowValueType.NoMeasValOverflow : ChannelOverflowValueType.MeasValOverflow));
                statuses.Add(new ChannelTedsStatus(TedsValidationValueType.TedsNotAvailable));
            }
            return statuses;
        }

        bool CheckConnected(List<Problem> problems)
        {
            return Problem.Check(IsConnected, problems, Name, "The device is not connected.");
        }

        bool CheckOwn(Connector connector, List<Problem> problems)
        {
            return Problem.Check(connector.Device == this, problems, connector.ShortLocationHint, "The connector does not belong to device " + Name + ".");
        }
    }
}
