namespace Perception.HarmonicAnalysis.Data.ViewModel.BarChart
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;

    using Perception.Core;
    using Perception.Core.Binding;
    using Perception.Core.Extensions;
    using Perception.Core.Property;

    using Perception.HarmonicAnalysis.Data.Interfaces;

    /// <summary>
    /// A collection of Bars
    /// </summary>
    public class BarChartSeries : PropertyChanged
    {
        /// <summary>
        /// The collection of bars in this series or trace
        /// </summary>
        private BarsCollection _bars;

        /// <summary>
        /// The ReadOnlyObservableCollection of Bars in this series or trace
        /// </summary>
        private ReadOnlyObservableCollection<BarChartBar> _readonlyCollection;

        /// <summary>
        /// The BarChartViewModel this series belongs to
        /// </summary>
        private BarChartViewModel _parent;

        /// <summary>
        /// The Order information this is based on
        /// </summary>
        private IOrderSeries _series;

        /// <summary>
        /// The visibility of the label
        /// </summary>
        private Visibility _labelVisible;

        /// <summary>
        /// The minimum fixed value of this series
        /// </summary>
        private double _min;

        /// <summary>
        /// Determines if the trace associated with this series is selected
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// Initializes a new instance of the <see cref="BarChartSeries"/> class.
        /// </summary>
        /// <param name="max">The max value</param>
        /// <param name="min">The minimum value</param>
        public BarChartSeries(double max, double min)
            : this(null)
        {
            // Once the chained constructor has run, this series has no parent, so these fields
            // supply Maximum and Minimum.
            _max = max;
            _min = min;
        }

        /// <summary>
        /// The maximum value of this series
        /// </summary>
        private double _max = 100;

        /// <summary>
        /// Initializes a new instance of the <see cref="BarChartSeries"/> class.
        /// </summary>
        /// <param name="parent">The BarChartViewModel this series belongs to</param>
        internal BarChartSeries(BarChartViewModel parent)
        {
            _parent = parent;
            // The parentless form holds three fixed sample bars with no order source, which gives
            // a populated chart without live data.
            _bars = new BarsCollection(null, null, null, null);
            _readonlyCollection = new ReadOnlyObservableCollection<BarChartBar>(_bars);

            _bars.Add(new BarChartBar(25));
            _bars.Add(new BarChartBar(75));
            _bars.Add(new BarChartBar(50));

            // This hooks even when the parent is null, as in the max/min constructor.
            HookPropertyChanged(_parent, OnParentPropertiesChanged);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BarChartSeries"/> class.
        /// </summary>
        /// <param name="parent">The BarChartViewModel</param>
        /// <param name="item">The Order information behind this series</param>
        public BarChartSeries(BarChartViewModel parent, IOrderSeries item)
        {
            // Bars are not built here. They are created lazily on the first read of Bars, once the
            // parent's setups can be passed in.
            _parent = parent;
            _series = item;

            HookPropertyChanged(_parent, OnParentPropertiesChanged);
        }

        /// <summary>
        /// Releases the resources used by this series
        /// </summary>
        /// <param name="disposing">True if managed objects should be disposed, otherwise false</param>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookPropertyChanged(_parent, OnParentPropertiesChanged);
                // The bars are only hooked when they are created lazily in Bars. For the sample
                // bars this unhook has nothing to remove.
                UnhookPropertyChanged(_bars, OnBarsPropertiesChanged);

                _bars?.Dispose();
            }

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Responds to Property Changed events in the bars
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">PropertyChanged event args</param>
        private void OnBarsPropertiesChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Count")
            {
                this.NotifyPropertyChanged("TraceCount");
            }
        }

        /// <summary>
        /// Responds to Property Changed events in the parent
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">PropertyChanged event args</param>
        private void OnParentPropertiesChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ChartBackgroundColor":
                    {
                        // The series tracks the parent's background color if it is selected
                        if (_isSelected)
                        {
                            this.NotifyPropertyChanged("FillColor");
                            this.NotifyPropertyChanged("TextColor");
                        }

                        break;
                    }

                case "ChartGridColor":
                    {
                        // The grid color is based off of the parents grid color
                        this.NotifyPropertyChanged("ChartGridColor");
                        break;
                    }

                case "ChartGridVisibility":
                    {
                        // The grid visibility is based off of the parent value
                        this.NotifyPropertyChanged("ChartGridVisibility");
                        break;
                    }

                case "MaxHeight":
                case "MinHeight":
                    {
                        // The height is based off of the parent's maximum and minimum heights
                        this.NotifyPropertyChanged("Height");
                        break;
                    }
            }
        }

        /// <summary>
        /// Gets a read only list of the Bars this series has
        /// </summary>
        public ReadOnlyObservableCollection<BarChartBar> Bars
        {
            get
            {
                if (_bars == null)
                {
                    // This needs _series to be non-null. Only the constructor that takes an
                    // IOrderSeries reaches this branch, because the other constructors fill _bars
                    // up front.
                    _bars = new BarsCollection(_series.Elements, _parent?.DisplaySetup, _parent?.DisplayYAxisSetup, this);
                    _readonlyCollection = new ReadOnlyObservableCollection<BarChartBar>(_bars);
                    HookPropertyChanged(_bars, OnBarsPropertiesChanged);
                }

                return _readonlyCollection;
            }
        }

        /// <summary>
        /// Gets the number of traces in this series
        /// </summary>
        public int TraceCount
        {
            get
            {
                return Bars.Count;
            }
        }

        /// <summary>
        /// Gets the height of the series
        /// </summary>
        public double Height
        {
            get
            {
                // With a parent, the range comes from its MaxHeight and MinHeight. An inverted
                // range is reported as a positive span through Math.Abs.
                double rval = Maximum - Minimum;

                if (double.IsInfinity(rval))
                {
                    // An infinite span falls back to a fixed 100 so the layout stays finite; NaN
                    // passes through unchanged.
                    return 100.0;
                }
                else
                {
                    return Math.Abs(rval);
                }
            }
        }

        /// <summary>
        /// Gets the maximum value of the series
        /// </summary>
        public double Maximum
        {
            get
            {
                if (_parent != null)
                {
                    return _parent.MaxHeight;
                }
                else
                {
                    return _max;
                }
            }
        }

        /// <summary>
        /// Gets the minimum value of the series
        /// </summary>
        public double Minimum
        {
            get
            {
                if (_parent != null)
                {
                    return _parent.MinHeight;
                }
                else
                {
                    return _min;
                }
            }
        }

        /// <summary>
        /// Gets the fill color of the items in this series
        /// </summary>
        public Color FillColor
        {
            get
            {
                if (_isSelected && _parent != null)
                {
                    // The fill is derived from the parent's background, so a series without a
                    // parent stays transparent.
                    Color rval = _parent.ChartBackgroundColor;

                    // The fill is shifted away from the background's luminance so that the
                    // selected band stands out on both dark and light charts.
                    if (rval.GetLuminance() < 0.5f)
                    {
                        rval = rval.ChangeColorBrightness(0.5f);
                    }
                    else
                    {
                        rval = rval.ChangeColorBrightness(-0.5f);
                    }

                    // Setting the alpha to 150 makes the band partly transparent over the chart.
                    rval.A = 150;

                    return rval;
                }
                else
                {
                    return Colors.Transparent;
                }
            }
        }

        /// <summary>
        /// Gets the text color for labels associated with this series
        /// </summary>
        public Color TextColor
        {
            get
            {
                if (_isSelected)
                {
                    // The text colour is chosen to contrast with the computed fill rather than
                    // with the chart background.
                    if (FillColor.GetLuminance() < 0.5f)
                    {
                        return Colors.White;
                    }
                    else
                    {
                        return Colors.Black;
                    }
                }
                else
                {
                    return Colors.Black;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the trace this series is based on is selected
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                // Returning early on an unchanged value avoids raising three colour notifications
                // for nothing.
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;

                this.NotifyPropertyChanged("FillColor");
                this.NotifyPropertyChanged("TextColor");
                this.NotifyPropertyChanged("OrderRowFillColor");
            }
        }

        /// <summary>
        /// Gets the order index of this series
        /// </summary>
        public int Index
        {
            get
            {
                if (_series != null)
                {
                    return _series.Order;
                }
                else
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// Gets the fill color of the Order rows in the table.  This is the alternating
        /// color between Order rows.
        /// </summary>
        public Brush OrderRowFillColor
        {
            get
            {
                Brush brush = null;

                if (_isSelected)
                {
                    brush = Application.Current.TryFindResource("MelonOrangeBrush") as Brush;
                }
                else if (_series != null)
                {
                    // Even and odd orders alternate between the two blues to stripe the table
                    // rows.
                    if (_series.Order % 2 == 0)
                    {
                        brush = Application.Current.TryFindResource("LightBlueBrush") as Brush;
                    }
                    else
                    {
                        brush = Application.Current.TryFindResource("PaleBlueBrush") as Brush;
                    }
                }

                // Any resource that cannot be found, or a series with no source while unselected,
                // falls back to the alarm brush. The result can still be null if that resource is
                // also missing.
                if (brush == null)
                {
                    brush = Application.Current.TryFindResource("AlarmRedBrush") as Brush;
                }

                return brush;
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether to show or hide the order lables for this series
        /// </summary>
        public Visibility LabelVisible
        {
            get
            {
                return _labelVisible;
            }

            set
            {
                if (_labelVisible == value)
                {
                    return;
                }

                _labelVisible = value;
                this.NotifyPropertyChanged("LabelVisible");
            }
        }

        /// <summary>
        /// Gets the color to make the chart grid lines
        /// </summary>
        public Color ChartGridColor
        {
            get
            {
                if (_parent != null)
                {
                    return _parent.ChartGridColor;
                }
                else
                {
                    return Colors.Gray;
                }
            }
        }

        /// <summary>
        /// Gets the visibility of the chart gridlines
        /// </summary>
        public Visibility ChartGridVisibility
        {
            get
            {
                if (_parent != null)
                {
                    return _parent.ChartGridVisibility;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Holds the collection of bars in this series
        /// </summary>
        internal class BarsCollection : ConcurrentLinkedObservableCollection<IOrderItem, BarChartBar>
        {
            /// <summary>
            /// Barchartseries
            /// </summary>
            private BarChartSeries _barChartSeries;

            /// <summary>
            /// The display Setup settings
            /// </summary>
            private IHADisplaySetup _displaySetup;

            /// <summary>
            /// The Y-Axis Setup settings
            /// </summary>
            private IHADisplayYAxisSetup _yAxisSetup;

            /// <summary>
            /// Initializes a new instance of the <see cref="BarsCollection"/> class.
            /// </summary>
            /// <param name="collection">The collection of IOrderItem to observe</param>
            /// <param name="displaySetup">The display setup</param>
            /// <param name="yAxisSetup">The Y-Axis Setup</param>
            /// <param name="barChartSeries">The BarChartSeries associated with this Collection</param>
            public BarsCollection(ReadOnlyObservableCollection<IOrderItem> collection, IHADisplaySetup displaySetup, IHADisplayYAxisSetup yAxisSetup, BarChartSeries barChartSeries)
            {
                _barChartSeries = barChartSeries;
                _displaySetup = displaySetup;
                _yAxisSetup = yAxisSetup;
                // The bars mirror the observed order items, and one BarChartBar is created through
                // CreateLinkedItem for each one.
                this.Attach(collection);

                // The collection is registered with SyncRoot so WPF bindings can read it while it
                // is changed from other threads.
                BindingOperations.EnableCollectionSynchronization(this, SyncRoot);
            }

            /// <summary>
            /// Creates a BarChartBar for the given item
            /// </summary>
            /// <param name="item">The Item to create a BarChartBar for</param>
            /// <returns>The newly created BarChartBar</returns>
            protected override BarChartBar CreateLinkedItem(IOrderItem item)
            {
                // Each bar hooks the series passed here, so this series must outlive its bars or
                // dispose them first, as DisposeInternal does.
                return new BarChartBar(item, _displaySetup, _yAxisSetup, _barChartSeries);
            }
        }
    }
}
