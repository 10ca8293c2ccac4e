// Stand-in for the Hbm.Api device library (simulated QuantumX system): the filter of an analog input signal.
using System;

namespace Hbm.Api.Common.Entities.Filters
{
    public abstract class Filter
    {
        /// <summary>
        /// Corner frequency in Hz.
        /// </summary>
        public decimal Frequency { get; set; }

        /// <summary>
        /// Amplitude gain for a sine of the given frequency: a second-order low-pass,
        /// 1 / sqrt(1 + (f/fc)^4); a corner of 0 passes everything.
        /// </summary>
        internal virtual double Gain(double frequency)
        {
            if (Frequency <= 0)
                return 1;
            double r = frequency / (double)Frequency;
            return 1 / Math.Sqrt(1 + r * r * r * r);
        }
    }
}
