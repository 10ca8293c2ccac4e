/*
 * Base view model for a spectrum line plot: it turns FFT frame values into plot points, builds the
 * X (frequency) and Y (amplitude) scale labels and grid fractions, and derives auto-scaled axis
 * limits. The constructor hooks change notifications on the visualization model, its layout and
 * both axis setups, and DisposeInternal unhooks them. Most handlers re-raise a notification under
 * this class's own property name or rebuild a scale. Scale and division collections are rebuilt
 * under the static _dataLock, which WPF also uses to read them. The trace collection is created
 * lazily by TraceData and rebuilt after ResetData. Width and Height raise Redraw once the plot
 * size is known and every trace has data.
 */
using Perception.Components;
using Perception.Controls.Generic;
using Perception.Core.Binding;
using Perception.Core.Conversion;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.SpectralDisplay.Data.Interfaces;
using Perception.SpectralDisplay.Data.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Colors = System.Windows.Media.Colors;
using IAveragingReplayDataLink = Perception.Interfaces.DisplayLink.IAveragingReplayDataLink;
using System.Windows.Media;
using Color = System.Windows.Media.Color;
using Image = System.Windows.Controls.Image;
using Perception.SpectralDisplay.Data.ViewModel.LinePlot.Dialogs;
using System.Threading;
using Perception.FFT;
using Perception.Interfaces;
using MenuItem = System.Windows.Controls.MenuItem;
using ReadOnlyCollection = System.Collections.ObjectModel.ReadOnlyCollection<Perception.Interfaces.IWPFBaseTrace>;

namespace Perception.SpectralDisplay.Data.ViewModel.LinePlot
{
    /// <summary>
    /// Abstract; derived plots (LiveLinePlotViewModel among them, going by the type check in
    /// UpdateAutoScaleYAxis) override the virtual limits, cursor dialogs and axis handlers.
    /// </summary>
    public abstract class BaseLinePlotViewModel : PropertyChanged{

        #region Instance Variables 

        /// <summary>
        /// Source of layout, axis setup and spectral setup. The constructor subscribes to it and
        /// DisposeInternal releases exactly the same handlers.
        /// </summary>
        protected readonly VisualizationViewModel _model;
        /// <summary>
        /// Read-only wrappers are created on first read of their property and stay bound to the
        /// writable collections below. CalculateYAxis and CalculateXAxis clear and refill those
        /// collections on every rescale.
        /// </summary>
        private ReadOnlyObservableCollection<double> _readonlyYDivisions;
        private ReadOnlyObservableCollection<double> _readonlyXDivisions;
        private ReadOnlyObservableCollection<IScaleItem> _readonlyYScale;
        private ReadOnlyObservableCollection<IScaleItem> _readonlyXScale;
        private readonly ObservableCollection<double> _yDivisions = new ObservableCollection<double>();
        private readonly ObservableCollection<double> _xDivisions = new ObservableCollection<double>();
        private readonly ObservableCollection<IScaleItem> _yScale = new ObservableCollection<IScaleItem>();
        private readonly ObservableCollection<IScaleItem> _xScale = new ObservableCollection<IScaleItem>();
        /// <summary>
        /// Created by the TraceData getter, then disposed and set to null by a reset or by
        /// disposal. Every reader checks for null.
        /// </summary>
        protected ObservableCollection<ISpectralDisplayTraceDataViewModel> _traces;
        protected ReadOnlyObservableCollection<ISpectralDisplayTraceDataViewModel> _readonlyTraces;
        /// <summary>
        /// Width, in start-time units, of the window kept in the Y stability history.
        /// ClipAverageValues drops entries older than the current start time minus this value.
        /// </summary>
        private const int _stabilityHistory = 5;
        /// <summary>
        /// Set by ResetData and consumed by the next TraceData read, which throws away and rebuilds
        /// the trace collection.
        /// </summary>
        protected bool _resetData;
        private const int NyquestRatio = 2;
        /// <summary>
        /// Guards the stability history, namedBarrier and currentLimits together, so one auto-scale
        /// round sees a consistent set.
        /// </summary>
        private readonly object _axisStabilityLock = new object();
        /// <summary>
        /// Maps a start time to the combined rounded (minimum, maximum) amplitude of one full round
        /// of frames. The Y limits are the extremes over all kept entries.
        /// </summary>
        private ConcurrentDictionary<double,Tuple<double, double>> m_lstYAxisStability = new ConcurrentDictionary<double, Tuple<double,double>>();
        /// <summary>
        /// NaN means no pending averaging request. ResetData fills both values, and the averaging
        /// branch of TraceData uses them and then clears them.
        /// </summary>
        private double _resetTime = double.NaN;
        private double _resetAverageTime = double.NaN;
        private ViewType _viewType = new ViewType();
        /// <summary>
        /// NaN until the view supplies a size. Redraw and point conversion wait for both dimensions
        /// to be non-zero and not NaN.
        /// </summary>
        private double _plotWidth = double.NaN;
        private double _plotHeight = double.NaN;
        /// <summary>
        /// Guards the plot size and the snapshot of axis limits taken in SpectralDataToDataPoints,
        /// so a resize can't land between reading the size and reading the limits.
        /// </summary>
        private object _redrawLock = new object();

        /// <summary>
        /// SpectralDataChanged raises a notification under this field's name, so anything bound to
        /// it re-evaluates whenever new spectral values arrive.
        /// </summary>
        public object SpectralValuesChanged;

  #endregion
        /// <summary>
        /// Base width of the Y annotation column. YAnnoWidth multiplies it by the layout ratio.
        /// </summary>
        private readonly double _yAnnoWidth = 105;

        private GridLength _xAnnoWidth = new GridLength(30);
        private ISpectralDisplayTraceDataViewModel _activeTrace;
        private ICommand _activateTrace;
        /// <summary>
        /// An empty string means not yet computed. The StartTime getter fills it on demand.
        /// </summary>
        private string _startTime = string.Empty;

        /// <summary>
        /// Limits used while the matching axis setup has AutoScale on. They start at these defaults
        /// and are replaced by the UpdateAutoScale methods.
        /// </summary>
        private double _minfreq = 1.0;
        private double _maxfreq = 10000.0;
        private double _minAmplitude = -120.0;
        private double _maxAmplitude = 20.0;
        private bool _isWinSelectionVisible = true;

        /// <summary>
        /// Rounded minimum and maximum amplitudes collected during the current auto-scale round.
        /// Being sorted, Min and Max give the round's extremes directly, and equal limits from
        /// several traces collapse into one entry.
        /// </summary>
        SortedSet<double> currentLimits = new SortedSet<double>();
        /// <summary>
        /// Names of the time-data sources that have reported in the current round. A round
        /// completes once the set is as large as the trace count. A null frame adds one shared
        /// placeholder name.
        /// </summary>
        HashSet<string> namedBarrier = new HashSet<string>();

        #region Construction 

        public BaseLinePlotViewModel(VisualizationViewModel model)
        {
            _model = model;
            // Every subscription made here must be matched in DisposeInternal, or the model keeps
            // this view model alive and keeps calling it after disposal.
            _model.HookPropertyChanged(OnVisualizationChanged);
            _model.DisplayLayout.HookPropertyChanged(OnLayoutChanged);
            _model.DisplayLayout.ClearYAxisStabilityList += ClearYAxisStabilityList;
            _model.DisplayYAxisSetup.HookPropertyChanged(OnYAxisChanged);
            _model.DisplayXAxisSetup.HookPropertyChanged(OnXAxisChanged);

            // Has an effect only if _traces already exists at this point. Otherwise highlighting
            // happens when TraceData builds the collection.
            HighlightActiveTrace();
        }

        /// <summary>
        /// Raised by the layout. It empties the history and also abandons any half-finished round,
        /// so the next UpdateAutoScaleYAxis call starts from nothing.
        /// </summary>
        protected virtual void ClearYAxisStabilityList(object sender, EventArgs e)
        {
            lock (_axisStabilityLock)
            {
                m_lstYAxisStability.Clear();
                namedBarrier.Clear();
                currentLimits.Clear();
            }
        }

        /// <summary>
        /// Disposes the trace collections and removes every handler the constructor added, before
        /// letting the base class finish.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                if (_readonlyTraces != null)
                    _readonlyTraces.Dispose();

                if (_traces != null)
                    _traces.Dispose();

                _readonlyTraces = null;
                _traces = null;

                _model.DisplayLayout.ClearYAxisStabilityList -= ClearYAxisStabilityList;
                _model.UnhookPropertyChanged(OnVisualizationChanged);
                _model.DisplayLayout.UnhookPropertyChanged(OnLayoutChanged);
                _model.DisplayYAxisSetup.UnhookPropertyChanged(OnYAxisChanged);
                _model.DisplayXAxisSetup.UnhookPropertyChanged(OnXAxisChanged);
            }

            base.DisposeInternal(disposing);
        }
        #endregion

        /// <summary>
        /// Captures the current display and averaging start times, then flags a rebuild. The
        /// TraceData notification makes bindings re-read TraceData, which rebuilds the collection
        /// and may send an averaging request with these times.
        /// </summary>
        public void ResetData()
        {
            _resetTime = _model.DisplayLayout.StartTime;
            _resetAverageTime = _model.SpectralSetup.Averaging_StartTime;
            _resetData = true;

            NotifyPropertyChanged("TraceData");
        }


        #region IRedrawable Members

        public event EventHandler Redraw;

        /// <summary>
        /// The setter ignores a repeated or zero width. It raises Redraw only when the height is
        /// also known, the data lock is free, a trace collection exists and every trace has
        /// spectral data.
        /// </summary>
        public double Width
        {
            get
            {
                return _plotWidth;
            }
            set
            {
                lock (_redrawLock)
                {
                    // A NaN width never compares equal, so assigning NaN is always stored.
                    if (_plotWidth == value)
                        return;

                    if (0 == value)
                        return;

                    _plotWidth = value;

                    if (double.IsNaN(_plotHeight) || _plotHeight == 0)
                        return;
                }

                // TryEnter skips the redraw rather than blocking while another thread holds the
                // shared data lock, for example during a trace rebuild or rescale. The lock is
                // re-entrant, so a thread that already holds it continues.
                if (!Monitor.TryEnter(_dataLock))
                    return;

                try
                {
                    if (_traces == null)
                        return;

                    foreach (var trace in _traces)
                        if (!trace.SpectralDataAvailable)
                            return;
                }
                finally
                {
                    Monitor.Exit(_dataLock);
                }

                // Copying the delegate first keeps a handler that unsubscribes concurrently from
                // causing a null call. The event is raised outside both locks with a null sender.
                var retvalRedraw = Redraw;

                if (null == retvalRedraw)
                    return;

                retvalRedraw(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Mirror of Width: it ignores repeated or zero heights and redraws only when both
        /// dimensions are set and all traces have data.
        /// </summary>
        public double Height
        {
            get
            {
                return _plotHeight;
            }
            set
            {
                lock (_redrawLock)
                {
                    if (_plotHeight == value)
                        return;

                    if (value == 0)
                        return;

                    _plotHeight = value;

                    if (double.IsNaN(_plotWidth) || _plotWidth == 0)
                        return;
                }

                if (!Monitor.TryEnter(_dataLock))
                    return;

                try
                {
                    if (_traces == null)
                        return;

                    foreach (var trace in _traces)
                        if (!trace.SpectralDataAvailable)
                            return;
                }
                finally
                {
                    Monitor.Exit(_dataLock);
                }

                var retvalRedraw = Redraw;

                if (null == retvalRedraw)
                    return;

                retvalRedraw(null, EventArgs.Empty);
            }
        }

        #endregion

        #region Spectral Data

        /// <summary>
        /// Maps the bins that fall in the visible frequency range, plus a two-bin margin on each
        /// side, to pixel points, then thins them per pixel column with Reduce. It returns null for
        /// empty data or an unknown plot size. The size and the four axis limits are snapshotted
        /// together under _redrawLock.
        /// </summary>
        public IEnumerable<Point> SpectralDataToDataPoints(double[] spectralData,
            double traceMinimumFrequency, double frameLineSpacing)
        {
            Point[] pt = null;
            double dmaxFreq, dminFreq, maxAmp, minAmp, dLineSpacing;
            int iFirst, iLast;
            double width, height;
            lock (_redrawLock)
            {
                if ((null == spectralData) || (0 == spectralData.Length))
                    return null;

                width = Width;
                height = Height;

                if (double.IsNaN(width) || double.IsNaN(height)
                    || (width == 0) || (height == 0))
                    return null;

                dmaxFreq = MaximumFrequency;
                dminFreq = MinimumFrequency;
                maxAmp = MaximumAmplitude;
                minAmp = MinimumAmplitude;
                dLineSpacing = frameLineSpacing;

                CalculateStartAndEndIndex(spectralData, dminFreq, dmaxFreq, dLineSpacing, out iFirst, out iLast);

                // Makes the running frequency that of bin iFirst: the code treats the passed
                // frequency as bin 1's. Example: minimum 100 Hz, spacing 10 Hz, passed frequency
                // 10 gives iFirst 8, so the start is 10 + 7*10 = 80.
                traceMinimumFrequency += (iFirst - 1)*dLineSpacing;
            }

            if (iLast < 0)
                return null;

            // Built from the snapshotted limits and size, so the conversion matches one consistent
            // view even if a resize happens during the loop. The axis styles are read live.
            var calculations = new Calculations(dminFreq, dmaxFreq, minAmp, maxAmp, width, height, XAxisStyle, YAxisStyle);

            pt = new Point[iLast - iFirst];
            int n = 0;

            // One point per bin in [iFirst, iLast). The frequency advances by one line spacing per
            // bin, so X follows the bin index even on a logarithmic axis.
            for (int iDataIndex = iFirst; iDataIndex < iLast; ++iDataIndex)
            {
                pt[n].X = calculations.ConvertFrequencyToPosition(traceMinimumFrequency);
                pt[n++].Y = calculations.ConvertAmplitudeToPosition(spectralData[iDataIndex]);
                traceMinimumFrequency += dLineSpacing;
            }
            return Reduce(pt);
        }

        #region Protected Methods

        /// <summary>
        /// Converts the frequency limits to bin indices with a two-bin margin. Example: 100 to 1000
        /// Hz at 10 Hz spacing over 401 values gives start 10-2 = 8 and end 100+2 = 102. End is
        /// capped at the array length, and start is kept at least 1, so bin 0 is never plotted.
        /// </summary>
        private static void CalculateStartAndEndIndex(double[] spectralData, double dminFreq, double dmaxFreq, double dLineSpacing,
            out int startIndex, out int endIndex)
        {
            startIndex = ((int) (dminFreq/dLineSpacing)) - 2;
            endIndex = ((int) (dmaxFreq/dLineSpacing)) + 2;

            if (endIndex > spectralData.Length)
                endIndex = spectralData.Length;

            // When the visible range starts past the last bin, this backs the start up to show the
            // final couple of bins before the lower clamp runs.
            if (startIndex > endIndex)
                startIndex = endIndex - 2;

            if (startIndex < 1)
                startIndex = 1;
        }

        /// <summary>
        /// Collapses points that share the same pixel column to their lowest and highest values
        /// </summary>
        private Point[] Reduce(Point[] pt)
        {
            // Compacts the array in place: easedOut is the write position and count is the number
            // of extra points seen so far in the current pixel column. Each column keeps at most
            // four points: its first, two that end up holding the smaller and larger Y, and the
            // latest. Example with Y values 10,40,20,5,50,30 in one column gives 10,20,50,30.
            int lastX = 0;
            int count = 0;
            int easedOut = 0;
            for (int i = 0; i < pt.Length; i++)
            {
                var thisY = pt[i].Y;
                var thisX = (int) pt[i].X;
                // X is truncated to a whole pixel for comparison. lastX starts at 0, so leading
                // points with X in [0,1) count as extras of a column already in progress.
                if (thisX == lastX)
                {
                    pt[i].X = thisX;
                    count++;
                    if (count < 3)
                    {
                        pt[easedOut++] = pt[i];
                    }
                    else if (count == 3)
                    {
                        pt[easedOut++] = pt[i];
                        if (pt[easedOut - 3].Y > pt[easedOut - 2].Y)
                        {
                            var pt2 = pt[easedOut - 3];
                            pt[easedOut - 3] = pt[easedOut - 2];
                            pt[easedOut - 2] = pt2;

                        }
                    }
                    else
                    {
                        // From the fifth point on, the last slot is overwritten with the newest
                        // point so the column ends where the data continues. Only the Y of the min
                        // and max slots changes, so their X stays on this column.
                        pt[easedOut - 1] = pt[i];
                        if (thisY < pt[easedOut - 3].Y)
                        {
                            pt[easedOut - 3].Y = thisY;
                        }
                        else if (thisY > pt[easedOut - 2].Y)
                        {
                            pt[easedOut - 2].Y = thisY;
                        }
                    }
                }
                else
                {
                    pt[easedOut++] = pt[i];
                    count = 0;
                }
                lastX = thisX;
            }
            // Trims the array to the compacted length. The returned array is the same buffer that
            // was passed in, resized.
            Array.Resize(ref pt, easedOut);
            return pt;
        }

        #endregion
        /// <summary>
        /// Exposes the live history dictionary itself. Callers that modify it bypass
        /// _axisStabilityLock.
        /// </summary>
        public ConcurrentDictionary<double,Tuple<double, double>> YAxisStability
        {
            get
            {
                return m_lstYAxisStability;
            }
            set
            {
                if (m_lstYAxisStability == value)
                    return;

                m_lstYAxisStability = value;
            }
        }
        #endregion

        #region Properties

        public Visibility GridVisible
        {
            get
            {
                return _model.GridVisible;
            }
        }
        /// <summary>
        /// Stored only here. The view-change commands raise ViewChangeRequest instead of setting
        /// this.
        /// </summary>
        public ViewType ViewType
        {
            get
            {
                return _viewType;
            }
            set
            {
                if (_viewType == value)
                    return;

                _viewType = value;
                NotifyPropertyChanged("ViewType");
            }
        }

        public VisualizationViewModel SpectralDisplayVisualizationViewModel
        {
            get
            {
                return _model;
            }
        }

        /// <summary>
        /// Example: a ratio of 1.5 gives 105 * 1.5 = 157.5. A NaN ratio falls back to the base 105.
        /// </summary>
        public GridLength YAnnoWidth
        {
            get
            {
                double annoWidthRatio = _model.DisplayLayout.YAnnoWidthRatio;

                if (double.IsNaN(annoWidthRatio))
                    annoWidthRatio = 1.0;

                return new GridLength(_yAnnoWidth * annoWidthRatio);
            }
        }

        public GridLength XAnnoHeight
        {
            get
            {
                return _xAnnoWidth;
            }
        }

        public ISpectralDisplayTraceDataViewModel ActiveTrace
        {
            get
            {
                return _activeTrace;
            }
            set
            {
                if (value == _activeTrace)
                    return;

                _activeTrace = value;
                NotifyPropertyChanged("ActiveTrace");
            }
        }

        public Color ChartGridColor
        {
            get
            {
                return _model.DisplayLayout.GridColor;
            }
        }

        /// <summary>
        /// Created on first read. Registering _dataLock for collection synchronization lets WPF
        /// read the collection safely while CalculateYAxis refills it under the same lock. The
        /// initial ResizeYScale fills it before first use.
        /// </summary>
        public ReadOnlyObservableCollection<double> YDivisions
        {
            get
            {
                if (_readonlyYDivisions == null)
                {
                    _readonlyYDivisions = new ReadOnlyObservableCollection<double>(_yDivisions);
                    BindingOperations.EnableCollectionSynchronization(_readonlyYDivisions, _dataLock);
                    ResizeYScale();
                }

                return _readonlyYDivisions;
            }
        }

        public ReadOnlyObservableCollection<double> XDivisions
        {
            get
            {
                if (_readonlyXDivisions == null)
                {
                    _readonlyXDivisions = new ReadOnlyObservableCollection<double>(_xDivisions);
                    BindingOperations.EnableCollectionSynchronization(_readonlyXDivisions, _dataLock);
                    ResizeXScale();
                }

                return _readonlyXDivisions;
            }
        }

        public ISpectralDisplayYAxisSetup DisplayYAxisSetup
        {
            get
            {
                return _model.DisplayYAxisSetup;
            }
        }

        protected ISpectralDisplayXAxisSetup DisplayXAxisSetup
        {
            get
            {
                return _model.DisplayXAxisSetup;
            }
        }

        /// <summary>
        /// Created once. It sets the active page's active trace; the highlight is updated by
        /// HighlightActiveTrace when the layout reports an ActiveTrace change.
        /// </summary>
        public ICommand ActivateTrace
        {
            get
            {
                return _activateTrace ?? (_activateTrace = new RelayCommand<ISpectralDisplayTraceDataViewModel>(t =>
                {
                    SetActiveTrace(t);
                }));
            }
        }

        public SpectralDisplayXAxisStyle XAxisStyle
        {
            get
            {
                return _model.DisplayXAxisSetup.Style;
            }
        }

        public SpectralDisplayYAxisStyle YAxisStyle
        {
            get
            {
                return _model.DisplayYAxisSetup.Style;
            }
        }

        public Color BackColor
        {
            get
            {
                return _model.DisplayLayout.BackColor;
            }
        }

        public Color ForeColor
        {
            get
            {
                return _model.DisplayLayout.ForeColor;
            }
        }

        public Color GridColor
        {
            get
            {
                return _model.DisplayLayout.GridColor;
            }
        }

        public System.Drawing.Font Font
        {
            get
            {
                return _model.DisplayLayout.Font;
            }
        }

        /// <summary>
        /// Created on first read with the current IsReadWrite as CanExecute. UpdateCommands
        /// refreshes that value only for commands that already exist.
        /// </summary>
        private BasicCommand m_channelUp;
        private BasicCommand m_channelDown;

        public ICommand ChannelUp
        {
            get
            {
                return m_channelUp ?? (m_channelUp = new BasicCommand(ChannelUpCommand, _model.IsReadWrite));
            }
        }

        public ICommand ChannelDown
        {
            get
            {
                return m_channelDown ?? (m_channelDown = new BasicCommand(ChannelDownCommand, _model.IsReadWrite));
            }
        }

        /// <summary>
        /// Always hidden in the base class; derived plots may override it. It is re-notified
        /// together with LinkedDisplayName when the linked display changes.
        /// </summary>
        public virtual Visibility ShowLindedDisplayLabel
        {
            get
            {
                return Visibility.Hidden;
            }
        }

        public string LinkedDisplayName
        {
            get
            {
                return _model.DisplayLayout.LinkedDisplay;
            }
        }

        public event EventHandler<ViewType> ViewChangeRequest;

        /// <summary>
        /// Visible whenever the layout's live behaviour is anything other than Disabled.
        /// </summary>
        public System.Windows.Visibility viewBlocked
        {
            get
            {
                if (this.SpectralDisplayVisualizationViewModel.DisplayLayout.LiveBehaviour != SpectralDisplayLiveBehaviour.Disabled)
                {
                    return System.Windows.Visibility.Visible;
                }
                else
                {
                    return System.Windows.Visibility.Hidden;
                }
            }
        }

        private BasicCommand m_changeViewToReview;

        public ICommand ChangeViewToReview
        {
            get
            {
   
                return m_changeViewToReview ?? (m_changeViewToReview = new BasicCommand(ChangeViewToReviewCommand, _model.IsReadWrite));
            }
        }

        /// <summary>
        /// The view-change commands only raise ViewChangeRequest; the listener decides whether and
        /// how ViewType changes.
        /// </summary>
        private void ChangeViewToReviewCommand()
        {
            ViewChangeRequest?.Invoke(this, Perception.Components.ViewType.Review);
        }

        private BasicCommand m_changeViewToLive;

        public ICommand ChangeViewToLive
        {
            get
            {
                return m_changeViewToLive ?? (m_changeViewToLive = new BasicCommand(ChangeViewToLiveCommand, _model.IsReadWrite));
            }
        }

        private void ChangeViewToLiveCommand()
        {
            ViewChangeRequest?.Invoke(this, Perception.Components.ViewType.Live);
        }

        private BasicCommand m_changeViewToZoom;

        public ICommand ChangeViewToZoom
        {
            get
            {
                return m_changeViewToZoom ?? (m_changeViewToZoom = new BasicCommand(ChangeViewToZoomCommand, _model.IsReadWrite));
            }
        }

        private void ChangeViewToZoomCommand()
        {
            ViewChangeRequest?.Invoke(this, Perception.Components.ViewType.Zoom);
        }

        private BasicCommand m_changeViewToAltZoom;

        public ICommand ChangeViewToAltZoom
        {
            get
            {
                return m_changeViewToAltZoom ?? (m_changeViewToAltZoom = new BasicCommand(ChangeViewToAltZoomCommand, _model.IsReadWrite));
            }
        }

        private void ChangeViewToAltZoomCommand()
        {
            ViewChangeRequest?.Invoke(this, Perception.Components.ViewType.AltZoom);
        }

        /// <summary>
        /// Builds a new collection on every read and marks the entry for the current ViewType with
        /// a bullet icon. Only one entry can match, so the single Image element is given to at most
        /// one menu item. Live is offered only when a live view model exists.
        /// </summary>
        public System.Collections.ObjectModel.Collection<System.Windows.Controls.MenuItem> MenuItems
        {
            get
            {
                var dibitmap = new System.Drawing.Bitmap(Properties.Resources.BulletSmall_16x16, Properties.Resources.BulletSmall_16x16.Size);
                var wpfBitmap = BitmapConversion.ToWpfBitmapWithPngStream(dibitmap);
                Image img = new Image {Source = wpfBitmap};
                System.Collections.ObjectModel.Collection<System.Windows.Controls.MenuItem> items = new System.Collections.ObjectModel.Collection<System.Windows.Controls.MenuItem>();
                items.Add(new MenuItem { Header = Properties.Resources.IDS_REVIEW, Command = ChangeViewToReview, Icon = (ViewType == Perception.Components.ViewType.Review) ? img : null});

                if (this._model.LiveViewModel != null)
                {
                    items.Add(new MenuItem { Header = Properties.Resources.IDS_LIVE, Command = ChangeViewToLive, Icon = (ViewType == Perception.Components.ViewType.Live) ? img : null });
                }

                items.Add(new MenuItem { Header = Properties.Resources.IDS_ZOOM, Command = ChangeViewToZoom, Icon = (ViewType == Perception.Components.ViewType.Zoom) ? img : null });
                items.Add(new MenuItem { Header = Properties.Resources.IDS_ALTZOOM, Command = ChangeViewToAltZoom, Icon = (ViewType == Perception.Components.ViewType.AltZoom) ? img : null });
                   
                return items ;
            }
        }

        private BitmapSource _linkImg;

        /// <summary>
        /// Converted once and cached. Magenta pixels in the source bitmap become transparent.
        /// </summary>
        public BitmapSource LinkImg
        {
            get
            {
                if (_linkImg == null)
                {
                    var dibitmap = new System.Drawing.Bitmap(Properties.Resources.FFTDisplay_LinkIcon_On_24x12_8bit, Properties.Resources.FFTDisplay_LinkIcon_On_24x12_8bit.Size);
                    dibitmap.MakeTransparent(System.Drawing.Color.FromArgb(255, 0, 255));
                    _linkImg = BitmapConversion.ToWpfBitmapWithPngStream(dibitmap);
                }

                return _linkImg;
            }
        }

        /// <summary>
        /// Gets the start time in "double" format
        /// </summary>
        protected virtual double DoubleStartTime
        {
            get
            {
                if(_model.DisplayLayout.CurrentCursorType == CursorType.Averaging)
                {
                   return _model.SpectralSetup.Averaging_StartTime;
                }

                else
                {
                    return _model.DisplayLayout.DisplayedStartTime;
                }
                
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Computed lazily on first read while empty. CalculateStartTime assigns through the
        /// setter, which raises the notification.
        /// </summary>
        public virtual string StartTime
        {
            get
            {
                if (string.IsNullOrEmpty(_startTime))
                    CalculateStartTime();

                return _startTime;
            }
            set
            {
                if (_startTime == value)
                    return;

                _startTime = value;
                NotifyPropertyChanged("StartTime");
            }
        }

        /// <summary>
        /// Unlike YDivisions, the getter takes _dataLock, so creation and the first fill happen
        /// under it. The lock is re-entrant, so ResizeYScale locking again is harmless.
        /// </summary>
        public ReadOnlyObservableCollection<IScaleItem> YScale
        {
            get
            {
                lock (_dataLock)
                {
                    if (_readonlyYScale == null)
                    {
                        _readonlyYScale = new ReadOnlyObservableCollection<IScaleItem>(_yScale);
                        BindingOperations.EnableCollectionSynchronization(_readonlyYScale, _dataLock);
                        ResizeYScale();
                    }

                    return _readonlyYScale;
                }
            }
        }

        public ReadOnlyObservableCollection<IScaleItem> XScale
        {
            get
            {
                lock (_dataLock)
                {
                    if (_readonlyXScale == null)
                    {
                        _readonlyXScale = new ReadOnlyObservableCollection<IScaleItem>(_xScale);
                        BindingOperations.EnableCollectionSynchronization(_readonlyXScale, _dataLock);
                        ResizeXScale();
                    }

                    return _readonlyXScale;
                }
            }
        }

        /// <summary>
        /// With AutoScale off, the fixed value from the axis setup is returned and the stored value
        /// is ignored. The setter still stores the value and rescales, so the stored value shows
        /// again once AutoScale is switched back on.
        /// </summary>
        public virtual double MinimumFrequency
        {
            get
            {
                if (!DisplayXAxisSetup.AutoScale)
                    return DisplayXAxisSetup.MinimumFrequencyFixed;

                return _minfreq;
            }
            set
            {
                if (_minfreq == value)
                    return;

                _minfreq = value;
                ResizeXScale();
                NotifyPropertyChanged("MinimumFrequency");
            }
        }

        /// <summary>
        /// Raises a notification under the SpectralValuesChanged field's name to tell bindings that
        /// new data arrived.
        /// </summary>
        public void SpectralDataChanged()
        {
            NotifyPropertyChanged("SpectralValuesChanged");
        }

        public virtual double MaximumFrequency
        {
            get
            {
                if (!DisplayXAxisSetup.AutoScale)
                    return DisplayXAxisSetup.MaximumFrequencyFixed;

                return _maxfreq;
            }
            set
            {
                if (_maxfreq == value)
                    return;

                _maxfreq = value;
                ResizeXScale();
                NotifyPropertyChanged("MaximumFrequency");
            }
        }

        /// <summary>
        /// Same fixed-versus-auto selection as the frequency limits. Each change rebuilds the Y
        /// scale through ResizeYScale.
        /// </summary>
        public virtual double MinimumAmplitude
        {
            get
            {
                if (!DisplayYAxisSetup.AutoScale)
                    return DisplayYAxisSetup.MinimumValueFixed;

                return _minAmplitude;
            }
            set
            {
                if (_minAmplitude == value)
                    return;

                _minAmplitude = value;
                ResizeYScale();
                NotifyPropertyChanged("MinimumAmplitude");
            }
        }

        public virtual double MaximumAmplitude
        {
            get
            {
                if (!DisplayYAxisSetup.AutoScale)
                    return DisplayYAxisSetup.MaximumValueFixed;

                return _maxAmplitude;
            }
            set
            {
                if (_maxAmplitude == value)
                    return;

                _maxAmplitude = value;
                ResizeYScale();
                NotifyPropertyChanged("MaximumAmplitude");
            }
        }

        public bool IsWinSelectionVisible
        {
            get
            {
                return _isWinSelectionVisible;
            }
            set
            {
                if (_isWinSelectionVisible == value)
                    return;

                _isWinSelectionVisible = value;
                NotifyPropertyChanged("IsWinSelectionVisible");
            }
        }
        #endregion

        #region FFTDataProcessing

        /// <summary>
        /// Spans the frequency range of the current frames of all SpectralTraceModel traces on the
        /// active page, rounding the running range after each frame. The frame argument plays no
        /// part. If no trace has a frame, both limits stay NaN and nothing changes.
        /// </summary>
        public virtual void UpdateAutoScaleXAxis(IFFTFrame c)
        {
            if(_model.DisplayLayout.ActivePage == null)
            {
                return;
            }

            double _minimumFrequency = double.NaN;
            double _maximumFrequency = double.NaN;

            ReadOnlyCollection traces = _model.DisplayLayout.ActivePage.Traces;

            foreach (var item in traces)
            {
                var obj = item as SpectralTraceModel;

                if (obj != null)
                {
                    var f = obj.CurrentFrame;

                    if (f != null)
                    {
                        // A NaN running value is always replaced, so the first frame seeds the
                        // range and later frames can only widen it.
                        if ((f.MinimumFrequency < _minimumFrequency) || double.IsNaN(_minimumFrequency))
                            _minimumFrequency = f.MinimumFrequency;

                        if ((f.MaximumFrequency > _maximumFrequency) || double.IsNaN(_maximumFrequency))
                            _maximumFrequency = f.MaximumFrequency;

                        { _model.DisplayLayout.RoundFrequencyScale(ref _minimumFrequency, ref _maximumFrequency); }
                    }
                }
            }

            if (double.IsNaN(_minimumFrequency) || double.IsNaN(_maximumFrequency))
                return;

            // Each setter rescales only when its value changes, so one update costs at most two
            // X-axis rebuilds.
            MaximumFrequency = _maximumFrequency;
            MinimumFrequency = _minimumFrequency;
        }

        /// <summary>
        /// Clears only the history. Unlike ClearYAxisStabilityList, it leaves a partly collected
        /// round in namedBarrier and currentLimits.
        /// </summary>
        public virtual void ClearYAxisAveragingList()
        {
            lock (_axisStabilityLock)
            {
                m_lstYAxisStability.Clear();
            }
        }

        /// <summary>
        /// Collects each source's rounded amplitude limits until every expected source has reported
        /// (a barrier). It then stores the round's overall min and max under the current start
        /// time, drops entries older than the stability window, and sets the Y limits to the
        /// extremes of what remains. Example: traces giving -80..-10 and -100..0 store (-100, 0).
        /// </summary>
        public virtual void UpdateAutoScaleYAxis(IFFTFrame newFrame)
        {
            if (_model.DisplayLayout.ActivePage == null)
            {
                return;
            }

            if (_model.DisplaySetup.YScale.AutoScale == false)
            {
                return;
            }

            double curAverageTime = DoubleStartTime;

            lock (_axisStabilityLock)
            {
                // A missing frame still counts as a report. The placeholder name is shared, so all
                // null frames in a round count as one source.
                if (newFrame == null)
                {
                    namedBarrier.Add("---");
                    return;
                }

                double _minimumAmplitude = newFrame.MinimumValue;
                double _maximumAmplitude  = newFrame.MaximumValue;

                // Limits of exactly zero on both ends are left unrounded. NaN limits are not
                // collected, but their source still counts toward the barrier.
                if(_minimumAmplitude !=0 || _maximumAmplitude != 0)
                {
                    _model.DisplayLayout.RoundScale(ref _minimumAmplitude, ref _maximumAmplitude);
                }

                if(!double.IsNaN(_minimumAmplitude) && !double.IsNaN(_maximumAmplitude))
                {
                    currentLimits.Add(_minimumAmplitude);
                    currentLimits.Add(_maximumAmplitude);
                }

                namedBarrier.Add(newFrame.TimeDataSource);

                // The barrier size is the trace count. For an exact LiveLinePlotViewModel only
                // traces with a positive live start time count, so traces not yet started don't
                // stall the round. With no traces the round completes immediately.
                int count = this._traces?.Count ?? 0;
                if (this.GetType() == typeof(LiveLinePlotViewModel))
                {
                    count = this._traces?.Count(t => (t as LiveTraceViewModel).LiveDataStartTime > 0) ?? 0;
                }

                if (namedBarrier.Count < count)
                    return;

                namedBarrier.Clear();

                if (currentLimits.Count > 0)
                {
                    // Keyed by start time, so a second round at the same time replaces the first
                    // instead of adding to it.
                    m_lstYAxisStability[curAverageTime] = new Tuple<double, double>(currentLimits.Min, currentLimits.Max);
                }

                currentLimits.Clear();
            }

            // Clipping and the limit update run after the lock is released. The limit setters
            // rebuild the Y scale under _dataLock, so neither lock is held while the other is
            // taken here.
            ClipAverageValues(curAverageTime);

            if (m_lstYAxisStability.Count == 0)
                return;

            MinimumAmplitude = GetMin(m_lstYAxisStability);
            MaximumAmplitude = GetMax(m_lstYAxisStability);
        }

        /// <summary>
        /// Returns double.MaxValue for an empty dictionary (GetMax returns double.MinValue).
        /// Callers check Count first so these never become axis limits.
        /// </summary>
        private double GetMin(IDictionary<double, Tuple<double, double>> dict)
        {
            double curMin = double.MaxValue;

            foreach(var t in dict.Values)
            {
                curMin = Math.Min(curMin, t.Item1);
            }
            return curMin;
        }

        private double GetMax(IDictionary<double, Tuple<double, double>> dict)
        {
            double curMax = double.MinValue;

            foreach (var t in dict.Values)
            {
                curMax = Math.Max(curMax, t.Item2);
            }
            return curMax;
        }

        /// <summary>
        /// Example: start time 12 with a window of 5 removes keys below 7 and keeps 7 through 12.
        /// The keys are copied to a list first so that removal doesn't disturb the enumeration.
        /// </summary>
        private void ClipAverageValues(double startTime)
        {
            var nextTime = startTime - _stabilityHistory;

            foreach (var time in m_lstYAxisStability.Keys.ToList())
            {
                if (time < nextTime)
                {
                    Tuple<double, double> tupleVal;
                    m_lstYAxisStability.TryRemove(time, out tupleVal);
                }
            }
        }

        #endregion

        #region Cursors

        /// <summary>
        /// Getter-only with no initializer, so it is null in this class unless a derived class
        /// overrides it. The same applies to WindowSelectionDialogViewModel.
        /// </summary>
        public virtual CursorDialogViewModel CursorDialogViewModel { get; }

        public virtual WindowSelectionDialogViewModel WindowSelectionDialogViewModel { get; }

        public ReadOnlyObservableCollection<ISpectralDisplayCursor> HorizontalCursors { get { return _model.DisplayLayout.HorizontalCursors; } }

        public ReadOnlyObservableCollection<ISpectralDisplayCursor> VerticalCursors { get { return _model.DisplayLayout.VerticalCursors; } }

        public bool HorizontaCursorsVisible
        {
            get
            {
                return _model.DisplayLayout.HorizontalCursorsVisible;
            }
        }

        public bool VerticalCursorsVisible
        {
            get
            {
                return _model.DisplayLayout.VerticalCursorsVisible;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Re-raises layout and setup changes under the names this class's own properties use, so
        /// views bound here refresh.
        /// </summary>
        void OnVisualizationChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "GridVisible":
                    NotifyPropertyChanged("GridVisible");
                    break;
            }
        }

        void OnLayoutChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "BackColor":
                    NotifyPropertyChanged("BackColor");
                    break;

                case "ForeColor":
                    NotifyPropertyChanged("ForeColor");
                    break;

                case "GridColor":
                    NotifyPropertyChanged("GridColor");
                    break;

                case "Font":
                    NotifyPropertyChanged("Font");
                    break;

                // A new page means a different set of traces, so the trace collection is flagged
                // for rebuild.
                case "ActivePage":
                    ResetData();
                    break;

                case "DisplayedStartTime":
                    CalculateStartTime();
                    break;

                case "ActiveView":
                    NotifyPropertyChanged("ViewType");
                    break;

                case "ActiveTrace":
                    HighlightActiveTrace();
                    break;

                // With auto-scale, the range is first recomputed from the current frames; the
                // scale is then rebuilt for the new division count.
                case "HorizontalDivisions":
                    if (_model.DisplayXAxisSetup.AutoScale)
                        UpdateAutoScaleXAxis(null);
                    ResizeXScale();
                    break;

                // With auto-scale, the limits are reapplied from the stored history before the
                // scale is rebuilt with the new division count.
                case "VerticalDivisions":
                    if (_model.DisplayYAxisSetup.AutoScale)
                    {
                        lock(_axisStabilityLock)
                        {
                            if(m_lstYAxisStability.Count > 0)
                            {
                                MinimumAmplitude = GetMin(m_lstYAxisStability);
                                MaximumAmplitude = GetMax(m_lstYAxisStability);
                            }
                        }
                    }
                    ResizeYScale();
                    break;

                case "VerticalCursors":
                    NotifyPropertyChanged("VerticalCursors");
                    break;

                case "HorizontalCursors":
                    NotifyPropertyChanged("HorizontalCursors");
                    break;

                case "VerticalCursorsVisible":
                    NotifyPropertyChanged("VerticalCursorsVisible");
                    break;
                case "HorizontalCursorsVisible":
                    // Published under the property's own spelling, HorizontaCursorsVisible, so
                    // bindings on that property update.
                    NotifyPropertyChanged("HorizontaCursorsVisible");
                    break;

                case "YAnnoWidthRatio":
                    NotifyPropertyChanged("YAnnoWidth");
                    break;

                case "Restrictions":
                    UpdateCommands();
                    break;

                case "LinkedDisplay":
                    NotifyPropertyChanged("LinkedDisplayName");                    
                    NotifyPropertyChanged("ShowLindedDisplayLabel");
                    break;
            }
        }

        /// <summary>
        /// The fixed limits and the AutoScale flag change what the limit getters return, so those
        /// names are re-notified and the scale is rebuilt.
        /// </summary>
        protected virtual void OnXAxisChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Style":
                    NotifyPropertyChanged("XAxisStyle");
                    ResizeXScale();
                    break;

                case "MaximumFrequencyFixed":
                    NotifyPropertyChanged("MaximumFrequency");
                    ResizeXScale();
                    break;

                case "MinimumFrequencyFixed":
                    NotifyPropertyChanged("MinimumFrequency");
                    ResizeXScale();
                    break;

                case "AutoScale":
                    NotifyPropertyChanged("MaximumFrequency");
                    NotifyPropertyChanged("MinimumFrequency");
                    ResizeXScale();
                    break;
            }
        }

        protected virtual void OnYAxisChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Style":
                    NotifyPropertyChanged("YAxisStyle");
                    ResizeYScale();
                    break;

                case "MaximumValueFixed":
                    NotifyPropertyChanged("MaximumAmplitude");
                    ResizeYScale();
                    break;

                case "MinimumValueFixed":
                    NotifyPropertyChanged("MinimumAmplitude");
                    ResizeYScale();
                    break;

                case "AutoScale":
                    NotifyPropertyChanged("MaximumAmplitude");
                    NotifyPropertyChanged("MinimumAmplitude");
                    ResizeYScale();
                  
                    break;
            }
        }

        #endregion

        #region Review Specific Properties

        /// <summary>
        /// Under _dataLock it first disposes a collection flagged by ResetData. It then builds a
        /// new one from the layout's traces if none exists and starts its data flow. The new
        /// collection is synchronized on its own SyncRoot rather than on _dataLock.
        /// </summary>
        public virtual ReadOnlyObservableCollection<ISpectralDisplayTraceDataViewModel> TraceData
        {
            get
            {
                lock (_dataLock)
                {
                    if (_resetData)
                    {
                        if (_readonlyTraces != null)
                            _readonlyTraces.Dispose();

                        if (_traces != null)
                            _traces.Dispose();

                        _readonlyTraces = null;
                        _traces = null;
                        _resetData = false;
                    }

                    if (_traces == null)
                    {
                        _traces = new VisualizationViewModel.ReviewTraceDataViewModelCollection(_model.DisplayLayout, _model.DisplaySetup, _model.SpectralSetup, _model.DisplayLayout.Traces, this);

                        _readonlyTraces = new ReadOnlyObservableCollection<ISpectralDisplayTraceDataViewModel>(_traces);
                        BindingOperations.EnableCollectionSynchronization(_readonlyTraces, ((System.Collections.ICollection)_traces).SyncRoot);

                        // ReplayLink is just the collection cast, so it changes whenever the
                        // collection is rebuilt.
                        NotifyPropertyChanged("ReplayLink");

                        HighlightActiveTrace();

                        // With averaging enabled and both reset times set, the averaging request
                        // replaces the usual invalidation of the first trace. The times are
                        // cleared so a later rebuild won't repeat the request. If averaging is
                        // disabled the times are kept until a rebuild with averaging runs.
                        if (_traces.Count == 0)
                            return _readonlyTraces;

                        // with averaging enabled and valid reset times, request average data using those times
                        if (_model.SpectralSetup.AveragingEnabled && !double.IsNaN(_resetTime) && !double.IsNaN(_resetAverageTime))
                        {
                            var link = _traces as IAveragingReplayDataLink;
                            if (link != null) link.ManualRequest(_resetTime, _resetAverageTime, _resetAverageTime, true);

                            _resetAverageTime = double.NaN;
                            _resetTime = double.NaN;
                            return _readonlyTraces;
                        }

                        ((ReviewTraceViewModel) _traces[0]).OnDataInvalidated(null, EventArgs.Empty);
                    }
                }

                return _readonlyTraces;
            }
        }

        /// <summary>
        /// Null when there is no collection or when it does not implement the averaging link.
        /// </summary>
        public IAveragingReplayDataLink ReplayLink
        {
            get
            {
                return _traces as IAveragingReplayDataLink;
            }
        }

        #endregion

        #region Freeze and Defreeze
        /// <summary>
        /// Cancels each trace's data subscription; Defrost recreates them. Both do nothing before
        /// TraceData has built the collection.
        /// </summary>
        public void FreezeLive()
        {
            if (_traces == null)
                return;

            foreach (var trace in _traces)
                trace.CancelSubscription(false);
        }

        public void Defrost()
        {
            if (_traces == null)
                return;

            foreach (var trace in _traces)
                trace.CreateSubscription();
        }

        #endregion

        #region Keyboard Channel Commands

        /// <summary>
        /// Moves the active trace one position up (previous index) or down, clamped to the range 1
        /// to TraceCount, which the code treats as the page's index range. Example: at index 1, Up
        /// gives 0, which is clamped back to 1, so the same trace is reassigned.
        /// </summary>
        private void ChannelChange(bool bIsUp)
        {
            var page = _model.DisplayLayout.ActivePage;
            var currentTrace = page?.ActiveTrace;

            if (currentTrace == null)
                return;

            var currentIndex = page.IndexOf(currentTrace);
            if (currentIndex == -1)
                return;

            currentIndex = (bIsUp) ? currentIndex - 1 : currentIndex + 1;

            int newIndex = currentIndex;

            if (newIndex < 1)
                newIndex = 1;
            else if (newIndex > page.TraceCount)
                newIndex = page.TraceCount;

            var newTrace = page.GetTrace(newIndex);

            if (newTrace == null)
                return;

            page.ActiveTrace = newTrace;
        }

        private void ChannelUpCommand()
        {
            ChannelChange(true);
        }

        private void ChannelDownCommand()
        {
            ChannelChange(false);
        }

        /// <summary>
        /// Called when restrictions change. Commands not yet created pick up IsReadWrite when first
        /// built.
        /// </summary>
        private void UpdateCommands()
        {

            if (m_channelUp != null)
            {
                m_channelUp.CanExecute = _model.IsReadWrite;
            }

            if (m_channelDown != null)
            {
                m_channelDown.CanExecute = _model.IsReadWrite;
            }
        }

        #endregion

        /// <summary>
        /// Requires an active page and a trace whose Trace is an IWPFBaseTrace; otherwise the call
        /// throws.
        /// </summary>
        private void SetActiveTrace(ISpectralDisplayTraceDataViewModel trace)
        {
            var activePage = _model.DisplayLayout.ActivePage;
            activePage.ActiveTrace = (IWPFBaseTrace)trace.Trace;
        }

        /// <summary>
        /// Flags exactly those traces that wrap the layout's active trace. If none match,
        /// ActiveTrace keeps its previous value.
        /// </summary>
        protected void HighlightActiveTrace()
        {
            if (_traces == null)
                return;

            var activeTrace = _model.DisplayLayout.ActiveTrace;

            foreach (var trace in _traces)
            {
                trace.IsActive = (trace.Trace == activeTrace);

                if (trace.Trace == activeTrace)
                    ActiveTrace = trace;
            }
        }

        #region Private Methods

        /// <summary>
        /// The lock is the one registered for synchronizing the scale and division collections, so
        /// bound views never see a half-rebuilt scale. Because _dataLock is static, all plot
        /// instances share it.
        /// </summary>
        protected void ResizeYScale()
        {
            lock (_dataLock)
                CalculateYAxis();
        }

        protected void ResizeXScale()
        {
            lock (_dataLock)
                CalculateXAxis();
        }

        /// <summary>
        /// Rebuilds the Y labels and grid fractions. Fraction 1 is the minimum (bottom) and 0 is
        /// the maximum (top). The divisions hold only interior lines. The style comes from
        /// DisplaySetup.YScale.
        /// </summary>
        private void CalculateYAxis()
        {
            if (double.IsNaN(MinimumAmplitude) || double.IsNaN(MaximumAmplitude))
                return;

            var scaleData = _yScale;
            var divisions = _yDivisions;
            SpectralDisplayYAxisStyle axisStyle = this._model.DisplaySetup.YScale.Style;

            if (axisStyle != SpectralDisplayYAxisStyle.Logarithmic)
            {
                //linear
                var divs = _model.DisplayLayout.VerticalDivisions;

                scaleData.Clear();
                divisions.Clear();

                // Linear example: -120 to 20 dB with 7 divisions gives steps of 20: -120 at 1,
                // -100 at 6/7, and so on up to 20 at 0. Equal limits collapse to a single label
                // because duplicates are skipped.
                AddToCollection(scaleData, MinimumAmplitude, 1.0, null);

                double _division = 1.0/divs;
                double _increment = (MaximumAmplitude - MinimumAmplitude)/divs;

                for (int i = 1; i < divs; i++)
                {
                    double _thisDivision = _division * i;
                    AddToCollection(scaleData, MinimumAmplitude + _increment*i, 1-_thisDivision, null);
                    divisions.Add((1-_thisDivision));
                }

                AddToCollection(scaleData, MaximumAmplitude, 0, null);
            }
            else
            {
                // A non-positive minimum has no logarithm, so the range is set to five decades
                // below the maximum. A non-positive or non-finite maximum makes the loop exit
                // early or never run, leaving the scale empty.
                var maxLog = Math.Log10(MaximumAmplitude);
                double minLog;
                if (MinimumAmplitude > 0)
                    minLog = Math.Log10(MinimumAmplitude);
                else
                    minLog = Math.Log10(MaximumAmplitude / 100000);
                double logRange = maxLog - minLog;

                double startIndex = Math.Floor(minLog);

                scaleData.Clear();
                divisions.Clear();

                int gridOverallCount = 0;
                double logMarker = startIndex;

                // Walks decade by decade from the floor of the minimum, placing a grid line at 1
                // to 10 times each power of ten within range. The while test uses the last marker
                // computed by the inner loop.
                while (logMarker <= maxLog)
                {
                    if (!IsValid(logMarker) || !IsValid(maxLog))
                        return;

                    for (int marker = 1; marker <= 10; marker++)
                    {
                        logMarker = Math.Log10(marker) + startIndex;

                        if (logMarker < minLog)
                            continue;

                        if (logMarker > maxLog)
                            break;

                        double markerValue = double.NaN;

                        // Under three decades every grid line is labelled. Otherwise only the
                        // decade marks (marker 10) are labelled: a NaN value adds the grid line
                        // but AddToCollection drops the label.
                        if (logRange < 3) // too few auto-division points
                            markerValue = Math.Pow(10, logMarker);

                        if (marker == 10)
                            markerValue = Math.Pow(10, logMarker);

                        double logPosition = (logMarker - minLog) / (maxLog - minLog);
                        AddToCollection(scaleData, markerValue, (1 - logPosition), null);
                        divisions.Add(1 - logPosition);

                        gridOverallCount++;

                    }

                    startIndex++;
                }
            }
        }

        /// <summary>
        /// Rebuilds the X labels and grid fractions from 0 (left, minimum) to 1 (right, maximum).
        /// Every style other than Linear gets the logarithmic layout.
        /// </summary>
        private void CalculateXAxis()
        {
            if (double.IsNaN(MinimumFrequency) || double.IsNaN(MaximumFrequency))
                return;

            var scaleData = _xScale;
            var divisions = _xDivisions;
            SpectralDisplayXAxisStyle axisStyle = this._model.DisplaySetup.XScale.Style;

            if (axisStyle == SpectralDisplayXAxisStyle.Linear)
            {
                //linear
                var divs = _model.DisplayLayout.HorizontalDivisions;

                scaleData.Clear();
                divisions.Clear();                

                AddToCollection(scaleData, MinimumFrequency, 0, "Hz");

                double _division = 1.0/divs;
                double _increment = (MaximumFrequency - MinimumFrequency)/divs;

                // Starts at i = 0, so the line at 0 is included; its label repeats the minimum and
                // is skipped. Example: 0 to 10000 Hz with 10 divisions gives labels every 1000 Hz
                // and lines at 0 through 0.9.
                for (int i = 0; i < divs; i++)
                {
                    double _thisDivison = _division * i;
                    AddToCollection(scaleData, MinimumFrequency + _increment*i, _thisDivison, "Hz");
                    divisions.Add(_thisDivison);
                }

                AddToCollection(scaleData, MaximumFrequency, _division * divs, "Hz");
            }
            else
            {
                // Non-positive limits are replaced for the logarithm: the minimum by 1 Hz and the
                // maximum by 10000 times the minimum. The edge labels still show the unmodified
                // limits.
                double minFreq = MinimumFrequency;
                if (minFreq <= 0)
                    minFreq = 1.0;

                double maxFreq = MaximumFrequency;
                if (maxFreq <= 0)
                    maxFreq = minFreq * 10000.0;

                double minLog = Math.Log10(minFreq);
                double maxLog = Math.Log10(maxFreq);
                double range = maxLog - minLog;

                double startIndex = Math.Floor(minLog);
                          
                scaleData.Clear();
                divisions.Clear();

                int gridOverallCount = 0;
                double logMarker = startIndex;
                AddToCollection(scaleData, MinimumFrequency, 0, "Hz");

                while (logMarker <= maxLog)
                {
                    if (!IsValid(logMarker) || !IsValid(maxLog))
                        return;

                    for (int marker = 1; marker <= 10; marker++)
                    {
                        logMarker = Math.Log10(marker) + startIndex;

                        if (logMarker < minLog)
                            continue;

                        if (logMarker > maxLog)
                            break; 

                        double markerValue = double.NaN;

                        // Under three decades every line is labelled. Otherwise only markers 1 and
                        // 10, that is, the powers of ten. Example: 10 Hz to 10 kHz labels 10, 100,
                        // 1000 and 10000.
                        if (range < 3) // too few auto-division points
                            markerValue = Math.Pow(10, logMarker);

                        if (marker ==10 || marker == 1)
                            markerValue = Math.Pow(10, logMarker);

                        double logPosition = (logMarker - minLog) / (maxLog - minLog);
                        AddToCollection(scaleData, markerValue, logPosition, "Hz");
                        divisions.Add(logPosition);
                        gridOverallCount++;
                    }

                    startIndex++;
                }
                AddToCollection(scaleData, MaximumFrequency, 1, "Hz");
            }
        }

        /// <summary>
        /// Skips NaN values and any value already present by exact comparison. This drops repeated
        /// edge labels and the shared point where one decade's 10 meets the next decade's 1.
        /// Percent is the position along the axis as a fraction.
        /// </summary>
        private void AddToCollection(ObservableCollection<IScaleItem> collection, double value, double percent, string unit)
        {
            if (double.IsNaN(value) || collection.Any(c => c.DoubleValue == value))
                return;

            var scaleItem = new ScaleItem();
            scaleItem.SetValue(value);
            scaleItem.Percentage = percent;
            scaleItem.Units = unit;
            collection.Add(scaleItem);
        }

        private bool IsValid(double value)
        {
            return !(double.IsNaN(value) || double.IsInfinity(value));
        }

        /// <summary>
        /// Uses the invalid-value placeholder while the displayed start time is NaN. Otherwise it
        /// converts DoubleStartTime, which may be the averaging start, through the linked display,
        /// and formats the result into the start-time resource text.
        /// </summary>
        private void CalculateStartTime()
        {
            var startTimeString = FloatingPoint.InvalidValue;
            if(!double.IsNaN(_model.DisplayLayout.DisplayedStartTime))
            {
                startTimeString = Common.Helpers.DisplayHelper.ConvertTimeToString(_model.DisplayLayout.LinkedDisplayObject, DoubleStartTime);
            }

            StartTime = string.Format(Properties.Resources.IDS_SpectralDisplay_STARTTIME, startTimeString);
        }

        #endregion
        #region Private Instance Variables

        /// <summary>
        /// Static, so shared by every instance of every derived plot. A rebuild in one plot makes
        /// the Width and Height setters of all plots skip their redraw.
        /// </summary>
        protected static object _dataLock = new object();

        #endregion

        /// <summary>
        /// True only for a logarithmic X axis with auto-scale on; derived classes may override it.
        /// </summary>
        protected virtual bool GetAdvancedScaling()
        {
            return _model.DisplayXAxisSetup.Style == SpectralDisplayXAxisStyle.Logarithmic && _model.DisplayXAxisSetup.AutoScale;
        }
    }
}
