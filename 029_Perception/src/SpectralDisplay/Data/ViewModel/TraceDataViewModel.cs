namespace Perception.SpectralDisplay.Data.ViewModel
{
    using LinePlot;
    using Perception.Components;
    using Perception.Core.Conversion;
    using Perception.Core.Extensions;
    using Perception.Core.Property;
    using Perception.FFT;
    using Perception.Interfaces;
    using Perception.SpectralDisplay.Data.Interfaces;
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Base class for TraceDataViewModels.
    /// </summary>
    internal abstract class TraceDataViewModel : PropertyChanged, ISpectralDisplayTraceDataViewModel
    {
        protected object _dataLock = new object();

        /// <summary>
        /// The display layout
        /// </summary>
        protected readonly ISpectralDisplayLayout _displayLayout;

        private readonly ISpectralDisplayTrace _trace;

        /// <summary>
        /// The spectral setup
        /// </summary>
        protected readonly ISpectralDisplaySpectralSetup _spectralSetup;

        /// <summary>
        /// The display setup
        /// </summary>
        protected readonly ISpectralDisplaySetup _displaySetup;
        private bool _isVisible;
        private bool _isActive;
        private ICursorValueViewModel _cursor1Value;
        private ICursorValueViewModel _cursor2Value;
        private readonly ReadOnlyObservableCollection<ISpectralDisplayCursor> _verticalCursors;
        /// <summary>
        /// The line plot
        /// </summary>
        protected readonly BaseLinePlotViewModel _linePlot;
        private double[] _spectralData;
        private System.Collections.Generic.IEnumerable<Point> _data;
        private PointCollection _boundCollection;


        /// <summary>
        /// Gets the frame.
        /// </summary>
        /// <value>The frame.</value>
        public abstract IFFTFrame Frame { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TraceDataViewModel"/> class.
        /// </summary>
        /// <param name="displayLayout">The display layout.</param>
        /// <param name="displaySetup">The display setup.</param>
        /// <param name="spectralSetup">The sepctral setup.</param>
        /// <param name="linePlot">The line plot.</param>
        /// <param name="trace">The trace.</param>
        protected TraceDataViewModel(ISpectralDisplayLayout displayLayout, ISpectralDisplaySetup displaySetup, ISpectralDisplaySpectralSetup spectralSetup, BaseLinePlotViewModel linePlot, ISpectralDisplayTrace trace)
        {
            _displayLayout = displayLayout;
            _displaySetup = displaySetup;
            _spectralSetup = spectralSetup;
            _trace = trace;
            // Only the cursors present at construction are hooked. The first two drive the
            // annotation values.
            _verticalCursors = _displayLayout.VerticalCursors;
            _linePlot = linePlot;
            HookPropertyChanged(_trace, OnTraceChanged);
            if (_verticalCursors != null)
            {
                foreach (var cursor in _verticalCursors)
                {
                    HookPropertyChanged(cursor, OnVerticalCursorChanged);
                }
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookPropertyChanged(_trace, OnTraceChanged);
                if (_verticalCursors != null)
                {
                    foreach (var cursor in _verticalCursors)
                    {
                        UnhookPropertyChanged(cursor, OnVerticalCursorChanged);
                    }
                }
                // The cursor value models are owned by this instance and are disposed with it.
                _cursor1Value?.Dispose();
                _cursor2Value?.Dispose();
                _cursor1Value = null;
                _cursor2Value = null;
            }
            base.DisposeInternal(disposing);
        }

        protected virtual void OnTraceChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ISpectralDisplayTrace.Name):
                    NotifyPropertyChanged(nameof(DisplayName));
                    break;
                case nameof(ISpectralDisplayTrace.PoolEntry):
                    NotifyPropertyChanged(nameof(PoolEntry));
                    UpdateAnnotation();
                    break;
                case nameof(ISpectralDisplayTrace.PrimaryColor):
                    NotifyPropertyChanged(nameof(Color));
                    break;
                case nameof(ISpectralDisplayTrace.Units):
                    NotifyPropertyChanged(nameof(Units));
                    break;
            }
        }

        public abstract string DisplayName { get; }

        /// <summary>
        /// Updates the frame spectrum type.
        /// </summary>
        public Task<bool> UpdateSpectrumType()
        {
            // These run on a thread-pool task, and false means no frame is available yet.
            return Task<bool>.Factory.StartNew(() =>
            {
                if (Frame == null)
                {
                    return false;
                }
                Frame.SpectrumType = _spectralSetup.SpectrumType;
                return true;
            });
        }

        /// <summary>
        /// Updates the axis scale if necessary.
        /// </summary>
        public Task<bool> UpdateScale()
        {
            return Task.Factory.StartNew(() =>
            {
                if (Frame == null)
                {
                    return false;
                }
                // When the style already matches, only autoscale is refreshed. Otherwise the frame
                // is given the new style.
                if (Frame.YAxisStyle == _displaySetup.YScale.Style)
                {
                    _linePlot.UpdateAutoScaleYAxis(Frame);
                    _linePlot.UpdateAutoScaleXAxis(Frame);
                }
                else
                {
                    Frame.YAxisStyle = _displaySetup.YScale.Style;
                }
                UpdateAnnotation();
                return true;
            });
        }

        public void ClearCache()
        {
            Trace.ClearCache();
        }

        /// <summary>
        /// Gets the trace.
        /// </summary>
        /// <value>The trace.</value>
        public ISpectralDisplayTrace Trace => _trace;

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name => _trace.Name;

        /// <summary>
        /// Gets the pool entry.
        /// </summary>
        /// <value>The pool entry.</value>
        public string PoolEntry => _trace.PoolEntry;

        /// <summary>
        /// Gets the color.
        /// </summary>
        /// <value>The color.</value>
        public Color Color => _trace.PrimaryColor;

        /// <summary>
        /// Gets the units.
        /// </summary>
        /// <value>The units.</value>
        public string Units => _trace.Units;

        bool ISpectralDisplayTraceDataViewModel.SpectralDataAvailable => _spectralData != null;

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public PointCollection Data
        {
            get
            {
                var pointCollection = _boundCollection;
                if (pointCollection != null)
                {
                    // Each read adds the point count to the global statistic, so binding reads are
                    // counted too.
                    RWTStatistics.NrLiveDataPointsWrittenToGDI += pointCollection.Count;
                }
                return pointCollection;
            }
            set 
            {
                if (_boundCollection == value)
                {
                    return;
                }
                _boundCollection = value;
                // The collection is frozen so it can be read by the render thread after being
                // built on another thread.
                _boundCollection?.Freeze();
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is plotting.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is plotting; otherwise, <c>false</c>.
        /// </value>
        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                if (_isVisible == value)
                {
                    return;
                }
                _isVisible = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is active; otherwise, <c>false</c>.
        /// </value>
        public bool IsActive
        {
            get => _isActive;
            set
            {
                if (_isActive == value)
                {
                    return;
                }
                _isActive = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the first cursor value.
        /// </summary>
        /// <value>The first cursor value.</value>
        public ICursorValueViewModel Cursor1Value
        {
            get => _cursor1Value;
            set
            {
                if (_cursor1Value == value)
                {
                    return;
                }
                _cursor1Value = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the second cursor value.
        /// </summary>
        /// <value>The second cursor value.</value>
        public ICursorValueViewModel Cursor2Value
        {
            get => _cursor2Value;
            set
            {
                if (_cursor2Value == value)
                {
                    return;
                }
                _cursor2Value = value;
                NotifyPropertyChanged();
            }
        }

        public bool CreateSubscription()
        {
            return _trace.CreateSubscription();
        }

        public void CancelSubscription(bool removeCurrentFrame)
        {
            _trace.CancelSubscription(removeCurrentFrame);
        }

        public void DisposeLiveTrace()
        {
            _trace.DisposeLiveTrace();
        }

        /// <summary>
        /// Updates the frame.
        /// </summary>
        protected void UpdateFrame()
        {
            _spectralData = GetData();
            NotifyPropertyChanged(nameof(Frame));
        }

        /// <summary>
        ///  Perform additional operations as part of PhaseOne of the derived classes.
        /// </summary>
        protected virtual void GetDataVirtual()
        {

        }

        /// <summary>
        /// Converts XY data from frame to point collection, this is a NOP for ZoomTraces
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public virtual Task<bool> GetDataAsync(double startTime, double endTime)
        {
            return Task.Factory.StartNew(() =>
            {
                return _trace.GetNewFrameData(startTime, endTime);
            });
        }

        /// <summary>
        /// Converts frame data to data points to be plotted.
        /// </summary>
        /// <returns></returns>
        public Task<bool> ConvertSpectralDataToDataPoints()
        {
            return Task.Factory.StartNew(() =>
            {
                // With no plot or frame, the pending points are cleared so ApplyData shows
                // nothing.
                if (_linePlot == null || Frame == null)
                {
                    _data = null;
                    return false;
                }

                // On NaN axis parameters, earlier points are kept unchanged.
                if (double.IsNaN(Frame.MinimumFrequency) || double.IsNaN(Frame.LineSpacing))
                {
                    return false;
                }
                _data = _linePlot.SpectralDataToDataPoints(_spectralData, Frame.MinimumFrequency, Frame.LineSpacing);
                return true;
            });
        }

        public void ApplyData()
        {
            // An empty sequence is bound as null rather than as an empty collection.
            Data = (_data == null || !_data.Any())? null : new PointCollection(_data);
        }

        private double[] GetData()
        {
            // GetDataVirtual runs on both paths so derived classes always get their hook.
            if (Frame == null || Frame.BinCount <= 0)
            {
                GetDataVirtual();
                return new double[0];
            }
            var rtnData = Frame.Data;
            GetDataVirtual();
            return rtnData;
        }

        private void OnVerticalCursorChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateAnnotation();
        }

        protected void UpdateAnnotation()
        {
            // Fewer than two cursors means no annotation, and existing values stay as they are.
            if (_verticalCursors == null || _verticalCursors.Count < 2)
            {
                return;
            }

            var cursor1 = _verticalCursors[0];
            var curser2 = _verticalCursors[1];
            var value1 = GetValueAtFrequency(cursor1.Value);
            var value2 = GetValueAtFrequency(curser2.Value);
            var strVal1 = FloatingPoint.ConvertDoubleToString(value1, 4, Units);
            strVal1 += Units;
            var strVal2 = FloatingPoint.ConvertDoubleToString(value2, 4, Units);
            strVal2 += Units;

            //// Make sure we have a TraceCursorValue for cursor and color
            if (Cursor1Value == null)
            {
                Cursor1Value = new TraceCursorValueViewModel();
            }
            if (Cursor2Value == null)
            {
                Cursor2Value = new TraceCursorValueViewModel();
            }

            Cursor1Value.Color = cursor1.Color;
            Cursor2Value.Color = curser2.Color;
            Cursor1Value.Value = strVal1;
            Cursor2Value.Value = strVal2;
        }

        public double GetValueAtFrequency(double freq)
        {
            if (_spectralData == null || Frame == null || _spectralData.Length == 0 || Frame == null)
            {
                return double.NaN;
            }
            var yValue = _displaySetup.XScale.Style == SpectralDisplayXAxisStyle.Logarithmic;
            var idx = Frame.GetBinIndexAtFrequency(freq, out var offset, yValue);
            // The idx + 1 read must stay in range, so the last bin also returns NaN.
            if (idx < 0 || idx >= _spectralData.Length - 1)
            {
                return double.NaN;
            }
            // Values are interpolated linearly between neighbouring bins. For example, bins of 2
            // and 4 with offset 0.25 give 2.5.
            return offset != 0 ? _spectralData[idx] + (_spectralData[idx + 1] - _spectralData[idx]) * offset : _spectralData[idx];
        }
    }
}
