/*
 * Builds the text lines of a cursor readout for the active trace of a line plot and keeps them
 * current. The constructor subscribes to the plot model, its cursors and the vertical cursor
 * collection. A change of the plot's ActiveTrace goes through SetTraceInformation, which swaps the
 * trace subscription, sets IsVisible and rebuilds Info. Cursor moves and trace data changes only
 * rebuild Info. Each rebuild replaces the Info array and raises its change notification, and
 * DisposeInternal removes the subscriptions again.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Perception.Core.Property;
using Perception.Components;
using Perception.Interfaces;
using Perception.SpectralDisplay.Data.Interfaces;
using static Perception.Core.Conversion.FloatingPoint;

namespace Perception.SpectralDisplay.Data.ViewModel.LinePlot.Dialogs
{
    public class CursorDialogViewModel : PropertyChanged
    {
        #region Member Data

        /// <summary>
        /// Trace whose values and frame feed Info, or null when the plot has no active trace; it is
        /// the only trace whose PropertyChanged this object hooks.
        /// </summary>
        private ISpectralDisplayTraceDataViewModel _activeTrace; 
        private readonly BaseLinePlotViewModel _linePlotViewModel;
        private readonly ReadOnlyObservableCollection<ISpectralDisplayCursor> _horizontalCursors;
        private readonly ReadOnlyObservableCollection<ISpectralDisplayCursor> _verticalCursors;
        /// <summary>
        /// Last readout built by SetInformation: null until the first build, an empty array when no
        /// readout can be made, otherwise ten lines.
        /// </summary>
        private string[]? info = null;
        private bool _isVisible = false;
        #endregion

        public CursorDialogViewModel(BaseLinePlotViewModel linePlotViewModel)
        {
            _linePlotViewModel = linePlotViewModel;
            _horizontalCursors = linePlotViewModel.HorizontalCursors;
            _verticalCursors = linePlotViewModel.VerticalCursors;
            // Horizontal cursors present at construction are hooked; vertical cursors are also hooked
            // as they are added. The same collections are unhooked on dispose.
            _linePlotViewModel.HookPropertyChanged(OnModelChanged);

            foreach (var cursor in _horizontalCursors)
            {
                cursor.HookPropertyChanged(OnHorizontaCursorChanged);
            }

            foreach (var cursor in _verticalCursors)
            {
                cursor.HookPropertyChanged(OnVerticalCursorChanged);
            }

            ((INotifyCollectionChanged)_verticalCursors).CollectionChanged += OnVerticalCursorsCollectionChanged;
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _linePlotViewModel.UnhookPropertyChanged(OnModelChanged);

                foreach (var cursor in _horizontalCursors)
                {
                    cursor.UnhookPropertyChanged(OnHorizontaCursorChanged);
                }

                foreach (var cursor in _verticalCursors)
                {
                    cursor.UnhookPropertyChanged(OnVerticalCursorChanged);
                }

                ((INotifyCollectionChanged)_verticalCursors).CollectionChanged -= OnVerticalCursorsCollectionChanged;

                // The trace must be unhooked before the field is cleared, because
                // UnhookActiveTrace reaches the trace through _activeTrace; clearing first would
                // leave OnActiveTraceChanged attached.
                UnhookActiveTrace();
                _activeTrace = null;
            }

            base.DisposeInternal(disposing);
        }

        
        /// <summary>
        /// The array itself is exposed; it is replaced, not edited, on each rebuild, so a
        /// notification for Info always comes with a new instance.
        /// </summary>
        public string[]? Info => info;

        /// <summary>
        /// Reads the trace's Name, and is empty while no trace is active; views learn of changes
        /// through notifications from SetTraceInformation and OnActiveTraceChanged.
        /// </summary>
        public string Caption => _activeTrace?.Name ?? string.Empty;

        #region IsVisible

        /// <summary>
        /// Property that deals with Visibility of this View
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }

            set
            {
                // Notifying only on an actual change keeps repeated Refresh calls on the same
                // trace from re-raising IsVisible.
                if (_isVisible != value)
                {
                    _isVisible = value;
                    NotifyPropertyChanged("IsVisible");
                }
            }
        }

        /// <summary>
        /// Calling accessor
        /// </summary>
        public void Refresh()
        {
            // Runs the same path as an ActiveTrace change. Because SetTraceInformation unhooks
            // before it hooks, calling this repeatedly does not attach the trace handler twice.
            SetTraceInformation(_linePlotViewModel.ActiveTrace);
        }
        #endregion

        private void OnVerticalCursorChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SetInformation();
        }

        private void OnVerticalCursorsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // OldItems and NewItems are each null for actions that don't carry them, hence the
            // separate checks.
            if (e.OldItems != null)
            {
                foreach (ISpectralDisplayCursor cursor in e.OldItems)
                {
                    cursor.UnhookPropertyChanged(OnVerticalCursorChanged);
                }
            }

            if (e.NewItems != null)
            {
                foreach (ISpectralDisplayCursor cursor in e.NewItems)
                {
                    cursor.HookPropertyChanged(OnVerticalCursorChanged);
                }
            }

            // The readout depends on there being exactly two vertical cursors, so every collection
            // change rebuilds it, possibly to an empty array.
            SetInformation();
        }

        private void OnHorizontaCursorChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SetInformation();
        }

        /// <summary>
        /// A frequency with four significant digits and its engineering prefix, e.g. "1.500 k"
        /// for 1500 (the caller appends "Hz").
        /// </summary>
        private static string ConvertFrequencyToString(double frequency)
        {
            return ConvertDoubleToString(frequency, 4, "Hz");
        }

        void SetInformation()
        {
            // A readout needs a trace with valid frame data and exactly two vertical cursors.
            // Otherwise Info becomes an empty array rather than null, and the notification below
            // still lets views clear their lines.
            if (_activeTrace == null || _activeTrace.Frame == null || !_activeTrace.Frame.ValidData() || _verticalCursors.Count != 2)
            {
                info = new string[0];
            }
            else
            {
                // Fixed layout: 0 to 2 are the X lines, 3 is blank, 4 to 6 are the Y lines, 7 is
                // blank, and 8 and 9 hold the frame maximum and its position.
                info = new string[10];
                // Cursors 0 and 1 are taken in collection order. With cursors at 1500 and 1000 Hz,
                // ΔX is Math.Abs(1000 - 1500) = 500 Hz, so the order doesn't change the
                // difference.
                var hz1 = _verticalCursors[0].Value;
                var hz2 = _verticalCursors[1].Value;
                var hzUnits = "Hz";
                var x1 = ConvertFrequencyToString(hz1);
                var x2 = ConvertFrequencyToString(hz2);
                var dx = ConvertFrequencyToString(Math.Abs(hz2 - hz1));

                info[0] = $"X1: {x1}{hzUnits}";
                info[1] = $"X2: {x2}{hzUnits}";
                info[2] = $"ΔX: {dx}{hzUnits}";
                info[3] = string.Empty;

                double max = double.NaN;
                double maxhz = double.NaN;
                // Y values are looked up on the trace at each cursor's frequency, and ΔY likewise
                // uses the absolute difference.
                var y1Value = _activeTrace.GetValueAtFrequency(hz1);
                var y2Value = _activeTrace.GetValueAtFrequency(hz2);
                var yUnits = _activeTrace.Units;

                var frame = _activeTrace.Frame;
                if (frame != null)
                {
                    max = frame.MaximumValue;
                    maxhz = frame.MaximumValuePosition;
                }

                var y1 = ConvertDoubleToString(y1Value, 3, yUnits);
                var y2 = ConvertDoubleToString(y2Value, 3, yUnits);
                var dy = ConvertDoubleToString(Math.Abs(y2Value - y1Value), 3, yUnits);
                var fMax = ConvertDoubleToString(max, 4, yUnits);
                var fMaxhz = ConvertFrequencyToString(maxhz);

                info[4] = $"Y1: {y1}{yUnits}";
                info[5] = $"Y2: {y2}{yUnits}";
                info[6] = $"ΔY: {dy}{yUnits}";
                info[7] = string.Empty;
                info[8] = $"{Properties.Resources.IDS_SpectralDisplay_FRAME_MAXIMUM}: {fMax}{yUnits}";
                info[9] = $"{Properties.Resources.IDS_SpectralDisplay_FRAME_VALUE}: {fMaxhz}{hzUnits}";
            }

            NotifyPropertyChanged("Info");
        }

        /// <summary>
        /// The old trace is unhooked before the field is replaced, and Info is built before the new
        /// trace is hooked. With a null trace only IsVisible changes: Info keeps its last value and
        /// no Caption notification is raised.
        /// </summary>
        private void SetTraceInformation(ISpectralDisplayTraceDataViewModel Trace)
        {
            UnhookActiveTrace();
            _activeTrace = Trace;

            if (_activeTrace != null)
            {
                IsVisible = true;
                NotifyPropertyChanged("Caption");

                SetInformation();

                HookActiveTrace();
            }
            else
            {
                IsVisible = false;
            }
        }

        #region Event Handling

        private void UnhookActiveTrace()
        {
            if (_activeTrace != null)
                _activeTrace.UnhookPropertyChanged(OnActiveTraceChanged);
        }

        private void HookActiveTrace()
        {
            if (_activeTrace != null)
                _activeTrace.HookPropertyChanged(OnActiveTraceChanged);
        }

        private void OnModelChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only ActiveTrace changes are handled; other plot properties are ignored.
                case (nameof(BaseLinePlotViewModel.ActiveTrace)):
                    SetTraceInformation(_linePlotViewModel.ActiveTrace);
                    break;
            }
        }

        private void OnActiveTraceChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Both changes only re-raise Caption, so the view re-reads the trace's Name.
                case (nameof(ISpectralDisplayTraceDataViewModel.DisplayName)):
                case (nameof(ISpectralDisplayTraceDataViewModel.PoolEntry)):
                    NotifyPropertyChanged("Caption");
                    break;

                // New data can move the values at the cursors and the frame maximum, so the whole
                // readout is rebuilt.
                case (nameof(ISpectralDisplayTraceDataViewModel.Data)):
                    SetInformation();
                    break;
            }
        }
        #endregion
    }
}
