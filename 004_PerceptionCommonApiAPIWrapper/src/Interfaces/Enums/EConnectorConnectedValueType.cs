/*
 * Connection state of a connector, returned by the obsolete getConnectorConnectedStatus methods,
 * with -1 when unsupported.
 */
namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    public enum EConnectorConnectedValueType
    {
        NotSupported     = -1,
        NotConnected     = 0,
        IsConnected      = 1
    }
}
