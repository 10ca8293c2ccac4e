namespace Perception.Components
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// The settings of a spectral display: its layout, display setup and FFT setup.
    /// </summary>
    public interface ISpectralDisplayPropertiesModel : INotifyPropertyChanged, IDisposable
    {
        ISpectralDisplayLayout DisplayLayout { get; }

        ISpectralDisplaySetup DisplaySetup { get; }

        ISpectralDisplaySpectralSetup SpectralSetup { get; }
    }
}
