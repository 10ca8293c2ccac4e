namespace Perception.HarmonicAnalysis.Data.ViewModel.BarChart
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Media;

    using Perception.Core;
    using Perception.Core.Conversion;
    using Perception.Core.Property;

    using Perception.HarmonicAnalysis.Data.Interfaces;

    /// <summary>
    /// The view model for a BarChartBar
    /// </summary>
    public class BarChartBar : PropertyChanged
    {
        /// <summary>
        /// The trace this bar reports information on
        /// </summary>
        private IHarmonicsTraceDataViewModel _trace;

        /// <summary>
        /// Backing value for height
        /// </summary>
        private double _height;

        /// <summary>
        /// The order information
        /// </summary>
        private IOrderItem _info;

        /// <summary>
        /// The display setup settings
        /// </summary>
        private IHADisplaySetup _displaySetup;

        /// <summary>
        /// The Y-Axis Setup Settigns
        /// </summary>
        private IHADisplayYAxisSetup _yAxisSetup;

        /// <summary>
        /// The BarChartSeries this bar is part of
        /// </summary>
        private BarChartSeries _barChartSeries;

        /// <summary>
        /// Initializes a new instance of the <see cref="BarChartBar"/> class.
        /// </summary>
        /// <param name="height">The height for this bar</param>
        public BarChartBar(double height = 50)
        {
            _height = height;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BarChartBar"/> class.
        /// </summary>
        /// <param name="info">The info for the Bar</param>
        /// <param name="displaySetup">The display setup</param>
        /// <param name="yAxisSetup">The Y-Axis Setup</param>
        /// <param name="barChartSeries">The BarChartSeries this bar is part of</param>
        public BarChartBar(IOrderItem info, IHADisplaySetup displaySetup, IHADisplayYAxisSetup yAxisSetup, BarChartSeries barChartSeries)
            : this(50)
        {
            // A null info leaves the trace null, so the bar falls back to its placeholder colour,
            // name and units.
            _info = info;
            _trace = info?.Owner;
            _displaySetup = displaySetup;
            _yAxisSetup = yAxisSetup;
            _barChartSeries = barChartSeries;

            // Every hook here is released in DisposeInternal; a bar that is dropped without
            // disposal stays subscribed to all five sources.
            HookPropertyChanged(_trace, OnTracePropertyChanged);
            HookPropertyChanged(_info, OnInfoPropertyChanged);
            HookPropertyChanged(_displaySetup, OnDisplaySetupPropertyChanged);
            HookPropertyChanged(_yAxisSetup, OnYAxisPropertyChanged);
            HookPropertyChanged(_barChartSeries, OnBarChartSeriesPropertyChanged);
        }

        /// <summary>
        /// Releases the resources used by this bar
        /// </summary>
        /// <param name="disposing">True if managed objects should be disposed, otherwise false</param>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookPropertyChanged(_info, OnInfoPropertyChanged);
                UnhookPropertyChanged(_trace, OnTracePropertyChanged);
                UnhookPropertyChanged(_displaySetup, OnDisplaySetupPropertyChanged);
                UnhookPropertyChanged(_yAxisSetup, OnYAxisPropertyChanged);
                UnhookPropertyChanged(_barChartSeries, OnBarChartSeriesPropertyChanged);
            }

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Responds to Property changed events from from the trace
        /// </summary>
        /// <param name="sender">The IHarmonicsTraceDataViewModel sending the event</param>
        /// <param name="e">PropertyChanged event args</param>
        private void OnTracePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Color":
                    {
                        // The color of a Bar is based on the Trace's color
                        this.NotifyPropertyChanged("BarColor");
                        break;
                    }

                case "Name":
                    {
                        // Some information is based on the name of the Trace

                        this.NotifyPropertyChanged(e);
                        this.NotifyPropertyChanged("InformationName");
                        break;
                    }

                case "Units":
                    {
                        // The Amplitude units are based on the parent trace

                        this.NotifyPropertyChanged("Units");
                        this.NotifyPropertyChanged("InformationValue");
                        break;
                    }

                case "FundamentalFrequency":
                    {
                        // Information name is based on the fundamental frequency of the trace
                        this.NotifyPropertyChanged("InformationName");
                        break;
                    }
            }
        }

        /// <summary>
        /// Gets a value indicating if the bar is selected
        /// </summary>
        private bool IsSelected
        {
            get
            {
                // A bar with no series counts as selected, so it always reports frequency changes.
                return _barChartSeries == null || _barChartSeries.IsSelected;
            }
        }

        /// <summary>
        /// Responds to Property changed events from from the order information
        /// </summary>
        /// <param name="sender">The IOrderItem sending the event</param>
        /// <param name="e">PropertyChanged event args</param>
        private void OnInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Amplitude":
                    {
                        // The height of the bar is based on the Amplitude of the Order
                        this.NotifyPropertyChanged("Height");
                        this.NotifyPropertyChanged("InformationValue");
                        break;
                    }

                case "Frequency":
                    {
                        // The height of the bar is based on the Amplitude of the Order, 
                        // but Information frequency is based on its frequency
                        if (IsSelected)
                        {
                            this.NotifyPropertyChanged("InformationFrequency");
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Responds to Property changed events from from the DisplaySetup
        /// </summary>
        /// <param name="sender">The IHADisplaySetup sending the event</param>
        /// <param name="e">PropertyChanged event args</param>
        private void OnDisplaySetupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ShowFundamentalBar")
            {
                // Bars are hidden if they are the first order if the setting is to hide the fundamental bar
                if (_info?.Order == 1)
                {
                    this.NotifyPropertyChanged("BarVisibility");
                }

                // When hidden, the layout width of the bar must be 0
                this.NotifyPropertyChanged("Height");
            }
        }

        /// <summary>
        /// Responds to Property changed events from from the Y-Axis settings
        /// </summary>
        /// <param name="sender">The IHADisplayYAxisSetup sending the event</param>
        /// <param name="e">PropertyChanged event args</param>
        private void OnYAxisPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Style")
            {
                // The height value is calculated taking in to account logarithmic scaleing information
                this.NotifyPropertyChanged("Height");
            }
        }

        /// <summary>
        /// Responds to Property changed events from from the BarChartSeries
        /// </summary>
        /// <param name="sender">The BarChartSeries sending the event</param>
        /// <param name="e">PropertyChanged event args</param>
        private void OnBarChartSeriesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Height":
                case "Minimum":
                case "Maximum":
                    {
                        // Maximum/Minimum scales in series change bar height
                        this.NotifyPropertyChanged("Height");
                        break;
                    }
            }
        }

        /// <summary>
        /// Gets the height of the bar
        /// </summary>
        public double Height
        {
            get
            {
                // The constructor height is used only when there is no order info; otherwise the
                // amplitude replaces it.
                double height = _height;

                if (_info?.Order == 1)
                {
                    // A missing display setup counts as hiding the fundamental, so order 1 has
                    // height 0 unless the setting is explicitly on.
                    if (!(_displaySetup?.ShowFundamentalBar ?? false))
                    {
                        return 0;
                    }
                }

                if (_info != null)
                {
                    double amp = _info.Amplitude;
                    height = amp;

                    // Without both a y-axis setup and a series, the raw amplitude is returned
                    // unscaled.
                    if (_yAxisSetup != null && _barChartSeries != null)
                    {
                        if (_yAxisSetup.Style.IsLogaritmic())
                        {
                            // The 1e-12 floor keeps Log10 finite for zero or negative inputs; the
                            // result is clamped to -12.
                            double logMin = Math.Log10(Math.Max(_barChartSeries.Minimum, 0.000000000001));
                            double logMax = Math.Log10(Math.Max(_barChartSeries.Maximum, 0.000000000001));
                            double logValue = Math.Log10(Math.Max(amp, 0.000000000001));
                            // A floor on the span avoids dividing by zero when the minimum and
                            // maximum are equal.
                            double logCrossHair = Math.Max(logMax - logMin, 0.000000000001);
                            // This is the fraction of the log span from the top down to the value.
                            // For example, min 1, max 1000 and amp 10 give logs 0, 3 and 1, so
                            // percent is 2/3 and height is 1000 - 2/3*999 - 1 = 333. The bar
                            // therefore sits on a log axis but is expressed in linear units.
                            double percent = (logMax - logValue) / logCrossHair;
                            height = _barChartSeries.Maximum - (percent * (_barChartSeries.Maximum - _barChartSeries.Minimum)) - _barChartSeries.Minimum;
                        }
                        else
                        {
                            // On a linear scale the bar is measured up from the series minimum, so
                            // an amplitude below the minimum gives a negative height.
                            height = amp - _barChartSeries.Minimum;
                        }
                    }
                }

                // Non-finite heights are clamped so the layout never receives NaN or infinity;
                // negative infinity and NaN draw as empty bars.
                if (double.IsNegativeInfinity(height) || double.IsNaN(height))
                {
                    return 0;
                }
                else if (double.IsPositiveInfinity(height))
                {
                    return MaxScaleValue;
                }

                return height;
            }
        }

        /// <summary>
        /// Gets maximum scaling value for user interface when infinity encountered
        /// </summary>
        private double MaxScaleValue
        {
            get
            {
                // On a fixed scale an infinite amplitude is drawn to the top of that scale;
                // otherwise it is capped at a large constant.
                if (_yAxisSetup != null && _yAxisSetup.Scale == HAYAxisScale.Fixed)
                {
                    return _yAxisSetup.FixedScaleTop;
                }
                else
                {
                    return 100000000;
                }
            }
        }

        /// <summary>
        /// Gets the color of the Bar
        /// </summary>
        public Color BarColor
        {
            get
            {
                if (_trace != null)
                {
                    return _trace.Color;
                }
                else
                {
                    // A bar without a trace is tinted by its own height, with the green channel
                    // capped at 255 so the byte cast cannot wrap.
                    return Color.FromArgb(200, 0, (byte)Math.Min(_height, 255), 0);
                }
            }
        }

        /// <summary>
        /// Gets the units of the trace this bar is based on
        /// </summary>
        public string Units
        {
            get
            {
                if (_trace != null)
                {
                    return _trace.Units;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets the name of this trace
        /// </summary>
        public string Name
        {
            get
            {
                if (_trace != null)
                {
                    return _trace.Name;
                }
                else
                {
                    return "- - -";
                }
            }
        }

        /// <summary>
        /// Gets the Fundamental Frequency of this Trace
        /// </summary>
        private double FundamentalFrequency
        {
            get
            {
                if (_trace != null)
                {
                    return _trace.FundamentalFrequency;
                }
                else
                {
                    return double.NaN;
                }
            }
        }

        /// <summary>
        /// Gets the name for this information. The name includes the trace name and
        /// its fundamental frequency.
        /// </summary>
        public string InformationName
        {
            get
            {
                // The frequency is written with 4 significant figures and an "Hz" suffix. A bar
                // without a trace shows NaN for the frequency.
                return $"{Name} ({FloatingPoint.ConvertDoubleToString(FundamentalFrequency, 4, "Hz")}Hz)";
            }
        }

        /// <summary>
        /// Gets the Value for this Information based on the amplitude of the bar.
        /// </summary>
        public string InformationValue
        {
            get
            {
                double amp = double.NaN;
                if (_info != null)
                {
                    amp = _info.Amplitude;
                }

                // The unit is passed to the formatter and also appended, so the text ends with the
                // trace's units.
                return $"{FloatingPoint.ConvertDoubleToString(amp, 4, Units)}{Units}";
            }
        }

        /// <summary>
        /// Gets the Frequency for this information based on the frequency of the bar
        /// </summary>
        public string InformationFrequency
        {
            get
            {
                double freq = double.NaN;
                if (_info != null)
                {
                    freq = _info.Frequency;
                }
                return $"{FloatingPoint.ConvertDoubleToString(freq, 4, "Hz")}Hz";
            }
        }

        /// <summary>
        /// Gets the visibility of the bar
        /// </summary>
        public Visibility BarVisibility
        {
            get
            {
                if (_info?.Order == 1)
                {
                    if (!(_displaySetup?.ShowFundamentalBar ?? false))
                    {
                        // The bar is Hidden rather than Collapsed, so it keeps its slot, and its
                        // zero Height removes the space it takes.
                        return Visibility.Hidden;
                    }
                }

                return Visibility.Visible;
            }
        }
    }
}
