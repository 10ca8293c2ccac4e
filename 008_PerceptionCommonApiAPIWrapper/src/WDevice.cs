/*
 * Wraps one Common API device behind IDevice, logging each API access, and most of its properties
 * run under the shared API lock. Connect asks the facade to connect and, on success, builds fresh
 * status and connector collections. Disconnect drops the connectors, disconnects through the
 * facade and forgets the time source, so Connectors is null before the first successful Connect
 * and after Disconnect. The nested WConnectors creates connector wrappers on demand, keeps them by
 * index and asks the device for its live connector count each time. Status queries go to the
 * WDeviceStatus object, while the Assign and identification methods pass API objects taken from
 * the wrapper types straight to the device and log any problems it reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Hbm.Api.Common;
using Hbm.Api.Common.Entities.Connectors;
using Hbm.Api.Common.Entities.ConnectionInfos;
using Hbm.Api.Common.Enums;

using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.Interfaces.GenericInterfaces;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using Perception.CommonApi.APIWrapper.Helpers;
using Hbm.Api.Common.Entities;
using Perception.Win32.Helpers;
using Perception.Win32;
using Perception.Driver.CommonAPI.Enums;

namespace Perception.CommonApi.APIWrapper
{
    class WDevice : IDevice
    {
        protected ICommonApiFacade m_facade;

        protected Device m_device;

        private string _UniqueID;

        private IConnectors m_connectors;

        private IDeviceStatus m_status;

        private ITimeSource m_timeSource;

        public WDevice(ICommonApiFacade facade, Device device)
        {
            this.m_facade = facade;
            this.m_device = device;

            _UniqueID = this.m_device.GetUniqueID();
            Logger.LogAPICall("CALL: Device.GetUniqueID()  ", _UniqueID);
            // A status object exists from construction, so status queries work before Connect;
            // each successful Connect replaces it.
            m_status = new WDeviceStatus(this);
        }

        public virtual string Name
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    string name = string.Empty;

                    string deviceName = m_device.Name;
                    // Appending to an empty string turns a null device name into an empty string
                    // instead of returning null.
                    name += deviceName;
                    Logger.LogAPICall("GET: Device.Name =  ", deviceName);
                    return name;
                }
            }
            set
            {
                using (APILockingHelper.Lock)
                {
                    List<Hbm.Api.Common.Entities.Problems.Problem> problems = new List<Hbm.Api.Common.Entities.Problems.Problem>();

                    // The new name goes to the device through SetDeviceName and is then also
                    // written to the entity's Name property. The call's result is not used, and
                    // any problems are only logged, not thrown.
                    bool ret = apiDevice.SetDeviceName(value, out problems);
                    Logger.LogAPICall("CALL: Device.SetDeviceName() ", value);
                    Logger.LogProblems(problems);

                    m_device.Name = value;
                    Logger.LogAPICall("SET: Device.Name ", value);
                }
            }
        }

        public string FirmwareVersion
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    string firmware = m_device.FirmwareVersion;
                    Logger.LogAPICall("GET: Device.FirmwareVersion = ", firmware);
                    return firmware;
                }
            }
        }

        public ITimeSource TimeSource
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    Hbm.Api.Common.Entities.TimeSources.TimeSource timeSource = m_device.TimeSource;
                    Logger.LogAPICall("GET: Device.TimeSource = ", timeSource);
                    // Cases: with no API time source, the cached wrapper is cleared and null is
                    // returned. When nothing is cached, a PTP source gets a WPtpTimeSource and any
                    // other source a WAutoTimeSource. A wrapper already cached is kept even if the
                    // device's source type has since changed.
                    if (timeSource == null)
                    {
                        m_timeSource = null;
                    }
                    else if ((timeSource is Hbm.Api.Common.Entities.TimeSources.PtpTimeSource) && (m_timeSource == null))
                    {
                        m_timeSource = new WPtpTimeSource();
                    }
                    else if (m_timeSource == null)
                    {
                        m_timeSource = new WAutoTimeSource();
                    }
                    return m_timeSource;
                }
            }
            set
            {
                using (APILockingHelper.Lock)
                {
                    m_timeSource = value;
                    // The value must be a WTimeSource; the wrapper is cached and its API time
                    // source is handed to the device.
                    m_device.TimeSource = (value as WTimeSource).m_apiTimeSource;
                    Logger.LogAPICall("SET: Device.TimeSource = ", (value as WTimeSource).m_apiTimeSource);
                }
            }
        }

        public string SerialNumber
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    string serial = m_device.SerialNo;
                    Logger.LogAPICall("GET: Device.SerialNo = ", serial);
                    return serial;
                }
            }
        }

        public string ModuleType
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                   string model = m_device.Model;
                   Logger.LogAPICall("GET: Device.Model = ", model);
                   return model;
                }
            }
        }

        public string IpAddress
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    // Requires an Ethernet connection: for any other connection info the as-cast
                    // yields null and the IpAddress read throws.
                    var ethConnectionInfo = m_device.ConnectionInfo as EthernetConnectionInfo;
                    Logger.LogAPICall("GET: Device.ConnectionInfo = ");
                    string ip = ethConnectionInfo.IpAddress;
                    Logger.LogAPICall("GET: EthernetConnectionInfo.IpAddress= ", ip);
                    return ip;
                }
            }
            set
            {
                using (APILockingHelper.Lock)
                {
                    var ethConnectionInfo = m_device.ConnectionInfo as EthernetConnectionInfo;
                    Logger.LogAPICall("GET: Device.ConnectionInfo = ");
                    // Only the connection info entity's address is set here; the shown code sends
                    // nothing further to the device.
                    ethConnectionInfo.IpAddress = value;
                    Logger.LogAPICall("SET: EthernetConnectionInfo.IpAddress= ", value);
                }
            }
        }

        public int Port
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    var ethConnectionInfo = m_device.ConnectionInfo as EthernetConnectionInfo;
                    Logger.LogAPICall("GET: Device.ConnectionInfo = ");
                    // Has the same requirement of an Ethernet connection info as IpAddress.
                    int port = ethConnectionInfo.Port;
                    Logger.LogAPICall("GET: EthernetConnectionInfo.Port = ", port);
                    return port;
                }
            }
        }

        public string SubNetMask
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    // Requires a StreamingConnectionInfo, since the as-cast otherwise yields null
                    // and the SubnetMask read throws.
                    var tcpipConnectionInfo = m_device.ConnectionInfo as StreamingConnectionInfo;
                    Logger.LogAPICall("GET: Device.ConnectionInfo = ");
                    var tcpip = tcpipConnectionInfo.SubnetMask;
                    Logger.LogAPICall("GET: StreamingConnectionInfo.SubnetMask = ", tcpip);
                    return tcpipConnectionInfo.SubnetMask;
                }
            }
            set
            {
                using (APILockingHelper.Lock)
                {
                    // This setter casts to EthernetConnectionInfo, so it needs that type of
                    // connection info to avoid a null dereference.
                    var tcpipConnectionInfo = m_device.ConnectionInfo as EthernetConnectionInfo;
                    Logger.LogAPICall("GET: Device.ConnectionInfo = ");
                    tcpipConnectionInfo.SubnetMask = value;
                    Logger.LogAPICall("SET: EthernetConnectionInfo.SubnetMask= ", value);
                }
            }
        }

        public bool UsesDHCP
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    var tcpipConnectionInfo = m_device.ConnectionInfo as StreamingConnectionInfo;
                    Logger.LogAPICall("GET: Device.ConnectionInfo = ");
                    // A connection that is not a streaming one reads as not using DHCP; otherwise
                    // only the Automatic configuration counts as DHCP.
                    if (tcpipConnectionInfo == null) return false;
                    NetworkSettingsConfiguration networkConfiguration = tcpipConnectionInfo.NetworkConfiguration;
                    Logger.LogAPICall("GET: StreamingConnectionInfo.NetworkConfiguration = ", networkConfiguration);
                    return (networkConfiguration == NetworkSettingsConfiguration.Automatic);
                }
            }
            set
            {
                using (APILockingHelper.Lock)
                {
                    var tcpipConnectionInfo = m_device.ConnectionInfo as StreamingConnectionInfo;
                    Logger.LogAPICall("GET: Device.ConnectionInfo = ");
                    // Without streaming connection info the new value is ignored without an error.
                    if (tcpipConnectionInfo == null) return;
                    // true maps to Automatic and false to Manual, mirroring the getter.
                    NetworkSettingsConfiguration conf = value ? NetworkSettingsConfiguration.Automatic : NetworkSettingsConfiguration.Manual;
                    tcpipConnectionInfo.NetworkConfiguration = conf;
                    Logger.LogAPICall("SET: StreamingConnectionInfo.NetworkConfiguration = ", conf);
                }
            }
        }

        public string UUID
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    // Asks the device for its unique ID on every read instead of reusing the value
                    // fetched in the constructor.
                    string uuid = m_device.GetUniqueID();
                    Logger.LogAPICall("CALL: Device.GetUniqueID() ", uuid);
                    return uuid;
                }
            }
        }

        public string GateWay
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    return string.Empty;
                }
            }
            set
            {
                using (APILockingHelper.Lock)
                {
                }
            }
        }

        public string MacAddress
        {
            // Returns the same unique-ID string as UUID, taking the lock through that getter.
            get { return UUID; }
        }

        public IConnectors Connectors
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    // Null until Connect succeeds and again after Disconnect.
                    return m_connectors;
                }
            }
        }

        internal Device apiDevice
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    return m_device;
                }
            }
        }

        public int ConnectorCount
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    // Reads the live count from the device; WConnectors uses it to bound its
                    // index.
                    int count = m_device.Connectors.Count;
                    Logger.LogAPICall("GET: Device.Connectors.Count = ", count);
                    return count;
                }
            }
        }

        public bool IsConnected
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    bool ret = m_device.IsConnected;
                    Logger.LogAPICall("GET: Device.IsConnected = ", ret);
                    return ret;
                }
            }
        }

        public bool Connect()
        {
            using (APILockingHelper.Lock)
            {
                try
                {
                    List<Hbm.Api.Common.Entities.Problems.Problem> problems;
                    // A connect counts as failed when the facade returns false, and also when it
                    // returns true but reports any problem.
                    if (!m_facade.Connect(this.m_device, out problems) || problems != null && problems.Count > 0)
                    {
                        string message = "Connect failed";
                        if (problems != null && problems.Count > 0)
                        {
                            // Only the first problem's message goes into the exception text, while
                            // all problems are logged.
                            message += string.Format(": {0}", problems[0].Message);
                            Logger.LogProblems(problems);
                        }
                        percLib32.PERC_LOG(message, percLib32.PercLogCategory.Error);
                        // The COMException is logged and rethrown by the catch below. Any other
                        // exception is logged and swallowed, so Connect then returns false.
                        throw new COMException(message, -2130299381);
                    }
                    else
                    {
                        // A new connector collection drops every connector and channel wrapper
                        // cached in an earlier session.
                        m_status = new WDeviceStatus(this);
                        m_connectors = new WConnectors(this);
                        return true;
                    }
                }
                catch (COMException ce)
                {
                    Logger.LogException(ce);
                    throw;
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }

                return false;
            }
        }

        public void Disconnect()
        {
            using (APILockingHelper.Lock)
            {
                try
                {
                    // The connectors are dropped before the facade call, so they are gone even if
                    // it throws; the time source is cleared only if it returns. Exceptions are
                    // logged, not passed on.
                    m_connectors = null;
                    m_facade.Disconnect(m_device);
                    m_timeSource = null;
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }
            }
        }

        /// <summary>
        /// Builds a new wrapper on every call without taking the lock itself; WConnectors calls it
        /// under the lock and caches the result.
        /// </summary>
        private IConnector GetConnector(int n)
        {
            Connector connector = m_device.Connectors[n];
            Logger.LogAPICall("GET: Device.Connectors[] = ",n);
            return new WConnector(m_facade, m_device, connector);
        }

        /// <summary>
        /// Scans for devices and returns the first one whose unique ID matches the requested one (a
        /// culture-sensitive, case-sensitive comparison). It falls back to this wrapper's own
        /// device when the scan returns null or nothing matches.
        /// </summary>
        protected Device GetCurrentDevice(string requestedUniqueID)
        {
            var scanResult = m_facade.Scan();
            if (scanResult != null)
            {
                foreach (Device curdevice in scanResult)
                {
                    string uniqueID = curdevice.GetUniqueID();
                    Logger.LogAPICall("CALL: Device.GetUniqueID() = ", uniqueID);
                    if (string.Compare(uniqueID, requestedUniqueID) == 0)
                    {
                        return curdevice;
                    }
                }
            }
            return this.m_device;
        }

        /// <summary>
        /// Starts flashing the device's LED; stopIdentification below turns it off again. Problems
        /// are only logged.
        /// </summary>
        public void startIdentification()
        {
            List<Hbm.Api.Common.Entities.Problems.Problem> problems = new List<Hbm.Api.Common.Entities.Problems.Problem>();

            m_device.FlashLed(LedFlashMode.Flash, out problems);
            Logger.LogAPICall("CALL: Device.FlashLed() = ", LedFlashMode.Flash);
            Logger.LogProblems(problems);
        }

        public void stopIdentification()
        {
            List<Hbm.Api.Common.Entities.Problems.Problem> problems = new List<Hbm.Api.Common.Entities.Problems.Problem>();

            m_device.FlashLed(LedFlashMode.Off, out problems);
            Logger.LogAPICall("CALL: Device.FlashLed() = ", LedFlashMode.Off);
            Logger.LogProblems(problems);
        }

        public bool assignTimeSource()
        {
            List<Hbm.Api.Common.Entities.Problems.Problem> problems = new List<Hbm.Api.Common.Entities.Problems.Problem>();

            // Returns the API's result as is; problems are logged but do not change it.
            bool ret = m_device.AssignTimeSource(out problems);
            Logger.LogAPICall("CALL: Device.AssignTimeSource() = ");
            Logger.LogProblems(problems);
            return ret;
        }

        public bool AssignSignal(ISignal signalToAssign)
        {
            List<Hbm.Api.Common.Entities.Problems.Problem> problems = new List<Hbm.Api.Common.Entities.Problems.Problem>();
            // The signal must be a WSignal so that its API signal can be handed to the device.
            bool ret = m_device.AssignSignal((signalToAssign as WSignal).apiSignal, out problems);
            Logger.LogAPICall("CALL: Device.AssignSignal() = ");
            Logger.LogProblems(problems);
            return ret;
        }

        /// <summary>
        /// Sends the channel's sensor settings to the device with the rest of its connector.
        /// </summary>
        public void AssignSensor(IChannel channelToAssign)
        {
            List<Hbm.Api.Common.Entities.Problems.Problem> problems;
            Hbm.Api.Common.Entities.Channels.Channel channel = (channelToAssign as WChannel).apiChannel;
            // Find gives the first device connector whose channel list holds this API channel, or
            // null when none does, and that value is passed to AssignConnector as is.
            m_device.AssignConnector(m_device.Connectors.Find(c => c.Channels.Contains(channel)), out problems);
            Logger.LogAPICall("CALL: Device.AssignConnector() = ", channel.Name);
            Logger.LogProblems(problems);
        }

        public bool AssignConnector(IConnector connectorToAssign)
        {
            List<Hbm.Api.Common.Entities.Problems.Problem> problems = new List<Hbm.Api.Common.Entities.Problems.Problem>();
            WConnector wConnector = connectorToAssign as WConnector;
            // The connector must be a WConnector so that its API connector can be passed on.
            bool ret = m_device.AssignConnector(wConnector.apiConnector, out problems);
            Logger.LogAPICall("CALL: Device.AssignConnector() = ");
            Logger.LogProblems(problems);
            return ret;
        }


        public void getPtpTimeSourceQuality(out double offsetInMs, out IPtpTimeSourceQuality quality)
        {
            // quality stays null unless the device supplies non-empty tooltip text, while
            // offsetInMs always comes from the API.
            quality = null;
            string toolTipText;
            apiDevice.GetTimeSourceQuality(out offsetInMs, out toolTipText);
            Logger.LogAPICall("CALL: Device.GetTimeSourceQuality() = ", offsetInMs, toolTipText);
            if (!string.IsNullOrEmpty(toolTipText))
            {
                quality = new  WPtpTimeSourceQuality(toolTipText);
            }
        }

        public EChannelOverflowValueType getOverFlowStatus(IChannel channel)
        {
            // Delegates to the current status object, which each successful Connect replaces.
            return m_status.getChannelOverflowStatus(channel);
        }

        public EConnectorConnectedValueType getConnectorConnectedStatus(IConnector connector)
        {
            // Answers NotSupported for every connector without asking the device.
            return EConnectorConnectedValueType.NotSupported;
        }

        public EChannelConnectedValueType getChannelConnectedStatus(IChannel channel)
        {
            return m_status.getChannelConnectedStatus(channel);
        }

        public EConnectorParamBusyValueType getConnectorParamBusyStatus(IConnector connector)
        {
            return m_status.getConnectorParamBusyStatus(connector);
        }

        public ETedsValidationValueType getTedsValidationStatus(IChannel channel)
        {
            return m_status.getTedsValidationStatus(channel);
        }


        public bool SetCanChannelActivation(List<IChannel> canChannels, bool activated)
        {
            // Entries that are not WChannel are skipped. For example, 3 channels with one of
            // another type send 2 API channels, and 2 is logged as the count.
            List<Hbm.Api.Common.Entities.Channels.Channel> channels = new List<Hbm.Api.Common.Entities.Channels.Channel>();    
            foreach( IChannel channel in canChannels)
            {
                var apiChannel = channel as WChannel;
                if (apiChannel != null)
                {
                    channels.Add(apiChannel.apiChannel);
                }
            }
            List<Hbm.Api.Common.Entities.Problems.Problem> problems = new List<Hbm.Api.Common.Entities.Problems.Problem>();
            bool ret = m_device.SetCanChannelActivation(channels, activated, out problems);
            Logger.LogAPICall("CALL: Device.SetCanChannelActivation() = ", activated, channels.Count);
            Logger.LogProblems(problems);
            return ret;
        }

        internal class WConnectors : IConnectors
        {
            private WDevice m_device;
            /// <summary>
            /// Connector wrappers keyed by index, created on first access and kept for the life of
            /// this collection.
            /// </summary>
            private Dictionary<int, IConnector> _connectors = new Dictionary<int, IConnector>();

            public WConnectors(WDevice dev)
            {
                this.m_device = dev;
            }

            public IConnector this[int index]
            {
                get
                {
                    using (APILockingHelper.Lock)
                    {
                        // Bounds are checked against the device's live count on every access; an
                        // out-of-range index gives null instead of throwing.
                        if (index < 0 || index >= Count) return null;
                        // Caching here means repeated access returns the same WConnector, so its
                        // channel cache lasts until the next Connect creates a new collection.
                        if (!_connectors.ContainsKey(index))
                            _connectors[index] = m_device.GetConnector(index);
                        return _connectors[index];
                    }
                }
            }

            public int Count
            {
                get
                {
                    using (APILockingHelper.Lock)
                    {
                        // Not cached: each read asks the device, and it also bounds the indexer
                        // above.
                        return m_device.ConnectorCount;
                    }
                }
            }
        }
    }
}
