namespace Perception.Components
{
    using System;
    using System.ComponentModel;
    using Perception.FFT;

    /// <summary>
    /// The FFT setup of a spectral display: spectrum type, window, the values derived from the
    /// layout's sample rate and frame size, and the averaging of successive frames.
    /// </summary>
    public interface ISpectralDisplaySpectralSetup : INotifyPropertyChanged, IDisposable
    {
        SpectrumType SpectrumType { get; set; }

        FFTWindow WindowType { get; set; }

        double FrequencySpan { get; set; }

        double Resolution { get; set; }

        int NumberOfLines { get; set; }

        double FrameTime { get; set; }

        bool AveragingEnabled { get; set; }

        AverageMethod Averaging { get; set; }

        double Averaging_StartTime { get; set; }

        double Averaging_EndTime { get; set; }

        /// <summary>
        /// The overlap of successive frames, a fraction below 1.
        /// </summary>
        double Averaging_Overlap { get; set; }

        int AverageFrameCount { get; set; }

        void SetDisplayLayout(ISpectralDisplayLayout layout);

        void UpdateAveragingSetup(bool AlwaysResetAverage = false);

        void UpdateAndResetAverageStartTime(double averageStartTime);

        void ResetAverage();
    }
}
