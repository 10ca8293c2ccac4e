// Stand-in for the Hbm.Api device library (simulated QuantumX system): whether a signal is sampled at a fixed rate; numbered like ESynchronMode.
namespace Hbm.Api.Common.Enums
{
    public enum SynchronousMode
    {
        Synchronous = 0,
        Asynchronous = 1
    }
}
