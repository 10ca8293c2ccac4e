// Stand-in for the Hbm.Api device library (simulated QuantumX system): value of a ChannelConnectedStatus; numbered like EChannelConnectedValueType.
namespace Hbm.Api.Common.Enums
{
    public enum ChannelConnectedValueType
    {
        NotSupported = -1,
        NotConnected = 0,
        IsConnected = 1
    }
}
