namespace Perception.Components
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// The frequency axis of a spectral display: its style and, without auto scale, its fixed
    /// range in hertz.
    /// </summary>
    public interface ISpectralDisplayXAxisSetup : INotifyPropertyChanged, IDisposable
    {
        SpectralDisplayXAxisStyle Style { get; set; }

        bool AutoScale { get; set; }

        double MaximumFrequencyFixed { get; set; }

        double MinimumFrequencyFixed { get; set; }
    }
}
