// Stand-in for the Hbm.Api device library (simulated QuantumX system): the clock a device synchronises to.
namespace Hbm.Api.Common.Entities.TimeSources
{
    public abstract class TimeSource
    {
    }
}
