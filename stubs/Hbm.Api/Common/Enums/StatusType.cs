// Stand-in for the Hbm.Api device library (simulated QuantumX system): kind of a DeviceStatus entry.
namespace Hbm.Api.Common.Enums
{
    public enum StatusType
    {
        ChannelConnected,
        ChannelOverflow,
        ChannelTeds,
        ConnectorParamBusy
    }
}
