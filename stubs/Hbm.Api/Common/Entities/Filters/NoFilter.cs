// Stand-in for the Hbm.Api device library (simulated QuantumX system): no filter; the signal passes unchanged.
namespace Hbm.Api.Common.Entities.Filters
{
    public class NoFilter : Filter
    {
        internal override double Gain(double frequency)
        {
            return 1;
        }
    }
}
