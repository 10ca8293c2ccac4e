namespace Perception.Components
{
    using System;
    using System.ComponentModel;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// A frequency (vertical) or value (horizontal) cursor of a spectral display. A vertical
    /// cursor may carry a linked horizontal one that follows the active trace's value at its
    /// frequency.
    /// </summary>
    public interface ISpectralDisplayCursor : INotifyPropertyChanged, IDisposable
    {
        Color Color { get; set; }

        double Value { get; set; }

        bool Linked { get; set; }

        ISpectralDisplayCursor LinkedCursor { get; set; }

        BitmapSource Marker { get; set; }
    }
}
