// Stand-in for the Hbm.Api device library (simulated QuantumX system): a filter the device does not support; the signal passes unchanged.
namespace Hbm.Api.Common.Entities.Filters
{
    public class NotSupportedFilter : Filter
    {
        internal override double Gain(double frequency)
        {
            return 1;
        }
    }
}
