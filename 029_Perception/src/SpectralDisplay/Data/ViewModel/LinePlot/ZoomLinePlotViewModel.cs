/*
 * Zoomed line plot whose axis limits are computed on every read from the review view model's range
 * and the percentages in the model's stored zoom. The primary view uses the primary zoom and any
 * other view uses the alternate one. When the model reports a zoom change, all four limits are
 * re-notified and both scales are resized. Auto-scaling, Y averaging and advanced scaling are
 * turned off by overrides, and the trace collection is built lazily with its first trace
 * invalidated once after creation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;
using Perception.SpectralDisplay.Data.Interfaces;
using Perception.SpectralDisplay.Data.ViewModel.LinePlot.Dialogs;
using Perception.Components;
using Perception.FFT;
using Perception.Core.Extensions;
using Perception.Core.Property;
using System.ComponentModel;

using Perception.Core;



namespace Perception.SpectralDisplay.Data.ViewModel.LinePlot
{
    public class ZoomLinePlotViewModel : BaseLinePlotViewModel
    {
        /// <summary>
        /// Kept so the handler can be unhooked on disposal.
        /// </summary>
        private readonly VisualizationViewModel _viewModel;

        public ZoomLinePlotViewModel(VisualizationViewModel model) : base(model)
        {
            _viewModel = model;
            _viewModel.HookPropertyChanged(OnViewModelChanged);
        }


        protected override void DisposeInternal(Boolean disposing)
        {
            if (disposing)
            {
                _viewModel.UnhookPropertyChanged(OnViewModelChanged);

            }

            base.DisposeInternal(disposing);
        }

        public override ReadOnlyObservableCollection<ISpectralDisplayTraceDataViewModel> TraceData
        {
            get
            {
                lock (_dataLock)
                {
                    // A reset disposes both wrappers and clears them, so they are rebuilt below in
                    // the same call.
                    if (_resetData)
                    {
                        _readonlyTraces?.Dispose();
                        _traces?.Dispose();
                        _readonlyTraces = null;
                        _traces = null;
                        _resetData = false;
                    }
                    if (_traces == null)
                    {
                        _traces = new VisualizationViewModel.ZoomTraceDataViewModelCollection(
                            _model.DisplayLayout, _model.DisplaySetup, _model.SpectralSetup, _model.DisplayLayout.Traces, this);

                        _readonlyTraces =
                            new ReadOnlyObservableCollection<ISpectralDisplayTraceDataViewModel>(_traces);

                        // Synchronizes bindings on the collection's own SyncRoot rather than on
                        // _dataLock, so binding reads do not take the lock this getter holds.
                        BindingOperations.EnableCollectionSynchronization(_readonlyTraces, ((System.Collections.ICollection)_readonlyTraces).SyncRoot);
                        HighlightActiveTrace();
                        // The first trace is asked to invalidate its data with a null sender; the
                        // cast throws InvalidCastException if that item is not a
                        // ZoomTraceViewModel.
                        if (_traces.Count > 0)
                        {
                            ((ZoomTraceViewModel)_traces[0]).OnDataInvalidated( null, EventArgs.Empty);
                        }
                    }
                }
                return _readonlyTraces;
            }
        }

        public override Double MaximumAmplitude
        {
            [SuppressMessage("Performance", "CC0091:Use static method", Justification = "<Pending>")]
            get
            {
                // ViewType picks which stored zoom applies: LastZoomValue for the primary view,
                // LastAltZoomValue otherwise.
                if (ViewType == ViewType.Primary)
                {
                    // With no stored zoom, or a NaN max percentage, the full review maximum is
                    // used. Otherwise the percentage is converted within the review's current min
                    // and max using YAxisStyle, so the result follows the review range on every
                    // read.
                    return _model.LastZoomValue is null || double.IsNaN(_model.LastZoomValue.MaxAmplitudePercentage) ? 
                        _model.ReviewViewModel.MaximumAmplitude : Calculations.ConvertPercentageToAmplitude(
                            _model.LastZoomValue.MaxAmplitudePercentage, _model.ReviewViewModel.MinimumAmplitude,
                            _model.ReviewViewModel.MaximumAmplitude, YAxisStyle);
                }
                else
                {
                    return _model.LastAltZoomValue is null || double.IsNaN(_model.LastAltZoomValue.MaxAmplitudePercentage) ? _model.ReviewViewModel.MaximumAmplitude : 
                        Calculations.ConvertPercentageToAmplitude(_model.LastAltZoomValue.MaxAmplitudePercentage, _model.ReviewViewModel.MinimumAmplitude, _model.ReviewViewModel.MaximumAmplitude, YAxisStyle);
                }
            }
        }

        public override Double MinimumAmplitude
        {
            [SuppressMessage("Performance", "CC0091:Use static method", Justification = "<Pending>")]
            get
            {
                if (ViewType == ViewType.Primary)
                {
                    // Same fallback rule as MaximumAmplitude, using the minimum percentage and the
                    // review minimum.
                    return _model.LastZoomValue is null || double.IsNaN(_model.LastZoomValue.MinAmplitudePercentage) ? 
                        _model.ReviewViewModel.MinimumAmplitude : Calculations.ConvertPercentageToAmplitude(
                            _model.LastZoomValue.MinAmplitudePercentage, _model.ReviewViewModel.MinimumAmplitude,
                            _model.ReviewViewModel.MaximumAmplitude, YAxisStyle);
                }
                else
                {
                    return _model.LastAltZoomValue is null || 
                           double.IsNaN(_model.LastAltZoomValue.MinAmplitudePercentage) ? 
                            _model.ReviewViewModel.MinimumAmplitude : Calculations.ConvertPercentageToAmplitude(
                            _model.LastAltZoomValue.MinAmplitudePercentage, _model.ReviewViewModel.MinimumAmplitude, 
                            _model.ReviewViewModel.MaximumAmplitude, YAxisStyle);
                }
            }
        }
        
        public override Double MaximumFrequency
        {
            [SuppressMessage("Performance", "CC0091:Use static method", Justification = "<Pending>")]
            get
            {
                if (ViewType == ViewType.Primary)
                {
                    // Frequency limits mirror the amplitude ones, using XAxisStyle and the review
                    // frequency range instead.
                    return _model.LastZoomValue is null || double.IsNaN(_model.LastZoomValue.MaxFrequencyPercentage)
                        ? _model.ReviewViewModel.MaximumFrequency : Calculations.ConvertPercentageToFrequency(
                            _model.LastZoomValue.MaxFrequencyPercentage, _model.ReviewViewModel.MinimumFrequency,
                            _model.ReviewViewModel.MaximumFrequency, XAxisStyle);
                }
                else
                {
                    return _model.LastAltZoomValue is null || double.IsNaN(_model.LastAltZoomValue.MaxFrequencyPercentage)
                        ? _model.ReviewViewModel.MaximumFrequency : Calculations.ConvertPercentageToFrequency(
                            _model.LastAltZoomValue.MaxFrequencyPercentage, _model.ReviewViewModel.MinimumFrequency,
                            _model.ReviewViewModel.MaximumFrequency, XAxisStyle);
                }
            }
        }

        public override Double MinimumFrequency
        {
            [SuppressMessage("Performance", "CC0091:Use static method", Justification = "<Pending>")]
            get
            {
                if (ViewType == ViewType.Primary)
                {
                    // Falls back to the review minimum frequency when there is no zoom or its
                    // minimum percentage is NaN.
                    return _model.LastZoomValue is null || double.IsNaN(_model.LastZoomValue.MinFrequencyPercentage)
                         ? _model.ReviewViewModel.MinimumFrequency : Calculations.ConvertPercentageToFrequency(
                             _model.LastZoomValue.MinFrequencyPercentage, _model.ReviewViewModel.MinimumFrequency,
                             _model.ReviewViewModel.MaximumFrequency, XAxisStyle);
                }
                else
                {
                    return _model.LastAltZoomValue is null || double.IsNaN(_model.LastAltZoomValue.MinFrequencyPercentage)
                        ? _model.ReviewViewModel.MinimumFrequency : Calculations.ConvertPercentageToFrequency(
                            _model.LastAltZoomValue.MinFrequencyPercentage, _model.ReviewViewModel.MinimumFrequency, 
                            _model.ReviewViewModel.MaximumFrequency, XAxisStyle);
                }
            }
        }

        /// <summary>
        /// Has no setter and is not assigned, so it reads null. Its notification at the end of
        /// NotifyChanges marks that all four limits were refreshed.
        /// </summary>
        public Object ValuesChanged { get; }

        private void OnViewModelChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Any of these three names refreshes all limits, whichever view the zoom belongs to;
            // other names are ignored.
            switch (e.PropertyName)
            {
                case "LastZoomValue":
                case "LastAltZoomValue":
                case "ZoomValue":
                    NotifyChanges();
                    break;
            }
        }

        /// <summary>
        /// Limits are notified before the scales are resized, and ValuesChanged is raised last.
        /// </summary>
        private void NotifyChanges()
        {
            NotifyPropertyChanged(nameof(MinimumAmplitude));
            NotifyPropertyChanged(nameof(MaximumAmplitude));
            NotifyPropertyChanged(nameof(MinimumFrequency));
            NotifyPropertyChanged(nameof(MaximumFrequency));
            OnFrequencyChanged();
            OnAmplitudeChanged();
            NotifyPropertyChanged(nameof(ValuesChanged));
        }
        
        private void OnFrequencyChanged()
        {
            ResizeXScale();
        }
        
        private void OnAmplitudeChanged()
        {
            ResizeYScale();
        }

        //---- Disable Basecommands -----
        protected override Boolean GetAdvancedScaling()
        {
            // Advanced scaling is always off for the zoom view.
            return false;
        }
        public override void ClearYAxisAveragingList() { }
        /// <summary>
        /// These do nothing here, because the limits come from the stored zoom rather than from
        /// incoming frames.
        /// </summary>
        public override void UpdateAutoScaleYAxis(IFFTFrame newFrame) { }
        public override void UpdateAutoScaleXAxis(IFFTFrame newFrame) { }

        /// <summary>
        /// Only delegates to the base handler.
        /// </summary>
        protected override void OnXAxisChanged(Object sender, PropertyChangedEventArgs e)
        {
            base.OnXAxisChanged(sender, e);
        }

        protected override void OnYAxisChanged(Object sender, PropertyChangedEventArgs e)
        {
            base.OnYAxisChanged(sender, e);
        }
    }
}
