// Stand-in for the Hbm.Api device library (simulated QuantumX system): the device picks its clock itself.
namespace Hbm.Api.Common.Entities.TimeSources
{
    public class AutoTimeSource : TimeSource
    {
    }
}
