// Stand-in for the Hbm.Api device library (simulated QuantumX system): format of a CAN signal in its message; numbered like ERawValueFormat.
namespace Hbm.Api.SensorDB.Enums
{
    public enum RawValueFormat
    {
        UnsignedInt32 = 0,
        SignedInt32 = 1,
        UnsignedInt64 = 2,
        SignedInt64 = 3,
        Float32 = 4,
        Float64 = 5
    }
}
