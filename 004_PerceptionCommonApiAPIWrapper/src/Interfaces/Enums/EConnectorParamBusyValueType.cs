/*
 * Whether a connector's parameters are busy, with -1 when the device cannot report it.
 */
namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    public enum EConnectorParamBusyValueType
    {
        NotSupported     = -1,
        NotBusy          = 0,
        Busy             = 1
    }
}
