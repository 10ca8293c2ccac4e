namespace Perception.Components
{
    using System;
    using System.ComponentModel;
    using System.Drawing;

    /// <summary>
    /// The display setup of a spectral display: its axes and the colours of the frame cursor it
    /// draws on the linked time display.
    /// </summary>
    public interface ISpectralDisplaySetup : INotifyPropertyChanged, IDisposable
    {
        ISpectralDisplayXAxisSetup XScale { get; }

        ISpectralDisplayYAxisSetup YScale { get; }

        Color FrameCursorColor { get; set; }

        Color FrameCursorFullRangeColor { get; set; }
    }
}
