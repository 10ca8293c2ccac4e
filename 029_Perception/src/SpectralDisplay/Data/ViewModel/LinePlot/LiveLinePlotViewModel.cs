/*
 * Drives a live line plot by listening to the visualization model and its X and Y axis setups from
 * construction until disposal. It keeps a formatted start time for frames from the active trace
 * and applies auto-scaling only to those frames. The trace collection is built lazily under
 * _dataLock and is rebuilt after _resetData is set. UpdateTraceSubscription ties each trace's live
 * feed to the layout's LiveState flags; it runs when the collection is built, when recording or
 * live behaviour changes, and on disposal.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using Perception.Common;
using Perception.Common.Helpers;
using Perception.Components;
using Perception.Core;
using Perception.Core.Extensions;
using Perception.Core.Property;

using Perception.FFT;
using Perception.Interfaces;
using Perception.Interfaces.DisplayLink;
using Perception.SpectralDisplay.Data.Properties;
using Perception.SpectralDisplay.Data.ViewModel.LinePlot.Dialogs;
using Perception.SpectralDisplay.Data.Interfaces;


namespace Perception.SpectralDisplay.Data.ViewModel.LinePlot
{
    public class LiveLinePlotViewModel : BaseLinePlotViewModel
    {
        private readonly Object _averageLock = new Object();

        /// <summary>
        /// Numeric start time behind DoubleStartTime; _startTime holds its display text.
        /// </summary>
        private Double _dStartTime;
        private String _startTime;

        public LiveLinePlotViewModel(VisualizationViewModel model) : base(model)
        {
            _model.HookPropertyChanged(OnModelChanged);
            _model.DisplayYAxisSetup.HookPropertyChanged(OnYAxisChanged);
            _model.DisplayXAxisSetup.HookPropertyChanged(OnXAxisChanged);
            HighlightActiveTrace();
        }

        protected override void DisposeInternal(Boolean disposing)
        {
            if (disposing)
            {
                // Re-evaluates subscriptions against the current LiveState before the handlers are
                // removed.
                UpdateTraceSubscription();

                _model.UnhookPropertyChanged(OnModelChanged);
                _model.DisplayYAxisSetup.UnhookPropertyChanged(OnYAxisChanged);
                _model.DisplayXAxisSetup.UnhookPropertyChanged(OnXAxisChanged);
            }

            base.DisposeInternal(disposing);
        }

        protected override Double DoubleStartTime
        {
            get { return _dStartTime; }
            set
            {
                // Equals on doubles treats NaN as equal to NaN, so repeated clears with NaN are
                // skipped. This setter raises no change notification.
                if (Equals(_dStartTime, value)) { return; }
                _dStartTime = value;
            }
        }

        public String StartTime
        {
            get { return _startTime; }
            set
            {
                // Only a changed string notifies, so successive frames with the same start time do
                // not refresh bindings.
                if (string.Equals(_startTime, value)) { return; }

                _startTime = value;
                NotifyPropertyChanged(nameof(StartTime));
            }
        }

        public void UpdateStartTime(Double startTime)
        {
            DoubleStartTime = startTime;
            // Formats the time using the layout's linked display object, then inserts the text
            // into the resource format string.
            var time = DisplayHelper.ConvertTimeToString(_model.DisplayLayout.LinkedDisplayObject, DoubleStartTime);
            StartTime = string.Format(Resources.IDS_SpectralDisplay_STARTTIME, time);
        }

        private void OnModelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other property names are ignored.
            switch (e.PropertyName)
            {
                case "OngoingRecording":
                case "LiveBehaviour":
                    
                    // The start time is cleared only when the Live flag is absent.
                    if ((_model.DisplayLayout.LiveState & SpectralDisplayLiveState.Live) != SpectralDisplayLiveState.Live)
                    {
                        UpdateStartTime(Double.NaN);
                    }
                    // Runs after any clearing of the start time, whether or not the Live flag is
                    // set.
                    UpdateTraceSubscription();
                    break;
            }
        }

        public override void UpdateAutoScaleYAxis(IFFTFrame newFrame)
        {
            // The type test fails only for a null frame, so this returns on null or when Y
            // auto-scale is off.
            if (!_model.DisplaySetup.YScale.AutoScale || !(newFrame is IFFTFrame)) { return; }
            base.UpdateAutoScaleYAxis(newFrame);
        }

        public override void UpdateAutoScaleXAxis(IFFTFrame newFrame)
        {
            var activePoolEntry = _model.DisplayLayout.ActiveTrace?.PoolEntry;

            if (string.IsNullOrEmpty(activePoolEntry)) { return; }

            if (!(newFrame is IFFTFrame)) { return; }

            // Only frames whose time data source matches the active trace's pool entry drive the X
            // axis or the start time; string.Compare returns 0 for equal strings.
            if (string.Compare(activePoolEntry, newFrame.TimeDataSource) != 0) { return; }

            // The start time updates even when X auto-scale is off.
            UpdateStartTime(newFrame.StartTime);
            if (!_model.DisplaySetup.XScale.AutoScale) { return; }

            Double minFreq = newFrame.MinimumFrequency;
            Double maxFreq = newFrame.MaximumFrequency;
            // The frame's range is rounded in place before the limits are set and the X scale is
            // resized.
            _model.DisplayLayout.RoundFrequencyScale(ref minFreq, ref maxFreq);
            MaximumFrequency = maxFreq;
            MinimumFrequency = minFreq;
            ResizeXScale();
            return;
        }

        public override ReadOnlyObservableCollection<ISpectralDisplayTraceDataViewModel> TraceData
        {
            get
            {
                lock (_dataLock)
                {
                    // A pending reset disposes both wrappers and clears them, so the block below
                    // rebuilds them in the same call.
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
                        _traces = new VisualizationViewModel.LiveTraceDataViewModelCollection(
                            _model.DisplayLayout, _model.DisplaySetup, _model.SpectralSetup, _model.DisplayLayout.Traces,this);

                        _readonlyTraces =
                            new ReadOnlyObservableCollection<ISpectralDisplayTraceDataViewModel>(_traces);

                        // Registers _dataLock with WPF binding, so bound views take the same lock
                        // this getter uses when they read the collection, letting it change off
                        // the UI thread.
                        BindingOperations.EnableCollectionSynchronization(_readonlyTraces, _dataLock);
                        HighlightActiveTrace();
                        // New traces get highlighting and a subscription matching the current
                        // LiveState right away.
                        UpdateTraceSubscription();
                    }
                }
                return _readonlyTraces;
            }
        }

        private void UpdateTraceSubscription()
        {
            // Nothing to do before TraceData has built the collection.
            if (_readonlyTraces == null) { return; }

            // ToList iterates a snapshot, so changes to the collection during the pass do not
            // break enumeration.
            foreach (var trace in _readonlyTraces.ToList())
            {
                // A trace is subscribed only when both Live and Recording are set; otherwise
                // its live trace is disposed.
                if ((_model.DisplayLayout.LiveState & (SpectralDisplayLiveState.Live | SpectralDisplayLiveState.Recording)) == (SpectralDisplayLiveState.Live | SpectralDisplayLiveState.Recording))
                {
                    trace.CreateSubscription();
                }
                else
                {
                    trace.DisposeLiveTrace();
                }
            }
        }
    }
}
