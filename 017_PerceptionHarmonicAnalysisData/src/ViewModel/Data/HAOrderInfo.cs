namespace Perception.HarmonicAnalysis.Data.ViewModel.Data
{
    using System;
    using Perception.HarmonicAnalysis.Data.Interfaces;

    /// <summary>
    /// One harmonic order of a trace: its amplitude as calculated (RawAmplitude) and as the value
    /// axis shows it. In technical units the raw amplitude is multiplied by the scale factor (1
    /// for amplitude, √½ for RMS); in percent it is related to the fundamental's raw amplitude;
    /// in decibel it is 20·log10 of the scaled amplitude.
    /// </summary>
    internal class HAOrderInfo : IOrderInfo
    {
        private readonly HAOrderInfo _fundamental;

        /// <param name="order">0 for DC, 1 for the fundamental.</param>
        /// <param name="frequency">The fundamental frequency; the order's frequency is order times it.</param>
        /// <param name="fundamental">The fundamental's order info; null for the fundamental itself.</param>
        public HAOrderInfo(int order, double frequency, double amplitude, double scaleFactor, HAYAxisStyle yAxisStyle, HAOrderInfo fundamental)
        {
            Order = order;
            Frequency = order * frequency;
            RawAmplitude = amplitude;
            ScaleFactor = scaleFactor;
            YAxisStyle = yAxisStyle;
            _fundamental = fundamental;
        }

        public int Order { get; }

        public double Frequency { get; }

        public double RawAmplitude { get; }

        public double ScaleFactor { get; set; }

        public HAYAxisStyle YAxisStyle { get; set; }

        public double Amplitude
        {
            get
            {
                if (YAxisStyle.IsPercentage())
                {
                    return 100.0 * RawAmplitude / (_fundamental ?? this).RawAmplitude;
                }
                if (YAxisStyle.IsDecibel())
                {
                    return 20.0 * Math.Log10(RawAmplitude * ScaleFactor);
                }
                return RawAmplitude * ScaleFactor;
            }
        }
    }
}
