// Stand-in for the Hbm.Api device library (simulated QuantumX system): a high-pass filter.
using System;

namespace Hbm.Api.Common.Entities.Filters
{
    public class HighpassFilter : Filter
    {
        /// <summary>
        /// Second-order high-pass: (f/fc)^2 / sqrt(1 + (f/fc)^4).
        /// </summary>
        internal override double Gain(double frequency)
        {
            if (Frequency <= 0)
                return 1;
            double r = frequency / (double)Frequency;
            return r * r / Math.Sqrt(1 + r * r * r * r);
        }
    }
}
