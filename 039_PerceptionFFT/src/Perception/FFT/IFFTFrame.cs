namespace Perception.FFT
{
    using Perception.Components;

    /// <summary>
    /// One spectrum of a time signal: its lines from MinimumFrequency on, LineSpacing apart, as
    /// the spectrum type and the value axis want them.
    /// </summary>
    public interface IFFTFrame
    {
        /// <summary>
        /// The lines in SpectrumType and YAxisStyle (decibels for Decibel and AWeighted).
        /// </summary>
        double[] Data { get; }

        int BinCount { get; }

        /// <summary>
        /// The distance of two lines in hertz.
        /// </summary>
        double LineSpacing { get; }

        double MinimumFrequency { get; }

        double MaximumFrequency { get; }

        /// <summary>
        /// The smallest finite value of Data; NaN when there is none.
        /// </summary>
        double MinimumValue { get; }

        /// <summary>
        /// The largest finite value of Data; NaN when there is none.
        /// </summary>
        double MaximumValue { get; }

        /// <summary>
        /// The frequency of MaximumValue.
        /// </summary>
        double MaximumValuePosition { get; }

        SpectrumType SpectrumType { get; set; }

        SpectralDisplayYAxisStyle YAxisStyle { get; set; }

        /// <summary>
        /// The time of the frame's first sample.
        /// </summary>
        double StartTime { get; }

        /// <summary>
        /// The pool entry whose time data the frame was taken from.
        /// </summary>
        string TimeDataSource { get; }

        bool ValidData();

        /// <summary>
        /// The line at or below the frequency, and in offset how far (0 to 1) the frequency lies
        /// towards the next line, measured on a logarithmic scale when logarithmic is set; -1
        /// outside the lines.
        /// </summary>
        int GetBinIndexAtFrequency(double frequency, out double offset, bool logarithmic);

        /// <summary>
        /// The value at the frequency, interpolated between the lines; value stays as it is
        /// outside the lines.
        /// </summary>
        void GetValueAtFrequency(double frequency, ref double value, bool logarithmic);
    }
}
