// Stand-in for the Hbm.Api device library (simulated QuantumX system): a LinearPhase low-pass filter.
namespace Hbm.Api.Common.Entities.Filters
{
    public class LinearPhaseFilter : Filter
    {
    }
}
