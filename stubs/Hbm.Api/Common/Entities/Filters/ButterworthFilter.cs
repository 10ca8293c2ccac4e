// Stand-in for the Hbm.Api device library (simulated QuantumX system): a Butterworth low-pass filter.
namespace Hbm.Api.Common.Entities.Filters
{
    public class ButterworthFilter : Filter
    {
    }
}
