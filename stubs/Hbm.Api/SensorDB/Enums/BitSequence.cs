// Stand-in for the Hbm.Api device library (simulated QuantumX system): byte order of a CAN signal; numbered like EBitSequence.
namespace Hbm.Api.SensorDB.Enums
{
    public enum BitSequence
    {
        Intel = 0,
        Motorola = 1
    }
}
