using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using System;
using System.Collections.Generic;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>Represents a device
    /// </summary>
    /// <threadsafety static="true" instance="true" />
    public interface IDevice
    {
        /// <summary>Gets whether the device is connected</summary>
        bool IsConnected { get; }

        /// <summary>Gets the firmware version</summary>
        string FirmwareVersion { get; }

        /// <summary>Gets the UUID</summary>
        string UUID { get; }

        /// <summary>Gets the module type</summary>
        string ModuleType { get; }

        /// <summary>Gets or sets the ip address</summary>
        string IpAddress { get; set; }

        /// <summary>Gets the port</summary>
        int Port { get; }

        /// <summary>Gets or sets the device name</summary>
        string Name { get; set; }

        /// <summary>Gets or sets the subnet mask</summary>
        string SubNetMask { get; set; }

        /// <summary>Gets or sets the gateway</summary>
        string GateWay { get; set; }

        /// <summary>Gets or sets whether DHCP is used</summary>
        bool UsesDHCP { get; set; }

        /// <summary>Gets the MAC address</summary>
        string MacAddress { get; }

        /// <summary>Gets the serial number</summary>
        string SerialNumber { get; }

        /// <summary>Gets the connectors</summary>
        IConnectors Connectors { get; }

        /// <summary>Gets the number of connectors</summary>
        int ConnectorCount { get; }

        /// <summary>
        /// Returns whether the connection succeeded.
        /// </summary>
        bool Connect();

        void Disconnect();

        void startIdentification();

        void stopIdentification();

        /// <summary>Gets or sets the time source</summary>
        ITimeSource TimeSource { get; set; }

        /// <summary>
        /// Applies the TimeSource property to the device; returns false on failure.
        /// </summary>
        bool assignTimeSource();

        bool AssignSignal(ISignal signalToAssign);

        void AssignSensor(IChannel channelToAssign);

        bool AssignConnector(IConnector connectorToAssign);

        /// <summary>
        /// Both values are out parameters and are set on return.
        /// </summary>
        void getPtpTimeSourceQuality(out double offsetInMs, out IPtpTimeSourceQuality quality);

        EChannelOverflowValueType getOverFlowStatus(IChannel channel);

        /// <summary>
        /// Marked obsolete as an error, so any call fails to compile; use
        /// getChannelConnectedStatus.
        /// </summary>
        [Obsolete("This method is now obsolete, please use getChannelConnectedStatus instead", true)]
        EConnectorConnectedValueType getConnectorConnectedStatus(IConnector connector);

        EChannelConnectedValueType getChannelConnectedStatus(IChannel channel);
        /// <summary>
        /// Returns
        /// EConnectorParamBusy_NotSupported if it has too few channels to support TEDS -OR- TED busy state is not supported by the FW
        /// EConnectorParamBusy_Busy        if all channels of the shared connector on QX232x/QXAC prototype are busy using TEDS
        /// EConnectorParamBusy_NotBusy      </summary>
        EConnectorParamBusyValueType getConnectorParamBusyStatus(IConnector connector);
    
        /// <summary>
        /// Returns whether TEDS still continues sending after connection test
        /// Additionally returned values:
        /// EtedsValidation_BIT_DataNotSupportedByConnector if channel exists, but doesn't support TEDS
        /// EtedsValidation_BIT_DataEmpty                   if TEDS is supported but Conn is empty (i.e. PWR is false).
        /// EtedsValidation_TedsDataParamBusy               if TEDS is supported -AND- all channels of the shared connector on QX232x/QXAC prototype running in TEDS mode
        /// </summary>
        ETedsValidationValueType getTedsValidationStatus(IChannel channel);

        /// <summary>
        /// Applies the same activation state to every channel in the list in one call.
        /// </summary>
        bool SetCanChannelActivation(List<IChannel> canChannels, bool activated);
    }
}
