/*
 * Plain data describing a digital filter design: family, shape, order and frequency fields, with
 * no behavior.
 */
namespace Perception.Filtering
{
    public enum perFilterType
    {
        /// <summary>
        /// Starting at 1 leaves 0, the default for an unset field, matching no filter family.
        /// </summary>
        Butterworth = 1,
        Bessel,
        Chebyshev_I
    }

    public enum perFilterShape
    {
        LowPass,
        HighPass,
        BandPass,
        BandStop
    }

    public struct DigitalFilter
    {
        public perFilterType FilterType;
        public perFilterShape Shape;
        public int nOrder;
        public double dLowFreq;
        public double dLowFreqRatio;
        public double dHighFreq;
        public double dHighFreqRatio;
        public double dRp;
        public double dRs;
        public double dFs;
    }
}
