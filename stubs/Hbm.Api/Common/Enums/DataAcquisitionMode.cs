// Stand-in for the Hbm.Api device library (simulated QuantumX system): how DaqMeasurement.StartDaq starts.
namespace Hbm.Api.Common.Enums
{
    public enum DataAcquisitionMode
    {
        Start = 0
    }
}
