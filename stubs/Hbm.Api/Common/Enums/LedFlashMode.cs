// Stand-in for the Hbm.Api device library (simulated QuantumX system): LED modes; numbered like the wrapper's ELedFlashMode (cast by number).
namespace Hbm.Api.Common.Enums
{
    public enum LedFlashMode
    {
        Off = 0,
        Green = 1,
        Yellow = 2,
        Red = 3,
        Flash = 4,
        Running = 5
    }
}
