namespace Perception.Components
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// The value axis of a spectral display: its style and, without auto scale, its fixed range.
    /// </summary>
    public interface ISpectralDisplayYAxisSetup : INotifyPropertyChanged, IDisposable
    {
        SpectralDisplayYAxisStyle Style { get; set; }

        bool AutoScale { get; set; }

        double MaximumValueFixed { get; set; }

        double MinimumValueFixed { get; set; }
    }
}
