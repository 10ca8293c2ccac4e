// Stand-in for the Hbm.Api device library (simulated QuantumX system): state of one measured value. Ok is the same state as Valid.
namespace Hbm.Api.Common.Enums
{
    public enum MeasurementValueState
    {
        Valid = 0,
        Invalid = 1,
        Ok = Valid
    }
}
