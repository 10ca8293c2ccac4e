/*
 * Declares the contracts for spectral data points: a public view that exposes an FFT frame, a
 * read-only observable series of doubles and its line-plot display setup, and internal contracts
 * for an indexed collection of point items, each with an amplitude and an owning trace view model.
 * All of them raise property-change notifications.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Perception.SpectralDisplay.Data.Interfaces
{
    using Perception.FFT;
    using Perception.SpectralDisplay.Data.ViewModel.LinePlot;

    public interface IDataPointsViewModel : INotifyPropertyChanged
    {
        #region Properties

        BaseLinePlotViewModel DisplaySetup { get; }

        IFFTFrame Frame { get; }

        ReadOnlyObservableCollection<double> Data { get; }

        #endregion Properties
    }

    internal interface IDataPoints : INotifyPropertyChanged
    {
        #region Properties

        ReadOnlyObservableCollection<IPointItem> Elements { get; }

        int Index { get; }

        #endregion Properties
    }

    internal interface IPointItem : INotifyPropertyChanged
    {
        #region Properties

        double Amplitude { get; }

        ISpectralDisplayTraceDataViewModel Owner { get; }

        #endregion Properties
    }
}
