using Perception.Controls.Generic;
using Perception.Core.Binding;
using Perception.Core.Conversion;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.HarmonicAnalysis.Data.Interfaces;
using Perception.HarmonicAnalysis.Data.Properties;
using Perception.HarmonicAnalysis.Data.ViewModel.Data;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using static Perception.Core.Conversion.FloatingPoint;

namespace Perception.HarmonicAnalysis.Data.ViewModel.BarChart
{
    /// <summary>
    /// Harmonic analysis view model.
    /// </summary>
    public class BarChartViewModel : PropertyChanged
    {
        #region Private Properties

        /// <summary>
        /// The bar series that are actual drawen to the screen.
        /// </summary>
        private BarChartSeriesCollection _orders;

        /// <summary>
        /// wrapper of _orders.
        /// </summary>
        private ReadOnlyObservableCollection<BarChartSeries> _readonlyCollection;

        /// <summary>
        /// Lock object used to synchronize the y divisions collection.
        /// </summary>
        private readonly object _itemsLock = new object();

        /// <summary>
        /// The actual model.
        /// </summary>
        private IVisualizationViewModel _model;

        /// <summary>
        /// Our command to toggle information window.
        /// </summary>
        private BasicCommand _commandCollapseExpand;

        /// <summary>
        /// The items collection for the Y-scaling.
        /// </summary>
        private YScaleCollection _yScale;

        /// <summary>
        /// wrapper of _yScale.
        /// </summary>
        private ReadOnlyObservableCollection<BarChartYScaleItem> _readonlyYScale;

        /// <summary>
        /// List of objects that fake interface binding to divisions. The only usage here is to bind count.
        /// </summary>
        private ObservableCollection<object> _yDivisions;

        /// <summary>
        /// Wrapper of _yDivisions so it can be exposed as a readonly.
        /// </summary>
        private ReadOnlyObservableCollection<object> _readonlyYDivisions;

        /// <summary>
        /// Currently selected bar chart series item.
        /// </summary>
        private BarChartSeries _selectedItem;

        /// <summary>
        /// The bitmap that stores the arrow icons.
        /// </summary>
        private BitmapSource _imageSource;

        #endregion

        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public BarChartViewModel()
        {
            // The designer constructor attaches no data source, so this collection only holds the
            // placeholder series added below.
            _orders = new BarChartSeriesCollection(this, null);
            _readonlyCollection = new ReadOnlyObservableCollection<BarChartSeries>(_orders);

            _yScale = new YScaleCollection(null, null);
            _readonlyYScale = new ReadOnlyObservableCollection<BarChartYScaleItem>(_yScale);

            // Called after the collections exist; with no model the collapsed state reads false,
            // so the minimize icon is chosen.
            CreateInformationTitleImage();

            //create dummy series for the designer
            for (var counter = 0; counter < 5; counter++)
            {
                // Placeholder series give the designer something to draw; SelectedItem falls back
                // to the first of them when there is no model.
                _orders.Add(new BarChartSeries(this));
            }

            //create items for designer
            for (var counter = 0; counter < 10; counter++)
            {
                // Ten items of 10 match the default of ten divisions reported by
                // NumberOfYScaleDivisions without a model.
                _yScale.Add(new BarChartYScaleItem(10d));
            }
        }

        /// <summary>
        /// Constructor taking the actual model.
        /// </summary>
        /// <param name="visualization">The model.</param>
        public BarChartViewModel(IVisualizationViewModel visualization)
        {
            // The collections are left null here and built lazily by the Series, YScale and
            // YDivisions getters, so the model must be set before any binding reads them.
            _model = visualization;
            HookPropertyChanged(_model, OnModelChanged);
            // DisplaySetup and its YScale are hooked once; if the model later replaces either
            // object, the new instance is not listened to.
            HookPropertyChanged(_model?.DisplaySetup, OnDisplaySetupChanged);
            HookPropertyChanged(_model?.DisplaySetup?.YScale, OnYScaleSetupChanged);

            CreateInformationTitleImage();
        }

        #endregion

        #region PropertyChanged

        /// <inheritdoc />
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // The collections are disposed before unhooking so linked items release their own
                // handlers on the model objects first.
                _orders?.Dispose();
                _yScale?.Dispose();
                // Unhooking runs in reverse order of hooking and tolerates a null model or setup
                // through the null-conditional chain.
                UnhookPropertyChanged(_model?.DisplaySetup?.YScale, OnYScaleSetupChanged);
                UnhookPropertyChanged(_model?.DisplaySetup, OnDisplaySetupChanged);
                UnhookPropertyChanged(_model, OnModelChanged);
            }

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Called when the trace view model has changed (data from the data provider received and so on).
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event information.</param>
        private void OnModelChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only OrdersToShow depends on the order count; the series collection follows the
                // model's Orders through its own link.
                case nameof(_model.NumberOfOrders):
                    NotifyPropertyChanged(nameof(OrdersToShow));
                    break;
                case nameof(_model.MaxAmplitude):
                    // Division count depends on the amplitude range in logarithmic mode, so it is
                    // recomputed before MaxHeight is raised.
                    UpdateYScaleDivisions();
                    NotifyPropertyChanged(nameof(MaxHeight));
                    break;
                case nameof(_model.MinAmplitude):
                    UpdateYScaleDivisions();
                    NotifyPropertyChanged(nameof(MinHeight));
                    break;
                case nameof(_model.BarChartVisibility):
                    NotifyPropertyChanged(nameof(BarChartVisibility));
                    break;
                case nameof(_model.TableVisibility):
                    NotifyPropertyChanged(nameof(TableVisibility));
                    break;
                case nameof(_model.HorizontalSplitterVisibility):
                    NotifyPropertyChanged(nameof(HorizontalSplitterVisibility));
                    break;
                case nameof(_model.VerticalSplitterVisibility):
                    NotifyPropertyChanged(nameof(VerticalSplitterVisibility));
                    break;
                case nameof(_model.TableGridRow):
                    NotifyPropertyChanged(nameof(TableGridRow));
                    break;
                case nameof(_model.TableGridColumn):
                    NotifyPropertyChanged(nameof(TableGridColumn));
                    break;
                case nameof(_model.TraceData):
                    NotifyPropertyChanged(nameof(Traces));
                    break;
                case nameof(_model.YScale):
                    NotifyPropertyChanged(nameof(YScale));
                    break;
                case nameof(_model.SelectedItem):
                    // The model reports selection by order number; SetSelectedItem maps it onto
                    // the matching series here.
                    SetSelectedItem();
                    break;
            }
        }

        /// <summary>
        /// Called when a property of <see cref="IHADisplaySetup" /> has changed.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event information.</param>
        private void OnDisplaySetupChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IHADisplaySetup.InformationWindowCollapsed):
                    // The arrow icon is rebuilt before the notifications so bindings read the new
                    // image together with the new collapsed state.
                    CreateInformationTitleImage();
                    NotifyPropertyChanged(nameof(InformationWindowCollapsed));
                    NotifyPropertyChanged(nameof(InformationWindowsVisibility));
                    break;
                case nameof(IHADisplaySetup.ChartBackgroundColor):
                    NotifyPropertyChanged(nameof(ChartBackgroundColor));
                    break;
                case nameof(IHADisplaySetup.ChartGridColor):
                    NotifyPropertyChanged(nameof(ChartGridColor));
                    break;
                case nameof(IHADisplaySetup.ShowChartGrid):
                    // The logarithmic grid depends on ShowChartGrid as well, so both visibilities
                    // are raised.
                    NotifyPropertyChanged(nameof(ChartGridVisibility));
                    NotifyPropertyChanged(nameof(LogarithmicChartGridVisibility));
                    break;
                case nameof(IHADisplaySetup.ShowFundamentalBar):
                    NotifyPropertyChanged(nameof(ChartFundamentalVisibility));
                    break;
            }
        }

        /// <summary>
        /// Called when a property of <see cref="IHADisplayYAxisSetup" /> has changed.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event information.</param>
        private void OnYScaleSetupChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IHADisplayYAxisSetup.NumberOfDivisions):
                    UpdateYScaleDivisions();
                    break;
                case nameof(IHADisplayYAxisSetup.Style):
                    // Switching between linear and logarithmic changes how the division count is
                    // derived, so the divisions are rebuilt.
                    UpdateYScaleDivisions();
                    NotifyPropertyChanged(nameof(LogarithmicScalingVisibility));
                    NotifyPropertyChanged(nameof(LinearScalingVisibility));
                    NotifyPropertyChanged(nameof(LogarithmicChartGridVisibility));
                    break;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The items that shall be drawn in the bar chart, amongst others.
        /// </summary>
        public ReadOnlyObservableCollection<BarChartSeries> Series
        {
            get
            {
                if (null == _orders)
                {
                    // Created on first read, attached to the model's Orders; SetSelectedItem then
                    // applies any selection the model already holds.
                    _orders = new BarChartSeriesCollection(this, _model?.Orders);
                    _readonlyCollection = new ReadOnlyObservableCollection<BarChartSeries>(_orders);
                    SetSelectedItem();
                }

                return _readonlyCollection;
            }
        }

        /// <summary>
        /// The items for the y scaling.
        /// </summary>
        public ReadOnlyObservableCollection<BarChartYScaleItem> YScale
        {
            get
            {
                if (null == _yScale)
                {
                    // Never has an effect here because _yScale is null inside this branch.
                    _yScale?.Dispose();
                    // The Y-axis setup is taken through DisplayModel, not through the DisplaySetup
                    // hooked in the constructor.
                    _yScale = new YScaleCollection(_model?.YScale, _model?.DisplayModel?.DisplaySetup?.YScale);
                    _readonlyYScale = new ReadOnlyObservableCollection<BarChartYScaleItem>(_yScale);
                }

                return _readonlyYScale;
            }
        }

        /// <summary>
        /// The divisions by which we spread the bars.
        /// </summary>
        public ReadOnlyObservableCollection<object> YDivisions
        {
            get
            {
                if (null == _yDivisions)
                {
                    _yDivisions = new ObservableCollection<object>();
                    _readonlyYDivisions = new ReadOnlyObservableCollection<object>(_yDivisions);
                    // Lets WPF read the divisions while UpdateYScaleDivisions changes them under
                    // the same lock from another thread.
                    BindingOperations.EnableCollectionSynchronization(_readonlyYDivisions, _itemsLock);

                    // The initial fill happens only now; before the first read
                    // UpdateYScaleDivisions returns without doing anything.
                    UpdateYScaleDivisions();
                }

                return _readonlyYDivisions;
            }
        }

        /// <summary>
        /// Gets all traces of the order that is currently selected.
        /// </summary>
        public ReadOnlyObservableCollection<IHarmonicsTraceDataViewModel> Traces => _model?.TraceData;

        /// <summary>
        /// The maximum height of the visualization.
        /// </summary>
        public double MaxHeight
        {
            get
            {
                var value = 0.0;

                if (null != _model)
                {
                    value = _model.MaxAmplitude;
                }

                return value;
            }
        }

        /// <summary>
        /// The minimum height of the visualization.
        /// </summary>
        public double MinHeight
        {
            get
            {
                var value = 0.0;

                if (null != _model)
                {
                    value = _model.MinAmplitude;
                }

                return value;
            }
        }

        /// <summary>
        /// The display setup(s). Needs to be forwarded to the traceview as well.
        /// </summary>
        public IHADisplaySetup DisplaySetup => _model?.DisplaySetup;

        /// <summary>
        /// Property to work on, yAxis setup.
        /// </summary>
        public IHADisplayYAxisSetup DisplayYAxisSetup => _model?.DisplaySetup?.YScale;

        /// <summary>
        /// Gets the number of the orders to show.
        /// </summary>
        public int OrdersToShow => _model?.NumberOfOrders ?? Series.Count;

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        public BarChartSeries SelectedItem
        {
            get
            {
                if (null != _model)
                {
                    return _selectedItem;
                }

                // Without a model the designer placeholder at index 0 is shown; this throws if the
                // collection is empty.
                return Series[0];
            }

            set
            {
                // Reference equality stops repeated selection from bouncing back through
                // DisplaySetup.SelectedOrder.
                if (_selectedItem == value)
                {
                    return;
                }

                if (null != _selectedItem)
                {
                    // Only one series carries IsSelected at a time; the previous one is cleared
                    // before the new one is set.
                    _selectedItem.IsSelected = false;
                }

                _selectedItem = value;

                // A null selection writes order 0 to the display setup.
                var selectedOrder = 0;
                if (null != _selectedItem)
                {
                    _selectedItem.IsSelected = true;
                    selectedOrder = _selectedItem.Index;
                }

                if (null != _model?.DisplaySetup)
                {
                    _model.DisplaySetup.SelectedOrder = selectedOrder;
                }

                NotifyPropertyChanged();
                // The title text embeds the selected index, so it changes with the selection.
                NotifyPropertyChanged(nameof(InformationTitle));
            }
        }

        /// <summary>
        /// Gets the visibility mode for the table.
        /// </summary>
        public Visibility TableVisibility
        {
            get
            {
                if (null != _model)
                {
                    return _model.TableVisibility;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Gets the visibility mode for the bar chart.
        /// </summary>
        public Visibility BarChartVisibility
        {
            get
            {
                if (null != _model)
                {
                    return _model.BarChartVisibility;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Gets the visibility mode for the horizontal spliter.
        /// </summary>
        public Visibility HorizontalSplitterVisibility
        {
            get
            {
                if (null != _model)
                {
                    return _model.HorizontalSplitterVisibility;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Gets the visibility mode for the vertical spliter.
        /// </summary>
        public Visibility VerticalSplitterVisibility
        {
            get
            {
                if (null != _model)
                {
                    return _model.VerticalSplitterVisibility;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Gets the grid row of the information window.
        /// </summary>
        public int TableGridRow
        {
            get
            {
                if (null != _model)
                {
                    return _model.TableGridRow;
                }

                // Designer default places the information window in grid row 2, column 0.
                return 2;
            }
        }

        /// <summary>
        /// Gets the grid column of the information window.
        /// </summary>
        public int TableGridColumn
        {
            get
            {
                if (null != _model)
                {
                    return _model.TableGridColumn;
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets the command to collapse / expand information window.
        /// </summary>
        public ICommand CommandCollapseExpand =>
            _commandCollapseExpand ?? (_commandCollapseExpand = new BasicCommand(CmdCollapseExpand));

        /// <summary>
        /// Called when to collapse / expand information window.
        /// </summary>
        private void CmdCollapseExpand()
        {
            // Writes through to the display setup; the change then returns via
            // OnDisplaySetupChanged to update the icon and visibility.
            InformationWindowCollapsed = !InformationWindowCollapsed;
        }

        /// <summary>
        /// Gets / sets if information window is collapsed.
        /// </summary>
        public bool InformationWindowCollapsed
        {
            get
            {
                var model = _model?.DisplaySetup;
                if (null == model)
                {
                    return false;
                }

                return model.InformationWindowCollapsed;
            }

            set
            {
                var model = _model?.DisplaySetup;
                if (null == model)
                {
                    // Without a display setup the toggle is ignored, so the collapsed state stays
                    // false.
                    return;
                }

                model.InformationWindowCollapsed = value;
            }
        }

        /// <summary>
        /// Creates the information title image.
        /// </summary>
        private void CreateInformationTitleImage()
        {
            // The converter is called without target type, parameter or culture, and its result is
            // cast to BitmapSource, giving null if it returns anything else.
            var converter = new BitmapToBitmapSourceConverter();
            if (InformationWindowCollapsed)
            {
                _imageSource = converter.Convert(
                    Resources.Panel_Maximize_10x10,
                    null,
                    null,
                    null) as BitmapSource;
            }
            else
            {
                _imageSource = converter.Convert(
                    Resources.Panel_Minimize_10x10,
                    null,
                    null,
                    null) as BitmapSource;
            }

            NotifyPropertyChanged(nameof(InformationTitleImage));
        }

        /// <summary>
        /// Gets the information window's visibility.
        /// </summary>
        public Visibility InformationWindowsVisibility
        {
            get
            {
                if (InformationWindowCollapsed)
                {
                    // Hidden, not Collapsed, keeps the panel's layout space while it is collapsed.
                    return Visibility.Hidden;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Gets the arrow bitmap image for the information title area.
        /// </summary>
        public BitmapSource InformationTitleImage => _imageSource;

        /// <summary>
        /// Title composition for the information area (harmonsics of order X).
        /// </summary>
        public string InformationTitle =>
            string.Format(Resources.IDS_ORDER, SelectedItem?.Index);

        /// <summary>
        /// The background color of the chart.
        /// </summary>  
        public Color ChartBackgroundColor
        {
            get
            {
                var model = _model?.DisplaySetup;
                if (null != model)
                {
                    return model.ChartBackgroundColor;
                }

                return Colors.Black;
            }
        }

        /// <summary>
        /// The color of the chart grid.
        /// </summary>        
        public Color ChartGridColor
        {
            get
            {
                var model = _model?.DisplaySetup;
                if (null != model)
                {
                    return model.ChartGridColor;
                }

                return Colors.Gray;
            }
        }

        /// <summary>
        /// Gets the number y scale divisions.
        /// </summary>
        public int NumberOfYScaleDivisions
        {
            get
            {
                var model = _model?.DisplaySetup?.YScale;
                if (null != model)
                {
                    return model.NumberOfDivisions;
                }

                return 10;
            }
        }

        /// <summary>
        /// Gets the visibility of the chart grid.
        /// </summary>
        public Visibility ChartGridVisibility
        {
            get
            {
                var model = _model?.DisplaySetup;
                if (null != model)
                {
                    if (!model.ShowChartGrid)
                    {
                        return Visibility.Hidden;
                    }

                    return Visibility.Visible;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Gets the visibility of the fundamental bar.
        /// </summary>
        public Visibility ChartFundamentalVisibility
        {
            get
            {
                var model = _model?.DisplaySetup;
                if (null != model)
                {
                    if (!model.ShowFundamentalBar)
                    {
                        return Visibility.Hidden;
                    }

                    return Visibility.Visible;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Gets the color for dark background.
        /// </summary>
        public Color DarkBackGroundColor => HarmonicsDataViewModel.DarkBackGroundColor;

        /// <summary>
        /// Gets the color for light background.
        /// </summary>
        public Color LightBackGroundColor => HarmonicsDataViewModel.LightBackGroundColor;

        /// <summary>
        /// Gets the visibility of the logarithmic scaling settings.
        /// </summary>
        public Visibility LogarithmicScalingVisibility
        {
            get
            {
                var model = _model?.DisplaySetup?.YScale;
                if (null != model)
                {
                    if (!model.Style.IsLogaritmic())
                    {
                        return Visibility.Hidden;
                    }

                    return Visibility.Visible;
                }

                // With no Y-axis setup the chart counts as linear: logarithmic settings hidden,
                // linear ones visible.
                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Gets the visibility of the linear scaling settings.
        /// </summary>
        public Visibility LinearScalingVisibility
        {
            get
            {
                var model = _model?.DisplaySetup?.YScale;
                if (null != model)
                {
                    if (!model.Style.IsLinear())
                    {
                        return Visibility.Hidden;
                    }

                    return Visibility.Visible;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Gets the visibility of the chart grid in logarithmic mode.
        /// </summary>
        public Visibility LogarithmicChartGridVisibility
        {
            get
            {
                var setup = _model?.DisplaySetup;
                var yAxisSetup = setup?.YScale;

                // Both the grid switch and a logarithmic style are needed; a missing setup hides
                // the logarithmic grid.
                if (null != setup && null != yAxisSetup)
                {
                    if (!setup.ShowChartGrid || !yAxisSetup.Style.IsLogaritmic())
                    {
                        return Visibility.Hidden;
                    }

                    return Visibility.Visible;
                }

                return Visibility.Hidden;
            }
        }

        /// <summary>
        /// Gets if the live monitoring is currently in use.
        /// </summary>
        public bool LiveActive => _model?.LiveActive ?? false;

        #endregion

        #region Collections

        /// <summary>
        /// Mirrors the model's order series, wrapping each in a BarChartSeries that knows this view
        /// model as parent.
        /// </summary>
        internal class BarChartSeriesCollection : ConcurrentLinkedObservableCollection<IOrderSeries, BarChartSeries>
        {
            /// <summary>
            /// The parent.
            /// </summary>
            private BarChartViewModel _parent;

            /// <summary>
            /// Default constructor.
            /// </summary>
            public BarChartSeriesCollection(BarChartViewModel parent, ReadOnlyObservableCollection<IOrderSeries> series)
            {
                _parent = parent;

                Attach(series);
                // Allows bound views to enumerate while the linked source changes on another
                // thread, using the collection's own SyncRoot.
                BindingOperations.EnableCollectionSynchronization(this, SyncRoot);
            }

            /// <summary>
            /// Creates a linked item by providing a abstract data item.
            /// </summary>
            /// <param name="item">The abstract data item.</param>
            /// <returns>The new linked item.</returns>
            protected override BarChartSeries CreateLinkedItem(IOrderSeries item)
            {
                return new BarChartSeries(_parent, item);
            }
        }

        /// <summary>
        /// Collection for the y scale.
        /// </summary>
        internal class YScaleCollection : ConcurrentLinkedObservableCollection<IYScaleItem, BarChartYScaleItem>
        {
            /// <summary>
            /// The display setup.
            /// </summary>
            private IHADisplayYAxisSetup _displayYAxisSetup;

            /// <summary>
            /// Default constructor.
            /// </summary>
            public YScaleCollection(
                ReadOnlyObservableCollection<IYScaleItem> collection,
                IHADisplayYAxisSetup displayYAxisSetup)
            {
                _displayYAxisSetup = displayYAxisSetup;

                Attach(collection);
                BindingOperations.EnableCollectionSynchronization(this, SyncRoot);
            }

            /// <summary>
            /// Creates a linked item by providing a abstract data item.
            /// </summary>
            /// <param name="item">The abstract data item.</param>
            /// <returns>The new linked item.</returns>
            protected override BarChartYScaleItem CreateLinkedItem(IYScaleItem item)
            {
                // Each item shares the same Y-axis setup so its label follows style changes.
                return new BarChartYScaleItem(item, _displayYAxisSetup);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Updates the divisions in the vertical y axis.
        /// </summary>
        private void UpdateYScaleDivisions()
        {
            //serialize this function
            lock (_itemsLock)
            {
                // Nothing to do until YDivisions has been read and the collection created.
                if (null == _yDivisions)
                {
                    return;
                }

                // A null count, when the Y-axis setup is missing, leaves the current divisions
                // unchanged.
                int? count = _model?.DisplaySetup?.YScale?.NumberOfDivisions;

                if (true == _model?.DisplaySetup?.YScale?.Style.IsLogaritmic())
                {
                    // Names are swapped: maxValue holds the minimum amplitude and minValue the
                    // maximum, so startEx is the lower decade and endEx the upper one.
                    var maxValue = _model.MinAmplitude;
                    var minValue = _model.MaxAmplitude;

                    if (double.IsNaN(maxValue) || maxValue <= 0d)
                    {
                        // Zero, negative or NaN amplitudes are clamped to 1e-12 so the logarithm
                        // stays finite.
                        maxValue = 1e-012;
                    }

                    if (double.IsNaN(minValue) || minValue <= 0d)
                    {
                        minValue = 1e-012;
                    }

                    var startEx = 0;
                    if (maxValue > 0d)
                    {
                        // Example: min amplitude 0.05 gives Floor(Log10) = -2; max 300 gives
                        // Ceiling(Log10) = 3, so five decades and five divisions.
                        startEx = (int)Math.Floor(Math.Log10(maxValue));
                    }

                    var endEx = 0;
                    if (minValue > 0d)
                    {
                        endEx = (int)Math.Ceiling(Math.Log10(minValue));
                    }

                    var diffEx = endEx - startEx;
                    if (diffEx > 0)
                    {
                        count = diffEx;
                    }
                    else
                    {
                        // An empty or inverted range still keeps one division.
                        count = 1;
                    }
                }


                if (count.HasValue)
                {
                    // Placeholders are added or removed at the end only, so a bound count changes
                    // without rebuilding the collection.
                    while (count.Value > _yDivisions.Count)
                    {
                        _yDivisions.Add(new object());
                    }

                    while (count.Value < _yDivisions.Count)
                    {
                        _yDivisions.RemoveAt(_yDivisions.Count - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the selected item.
        /// </summary>
        private void SetSelectedItem()
        {
            if (null != _model?.SelectedItem)
            {
                // Before the Series getter has run there is nothing to match, and the selection is
                // applied once it builds the collection.
                if (null != _readonlyCollection)
                {
                    var selectedOrder = _model.SelectedItem.Order;
                    foreach (var series in _readonlyCollection)
                    {
                        if (series.Index == selectedOrder)
                        {
                            SelectedItem = series;
                            // The first series with a matching order wins; with no match the
                            // current selection is kept.
                            return;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
