/*
 * Stores one spectrum as single-sided auto power and converts it on demand to the spectrum type
 * and y-axis style currently set. The converted lines are cached with their minimum, their maximum
 * and the frequency of the maximum. Changing the type or the style drops the cache, and the next
 * read of Data or of an extreme recalculates under the lock. Line spacing, frame time and noise
 * bandwidth are fixed at construction, and lookups by frequency interpolate between neighbouring
 * lines.
 */
namespace Perception.FFT
{
    using System;
    using Perception.Components;

    /// <summary>
    /// A spectrum kept as single-sided auto power (U² a line); Data gives it in the spectrum type
    /// and value axis asked for.
    /// </summary>
    public class FFTFrame : IFFTFrame
    {
        /// <summary>
        /// Guards the cached fields together with the type and style they were computed for.
        /// </summary>
        private readonly object m_lock = new object();
        private readonly double[] m_autoPower;
        private readonly double m_noiseBandwidth;
        private readonly double m_frameTime;
        private SpectrumType m_spectrumType;
        private SpectralDisplayYAxisStyle m_yAxisStyle;
        /// <summary>
        /// Converted lines; null means they must be computed again.
        /// </summary>
        private double[] m_data;
        private double m_minimum, m_maximum, m_maximumPosition;

        /// <param name="autoPower">The lines from FFTCalculator.AutoPower (or an average of them).</param>
        /// <param name="sampleRate">The sample rate of the time data.</param>
        /// <param name="window">The window the frame was weighted with.</param>
        public FFTFrame(double[] autoPower, double sampleRate, FFTWindow window, double startTime, string timeDataSource,
            SpectrumType spectrumType, SpectralDisplayYAxisStyle yAxisStyle)
        {
            m_autoPower = autoPower ?? new double[0];
            // The frame had twice as many samples as there are lines. E.g. 512 lines of 1 kHz data
            // give 1024 samples, a spacing of about 0.977 Hz and a frame time of 1.024 s.
            int frameSize = 2 * m_autoPower.Length;
            LineSpacing = frameSize > 0 ? sampleRate / frameSize : double.NaN;
            m_frameTime = frameSize / sampleRate;
            // The noise bandwidth of the same window at the full frame size scales the three
            // density spectra.
            m_noiseBandwidth = frameSize > 1 ? FFTCalculator.NoiseBandwidth(FFTCalculator.GetWindow(window, frameSize), sampleRate) : double.NaN;
            StartTime = startTime;
            TimeDataSource = timeDataSource;
            m_spectrumType = spectrumType;
            m_yAxisStyle = yAxisStyle;
        }

        public double[] Data
        {
            get
            {
                lock (m_lock)
                {
                    EnsureCalculated();
                    // Returns the cached array itself, which stays current until a type or style
                    // change drops it.
                    return m_data;
                }
            }
        }

        public int BinCount => m_autoPower.Length;

        public double LineSpacing { get; }

        public double MinimumFrequency => BinCount > 0 ? 0.0 : double.NaN;

        /// <summary>
        /// Line k lies at k * LineSpacing, so the last of 512 lines at 0.977 Hz spacing lies at
        /// about 499 Hz.
        /// </summary>
        public double MaximumFrequency => BinCount > 0 ? (BinCount - 1) * LineSpacing : double.NaN;

        public double MinimumValue
        {
            get
            {
                lock (m_lock)
                {
                    EnsureCalculated();
                    return m_minimum;
                }
            }
        }

        public double MaximumValue
        {
            get
            {
                lock (m_lock)
                {
                    EnsureCalculated();
                    return m_maximum;
                }
            }
        }

        public double MaximumValuePosition
        {
            get
            {
                lock (m_lock)
                {
                    EnsureCalculated();
                    return m_maximumPosition;
                }
            }
        }

        public SpectrumType SpectrumType
        {
            get { return m_spectrumType; }
            set
            {
                lock (m_lock)
                {
                    if (m_spectrumType != value)
                    {
                        m_spectrumType = value;
                        // Dropping the cache makes the next read convert again for the new type;
                        // assigning the same value keeps the cache.
                        m_data = null;
                    }
                }
            }
        }

        public SpectralDisplayYAxisStyle YAxisStyle
        {
            get { return m_yAxisStyle; }
            set
            {
                lock (m_lock)
                {
                    if (m_yAxisStyle != value)
                    {
                        m_yAxisStyle = value;
                        m_data = null;
                    }
                }
            }
        }

        public double StartTime { get; }

        public string TimeDataSource { get; }

        /// <summary>
        /// The single-sided auto power the frame was made from.
        /// </summary>
        public double[] AutoPower => m_autoPower;

        public bool ValidData()
        {
            // MaximumValue is NaN when no line converts to a finite value, e.g. in decibels when
            // every line is 0; reading it also fills the cache.
            return BinCount > 0 && !double.IsNaN(LineSpacing) && !double.IsNaN(MaximumValue);
        }

        public int GetBinIndexAtFrequency(double frequency, out double offset, bool logarithmic)
        {
            offset = 0;
            // Frequencies below 0 or above the last line give -1, and the offset stays 0.
            if (BinCount == 0 || double.IsNaN(frequency) || frequency < 0 || frequency > MaximumFrequency)
            {
                return -1;
            }
            int index = Math.Min(BinCount - 1, (int)Math.Floor(frequency / LineSpacing));
            double low = index * LineSpacing;
            // The last line has no neighbour above, so its offset stays 0.
            if (index < BinCount - 1 && frequency > low)
            {
                // Line 0 lies at 0 Hz, where a logarithmic scale has no place: linear there.
                offset = logarithmic && index > 0
                    ? Math.Log10(frequency / low) / Math.Log10((index + 1) / (double)index)
                    : (frequency - low) / LineSpacing;
            }
            return index;
        }

        public void GetValueAtFrequency(double frequency, ref double value, bool logarithmic)
        {
            int index = GetBinIndexAtFrequency(frequency, out double offset, logarithmic);
            if (index < 0)
            {
                // Out of range leaves value as the caller passed it in.
                return;
            }
            var data = Data;
            // Interpolates linearly toward the next line. Offset is non-zero only below the last
            // line, so index + 1 stays in range.
            value = offset != 0 ? data[index] + (data[index + 1] - data[index]) * offset : data[index];
        }

        /// <summary>
        /// Calculates the data when the frame has none (called under the lock).
        /// </summary>
        private void EnsureCalculated()
        {
            if (m_data == null)
            {
                Calculate();
            }
        }

        private void Calculate()
        {
            var data = new double[m_autoPower.Length];
            double minimum = double.NaN, maximum = double.NaN, position = double.NaN;
            // Both decibel styles take the logarithm; A-weighting then adds its correction line by
            // line.
            bool decibel = m_yAxisStyle == SpectralDisplayYAxisStyle.Decibel || m_yAxisStyle == SpectralDisplayYAxisStyle.AWeighted;
            for (int k = 0; k < data.Length; k++)
            {
                double value = Convert(m_autoPower[k], k == 0);
                if (decibel)
                {
                    // Power quantities take 10·log10 and amplitude quantities 20·log10, so one
                    // signal shows the same dB either way. Auto power 0.5 U² gives −3.01 dB, and
                    // its linear value √0.5 ≈ 0.707 U also gives −3.01 dB.
                    value = (IsPower(m_spectrumType) ? 10.0 : 20.0) * Math.Log10(value);
                    if (m_yAxisStyle == SpectralDisplayYAxisStyle.AWeighted)
                    {
                        // The line at 0 Hz gets minus infinity from AWeighting and so drops out of
                        // the extremes.
                        value += AWeighting(k * LineSpacing);
                    }
                }
                data[k] = value;
                // NaN and infinite lines, such as the dB of 0, stay in the data but are left out
                // of the extremes. The extremes stay NaN when every line is left out.
                if (!double.IsNaN(value) && !double.IsInfinity(value))
                {
                    if (double.IsNaN(minimum) || value < minimum)
                    {
                        minimum = value;
                    }
                    if (double.IsNaN(maximum) || value > maximum)
                    {
                        maximum = value;
                        position = k * LineSpacing;
                    }
                }
            }
            m_data = data;
            m_minimum = minimum;
            m_maximum = maximum;
            m_maximumPosition = position;
        }

        private double Convert(double autoPower, bool dc)
        {
            switch (m_spectrumType)
            {
                // E.g. auto power 0.5 U² on a line above 0 Hz gives a peak of √(2 · 0.5) = 1 U.
                case SpectrumType.FFT_Spectrum:
                    // The peak of a sine is √2 times its RMS value; the constant of line 0 has no peak.
                    return Math.Sqrt(dc ? autoPower : 2.0 * autoPower);
                case SpectrumType.Linear_Spectrum:
                    return Math.Sqrt(autoPower);
                case SpectrumType.PowerDensity_Spectrum:
                    // Dividing by the noise bandwidth turns power per line into power per hertz;
                    // energy density multiplies that by the frame time as well.
                    return autoPower / m_noiseBandwidth;
                case SpectrumType.EnergyDensity_Spectrum:
                    return autoPower / m_noiseBandwidth * m_frameTime;
                case SpectrumType.RootHertz_Spectrum:
                    return Math.Sqrt(autoPower / m_noiseBandwidth);
                default:
                    return autoPower;
            }
        }

        private static bool IsPower(SpectrumType type)
        {
            return type == SpectrumType.AutoPower_Spectrum || type == SpectrumType.PowerDensity_Spectrum || type == SpectrumType.EnergyDensity_Spectrum;
        }

        /// <summary>
        /// The A weighting of IEC 61672 in dB at the frequency (0 dB at 1 kHz).
        /// </summary>
        internal static double AWeighting(double frequency)
        {
            double f2 = frequency * frequency;
            // Applies the standard pole frequencies 20.6, 107.7, 737.9 and 12194 Hz; the added 2
            // dB brings the curve to about 0 dB at 1 kHz.
            double ra = 12194.0 * 12194.0 * f2 * f2 /
                ((f2 + 20.6 * 20.6) * Math.Sqrt((f2 + 107.7 * 107.7) * (f2 + 737.9 * 737.9)) * (f2 + 12194.0 * 12194.0));
            return 20.0 * Math.Log10(ra) + 2.0;
        }
    }
}
