/*
 * Connection state of a channel, with -1 for devices that cannot report it.
 */
namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    public enum EChannelConnectedValueType
    {
        NotSupported     = -1,
        NotConnected     = 0,
        IsConnected      = 1
    }
}
