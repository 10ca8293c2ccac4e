// Stand-in for the Hbm.Api device library (simulated QuantumX system): value of a ConnectorParamBusyStatus; numbered like EConnectorParamBusyValueType.
namespace Hbm.Api.Common.Enums
{
    public enum ConnectorParamBusyValueType
    {
        NotSupported = -1,
        NotBusy = 0,
        Busy = 1
    }
}
