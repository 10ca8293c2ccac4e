/*
 * Turns one trace's complex spectrum into per-order harmonic amplitudes and distortion figures,
 * and exposes them raw and formatted for binding and through IHarmonicsTraceDataViewModel.
 * CalculateOrders lazily builds one list per HAGrouping, caches it in _orders and records that
 * grouping's extremes. THD, PWHD, EDC and DC are cached in fields where NaN means stale. Change
 * handlers on the display setup, spectral setup, Y-axis setup and trace clear or patch these
 * caches and raise notifications for every dependent property, so the next binding read recomputes
 * what changed. _lock guards cache lookups and stores, while list building runs outside it.
 */
using Perception.Core.Conversion;
using Perception.Core.Diagnostics;
using Perception.Core.Property;
using Perception.HarmonicAnalysis.Data.Interfaces;
using Perception.HarmonicAnalysis.Data.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace Perception.HarmonicAnalysis.Data.ViewModel.Data
{
    public class HarmonicsDataViewModel : PropertyChanged, IHarmonicsTraceDataViewModel
    {
        /// <summary>
        /// Reads trace.Data at once, so trace must not be null. The null-conditional read leaves
        /// the Y-axis setup null when displaySetup is null. Each HookPropertyChanged here is paired
        /// with an UnhookPropertyChanged in DisposeInternal using the same handler, so adding a
        /// source means adding both.
        /// </summary>
        public HarmonicsDataViewModel(IHADisplaySetup displaySetup, IHASpectralSetup spectralSetup, IHATrace trace)
        {
            _displaySetup = displaySetup;
            _spectralSetup = spectralSetup;
            _yAxisSetup = displaySetup?.YScale;
            _trace = trace;
            _data = trace.Data;

            HookPropertyChanged(_displaySetup, OnDisplaySetupChanged);
            HookPropertyChanged(_spectralSetup, OnSpectralSetupChanged);
            HookPropertyChanged(_yAxisSetup, OnYAxisSetupChanged);
            HookPropertyChanged(_trace, OnTraceChanged);
        }

        /// <summary>
        /// Detaches the four handlers only on an explicit dispose, then lets the base class finish
        /// its own cleanup.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookPropertyChanged(_displaySetup, OnDisplaySetupChanged);
                UnhookPropertyChanged(_spectralSetup, OnSpectralSetupChanged);
                UnhookPropertyChanged(_yAxisSetup, OnYAxisSetupChanged);
                UnhookPropertyChanged(_trace, OnTraceChanged);
            }
            base.DisposeInternal(disposing);
        }

        private void OnDisplaySetupChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Start order and count only change which slice of the cached list TableRows
                // shows, so nothing is recomputed.
                case nameof(IHADisplaySetup.StartOrder):
                case nameof(IHADisplaySetup.NumberOfOrdersToDisplay):
                    NotifyPropertyChanged(nameof(TableRows));
                    break;

                // Showing or hiding the fundamental bar changes whether index 1 takes part in the
                // extremes, so minimum and maximum are recomputed for every cached grouping.
                case nameof(IHADisplaySetup.ShowFundamentalBar):
                    UpdateMaximumAndMinimum();
                    NotifyPropertyChanged(nameof(Orders));
                    break;
            }
        }

        private void OnSpectralSetupChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Rescales the current grouping's cached entries in place instead of rebuilding
                // them, then recomputes extremes from the new amplitudes before notifying.
                case nameof(IHASpectralSetup.SpectralValue):
                    UpdateScaleFactor();
                    UpdateMaximumAndMinimum();
                    NotifyPropertyChanged(nameof(Orders));
                    NotifyPropertyChanged(nameof(TableRows));
                    NotifyPropertyChanged(nameof(FormattedAmplitudeUnit));
                    break;
                // Drops every cached list, not only the current one; the next read of Orders
                // rebuilds on demand. THD, PWHD and EDC keep their values because each reads its
                // own grouping setting.
                case nameof(IHASpectralSetup.HarmonicsSpectrumGrouping):
                    lock (_lock)
                    {
                        _orders.Clear();
                    }
                    NotifyPropertyChanged(nameof(Orders));
                    NotifyPropertyChanged(nameof(TableRows));
                    break;
                // Resetting the field to NaN marks THD stale, and the getter recomputes it on the
                // read these notifications trigger; PWHD and EDC below follow the same pattern for
                // their own settings.
                case nameof(IHASpectralSetup.THDGrouping):
                case nameof(IHASpectralSetup.NumberOfTHDHarmonics):
                    _thd = double.NaN;
                    NotifyPropertyChanged(nameof(THD));
                    NotifyPropertyChanged(nameof(FormattedTHD));
                    break;
                case nameof(IHASpectralSetup.PWHDGrouping):
                case nameof(IHASpectralSetup.PWHDLowestHarmonic):
                case nameof(IHASpectralSetup.PWHDHighestHarmonic):
                    _pwhd = double.NaN;
                    NotifyPropertyChanged(nameof(PWHD));
                    NotifyPropertyChanged(nameof(FormattedPWHD));
                    break;
                case nameof(IHASpectralSetup.EDCGrouping):
                case nameof(IHASpectralSetup.NumberOfEDCHarmonics):
                    _edc = double.NaN;
                    NotifyPropertyChanged(nameof(EDC));
                    NotifyPropertyChanged(nameof(FormattedEDC));
                    break;

            }
        }

        private void OnYAxisSetupChanged(object sender, PropertyChangedEventArgs e)
        {
            // Pushes the new style into the current grouping's cached entries and refreshes the
            // extremes. It also invalidates DC along with every string that embeds the displayed
            // unit.
            if (e.PropertyName == nameof(IHADisplayYAxisSetup.Style))
            {
                UpdateYAxisStyle();
                UpdateMaximumAndMinimum();
                NotifyPropertyChanged(nameof(Orders));
                NotifyPropertyChanged(nameof(Units));
                NotifyPropertyChanged(nameof(FormattedAmplitudeUnit));
                NotifyPropertyChanged(nameof(TraceNameWithUnit));
                NotifyPropertyChanged(nameof(TableRows));
                _dc = double.NaN;
                NotifyPropertyChanged(nameof(DC));
                NotifyPropertyChanged(nameof(FormattedDC));
            }
        }

        private void OnTraceChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // New spectrum data invalidates everything derived from it: the order cache for
                // all groupings and all four NaN-marked figures, followed by a notification for
                // each dependent binding.
                case nameof(IHATrace.Data):
                    _data = _trace.Data;
                    lock (_lock)
                    {
                        _orders.Clear();
                    }

                    _thd = double.NaN;
                    _pwhd = double.NaN;
                    _edc = double.NaN;
                    _dc = double.NaN;
                    NotifyPropertyChanged(nameof(Orders));
                    NotifyPropertyChanged(nameof(TableRows));
                    NotifyPropertyChanged(nameof(FundamentalFrequency));
                    NotifyPropertyChanged(nameof(FormattedT1));
                    NotifyPropertyChanged(nameof(FormattedT2));
                    NotifyPropertyChanged(nameof(T1));
                    NotifyPropertyChanged(nameof(T2));
                    NotifyPropertyChanged(nameof(THD));
                    NotifyPropertyChanged(nameof(FormattedTHD));
                    NotifyPropertyChanged(nameof(PWHD));
                    NotifyPropertyChanged(nameof(FormattedPWHD));
                    NotifyPropertyChanged(nameof(DC));
                    NotifyPropertyChanged(nameof(FormattedDC));
                    NotifyPropertyChanged(nameof(EDC));
                    NotifyPropertyChanged(nameof(FormattedEDC));
                    break;

                case nameof(IHATrace.Units):
                    // Forwarded as-is because this class has a Units property of the same name;
                    // strings built from either the displayed or the raw units are refreshed too.
                    NotifyPropertyChanged(e);
                    NotifyPropertyChanged(nameof(FormattedAmplitudeUnit));
                    NotifyPropertyChanged(nameof(TraceNameWithUnit));
                    NotifyPropertyChanged(nameof(TableRows));
                    NotifyPropertyChanged(nameof(FormattedDC));
                    NotifyPropertyChanged(nameof(FormattedEDC));
                    break;

                case nameof(IHATrace.Color):
                    // Both names are raised: TraceColor is the public binding and Color is the
                    // interface member name.
                    NotifyPropertyChanged(nameof(TraceColor));
                    NotifyPropertyChanged(nameof(Color));
                    break;

                case nameof(IHATrace.Name):
                    NotifyPropertyChanged(nameof(TraceNameWithUnit));
                    NotifyPropertyChanged(nameof(Name));
                    break;

                default:
                    // Any other trace property is relayed under its own name.
                    NotifyPropertyChanged(e);
                    break;
            }
        }

        private void UpdateScaleFactor()
        {
            double scaleFactor = GetScaleFactor();

            // Works on a snapshot taken under the lock, so a concurrent Clear or rebuild of the
            // cache cannot disturb the loop.
            IReadOnlyList<IOrderInfo> orders = OrdersCopy;
            if (orders.Count == 0)
            {
                return;
            }
            
            // With no grouping, index 0 is skipped because CalculateOrders builds that DC entry
            // with a fixed factor of 1. Under any other grouping DC is scaled like the rest.
            int i = _spectralSetup.HarmonicsSpectrumGrouping == HAGrouping.None ? 1 : 0;
            
            for (; i < orders.Count; i++) // Knowing that list can change under us
            {
                HAOrderInfo info = orders[i] as HAOrderInfo;
                if (info != null)
                {
                    info.ScaleFactor = scaleFactor;
                }
            }
        }

        private void UpdateYAxisStyle()
        {
            HAYAxisStyle style = _yAxisSetup.Style;

            // Reading Orders builds the current grouping's list if it is absent, so the new style
            // reaches freshly built entries through CalculateOrders anyway.
            foreach (IOrderInfo orderInfoInterface in Orders)
            {
                HAOrderInfo orderInfo = orderInfoInterface as HAOrderInfo;
                if (orderInfo != null)
                {
                    orderInfo.YAxisStyle = style;
                }
            }
        }

        private void UpdateMaximumAndMinimum()
        {
            // Iterates a copy of the cache because SetMaximumAndMinimum raises Maximum and Minimum
            // notifications. A listener reading them can reach CalculateOrders and add a grouping
            // to _orders mid-loop.
            foreach (KeyValuePair<HAGrouping, List<IOrderInfo>> kvp in new Dictionary<HAGrouping, List<IOrderInfo>>(_orders))
            {
                UpdateMaximumAndMinimum(kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        /// Scans Amplitude with NaN as the empty seed, so an empty list stores NaN for both
        /// extremes. Index 1, the fundamental in CalculateOrders' layout, is skipped unless a
        /// display setup exists and ShowFundamentalBar is true. Example: amplitudes [5, 100, 3, 1]
        /// with the bar hidden give max 5 and min 1.
        /// </summary>
        private void UpdateMaximumAndMinimum(HAGrouping grouping, List<IOrderInfo> orderInfos)
        {
            double max = double.NaN;
            double min = double.NaN;

            for (int i = 0; i < orderInfos.Count; i++)
            {
                if(i == 1 && !(_displaySetup?.ShowFundamentalBar ?? false))
                {
                    continue;
                }

                IOrderInfo info = orderInfos[i];

                if (double.IsNaN(max) || info.Amplitude > max)
                {
                    max = info.Amplitude;
                }

                if (double.IsNaN(min) || info.Amplitude < min)
                {
                    min = info.Amplitude;
                }
            }

            SetMaximumAndMinimum(grouping, max, min);
        }

        #region View Bindings

        public string Name => _trace.Name;

        public Color TraceColor => _trace.Color;

        /// <summary>
        /// Uses the displayed Units, so the label follows the Y-axis style; a percentage style
        /// yields "Name (%)".
        /// </summary>
        public string TraceNameWithUnit
        {
            get
            {
                return $"{Name} ({Units})";
            }
        }

        public string FormattedAmplitudeUnit
        {
            get
            {
                string spectralValue = Resources.IDS_AMPLITUDE;
                // Any spectral value other than Amplitude takes the RMS label.
                if (_spectralSetup.SpectralValue != HASpectralValue.Amplitude)
                {
                    spectralValue = Resources.IDS_RMSVALUE;
                }
                return $"{spectralValue} ({Units})";
            }
        }

        /// <summary>
        /// Each formatted figure passes its unit to the formatter and then appends the same unit
        /// after the number. Reading one triggers the lazy calculation of the figure behind it.
        /// </summary>
        public string FormattedTHD =>
                    $"{FloatingPoint.ConvertDoubleToString(THD, 4, "%")}%";

        public string FundamentalFrequency =>
                    $"{FloatingPoint.ConvertDoubleToString(_data.FundamentalFrequency, 4, "Hz")}Hz";

        /// <summary>
        /// DC and EDC use the raw trace units, not the style-dependent Units, so they stay in
        /// signal units under decibel or percentage styles.
        /// </summary>
        public string FormattedDC => $"{FloatingPoint.ConvertDoubleToString(DC, 4, TraceUnits)}{TraceUnits}";

        public string FormattedPWHD =>
                    $"{FloatingPoint.ConvertDoubleToString(PWHD, 4, "%")}%";

        public string FormattedEDC => $"{FloatingPoint.ConvertDoubleToString(EDC, 4, TraceUnits)}{TraceUnits}";

        public string FormattedT1 => $"{FloatingPoint.ConvertDoubleToString(T1, 4, c_seconds)}{c_seconds}";

        public string FormattedT2 => $"{FloatingPoint.ConvertDoubleToString(T2, 4, c_seconds)}{c_seconds}";

        /// <summary>
        /// Ensures the current grouping's list exists, which also records its extremes, then reads
        /// them. If no entry was recorded, as with missing data, it returns double.MaxValue.
        /// </summary>
        public double Maximum
        {
            get
            {
                CalculateOrders(_spectralSetup.HarmonicsSpectrumGrouping);

                if (_max.ContainsKey(_spectralSetup.HarmonicsSpectrumGrouping))
                {
                    return _max[_spectralSetup.HarmonicsSpectrumGrouping];
                }

                return double.MaxValue;
            }
        }

        /// <summary>
        /// Mirrors Maximum, with double.MinValue as the fallback.
        /// </summary>
        public double Minimum
        {
            get
            {
                CalculateOrders(_spectralSetup.HarmonicsSpectrumGrouping);

                if (_min.ContainsKey(_spectralSetup.HarmonicsSpectrumGrouping))
                {
                    return _min[_spectralSetup.HarmonicsSpectrumGrouping];

                }

                return double.MinValue;
            }
        }

        /// <summary>
        /// Start and end times come straight from the current data and are re-announced only when
        /// Data changes.
        /// </summary>
        public double T1 => _data.Time;

        public double T2 => _data.EndTime;

        #endregion View Bindings

        /// <summary>
        /// Explicit members hand private values to interface consumers. FundamentalFrequency here
        /// is the raw number, unlike the public formatted string of the same name.
        /// </summary>
        double IHarmonicsTraceDataViewModel.THD => THD;
        double IHarmonicsTraceDataViewModel.FundamentalFrequency => _data.FundamentalFrequency;
        double IHarmonicsTraceDataViewModel.DC => DC;
        double IHarmonicsTraceDataViewModel.PWHD => PWHD;
        double IHarmonicsTraceDataViewModel.EDC => EDC;
        /// <summary>
        /// Builds a new list on every read from the slice that begins at StartOrder and holds at
        /// most NumberOfOrdersToDisplay entries, clipped to the list length. Example: StartOrder 1,
        /// count 10 and 6 cached entries give rows for indices 1 to 5. Without a display setup the
        /// result is empty.
        /// </summary>
        public IReadOnlyList<TableCell> TableRows
        {
            get
            {
                List<TableCell> tableRows = new List<TableCell>();
                IReadOnlyList<IOrderInfo> orders = Orders;
                if (orders.Count > 0 && _displaySetup != null)
                {
                    for (int i = _displaySetup.StartOrder; i < orders.Count && i < (_displaySetup.NumberOfOrdersToDisplay + _displaySetup.StartOrder); i++)
                    {
                        tableRows.Add(new TableCell(orders[i], Units));
                    }
                }
                return tableRows;
            }
        }

        #region Trace

        /// <summary>
        /// Resolves against the grouping selected now, so successive reads can return different
        /// lists as the setting changes. The result is the cached instance itself, not a copy.
        /// </summary>
        private IReadOnlyList<IOrderInfo> Orders => CalculateOrders(_spectralSetup.HarmonicsSpectrumGrouping);

        /// <summary>
        /// Copies under the lock. Orders takes the same lock inside CalculateOrders, which works
        /// because a Monitor lock is re-entrant on one thread.
        /// </summary>
        private IReadOnlyList<IOrderInfo> OrdersCopy
        {
            get
            {
                lock (_lock)
                {
                    return new List<IOrderInfo>(Orders);
                }
            }
        }


        IReadOnlyList<IOrderInfo> IHarmonicsTraceDataViewModel.Orders => Orders;

        string IHarmonicsTraceDataViewModel.Name => Name;


        Color IHarmonicsTraceDataViewModel.Color => TraceColor;

        string IHarmonicsTraceDataViewModel.Units => Units;

        /// <summary>
        /// Decibel prefixes the trace units with "dB". Any style the extension reports as a
        /// percentage shows only "%". Every other style uses the trace units unchanged.
        /// </summary>
        private string Units
        {
            get
            {
                if (_yAxisSetup.Style == HAYAxisStyle.Decibel)
                {
                    return $"dB {_trace.Units}";
                }
                else if (_yAxisSetup.Style.IsPercentage())
                {
                    return "%";
                }
                else
                {
                    return _trace.Units;
                }
            }
        }

        private string TraceUnits => _trace.Units;

        double IHarmonicsTraceDataViewModel.Maximum => Maximum;

        double IHarmonicsTraceDataViewModel.Minimum => Minimum;

        public static Color DarkBackGroundColor => Controls.Generic.SeldavikColors.PaleBlue;

        public static Color LightBackGroundColor => Controls.Generic.SeldavikColors.LightBlue;

        double IHarmonicsTraceDataViewModel.T1 => T1;

        double IHarmonicsTraceDataViewModel.T2 => T2;

        /// <summary>
        /// Overwrites the extremes of one grouping and raises both notifications, even when that
        /// grouping is not the one shown.
        /// </summary>
        private void SetMaximumAndMinimum(HAGrouping grouping, double max, double min)
        {
            _max[grouping] = max;
            _min[grouping] = min;
            NotifyPropertyChanged(nameof(Maximum));
            NotifyPropertyChanged(nameof(Minimum));
        }

        /// <summary>
        /// RMS maps to the square root of one half, about 0.7071, the RMS-to-peak ratio of a sine.
        /// Amplitude maps to 1. Any other value is logged and treated like Amplitude.
        /// </summary>
        private double GetScaleFactor()
        {
            switch (_spectralSetup.SpectralValue)
            {
                case HASpectralValue.RMS:
                    return c_sqrtHalf;

                case HASpectralValue.Amplitude:
                    return 1;
            }

            DiagnosticsLogger.LogInfo("Unhandled HASpectralValue");
            return 1;
        }

        /// <summary>
        /// Returns the cached list for grouping when present; otherwise it reads the spectrum,
        /// builds one entry per order and caches the result. The lock covers only the lookup and
        /// the final store, so two threads that miss together can both build, and the later store
        /// replaces the earlier list.
        /// </summary>
        private List<IOrderInfo> CalculateOrders(HAGrouping grouping)
        {
            // Only one thread calculates at a time
            lock (_lock)
            {
                // If we've already calcuated the list for this grouping pass it back
                if (_orders.ContainsKey(grouping))
                {
                    return _orders[grouping];
                }

                // This should almost never happen, 
                // but in case we don't have any data return an empty list
                if (_data == null)
                {
                    // Missing data caches an empty list that is returned until Data changes and
                    // clears the cache. No extremes are recorded here, so Maximum and Minimum
                    // return their fallbacks.
                    _orders[grouping] = new List<IOrderInfo>();
                    return _orders[grouping];
                }
            }

            double[] real = _data.RealValues;
            double[] imaginary = _data.ImaginaryValues;
            double frequency = _data.FundamentalFrequency;
            int np = _data.NumberOfPeriods;

            // For example, 41 bins with 10 periods per order give 4 orders past DC.
            // CalculateNumerOfOrders explains the extra order a grouping window can add.
            int numberOfOrders = CalculateNumerOfOrders(grouping, real, np);

            // Set the list size to have room for all calculated items plus an order 0 item
            List<IOrderInfo> orders = new List<IOrderInfo>(numberOfOrders + 1);

            var scaleFactor = GetScaleFactor();

            // With zero orders the list stays empty, without even a DC entry. Otherwise the layout
            // is index 0 DC, index 1 fundamental and index n order n. THD, PWHD, EDC, TableRows
            // and the extremes all index into it directly.
            if (numberOfOrders > 0)
            {
                // Calculating the first order first will allow us to link the DC and Fundamental directly
                // The DC amplitude is not corrected for spectrum type because overall scaling is done for all orders in UpdateScaleFactor;

                double amplitude;
                HAOrderInfo fundamentalOrderInfo = null;

                if (numberOfOrders > 0)
                {
                    // This saves us from having to special case it later

                    // Calculate the amplitude of the fundamental
                    amplitude = CalculateAmplitude(1, np, grouping, real, imaginary);

                    // The fundamental is built before DC so that DC and every higher order can be
                    // handed a reference to it. Each entry also gets the fundamental frequency,
                    // the current scale factor and the Y-axis style.
                    fundamentalOrderInfo = new HAOrderInfo(1, frequency, amplitude, scaleFactor, _yAxisSetup.Style, null);
                }

                amplitude = CalculateAmplitude(0, np, grouping, real, imaginary);

                IOrderInfo dcOrderInfo;
                // Without grouping, DC gets a fixed factor of 1, which is why UpdateScaleFactor
                // skips index 0 in that case.
                if (grouping == HAGrouping.None)
                {
                    dcOrderInfo = new HAOrderInfo(0, frequency, amplitude, 1, _yAxisSetup.Style, fundamentalOrderInfo);
                }
                else
                {
                    dcOrderInfo = new HAOrderInfo(0, frequency, amplitude, scaleFactor, _yAxisSetup.Style, fundamentalOrderInfo);
                }

                orders.Add(dcOrderInfo);
                if (fundamentalOrderInfo != null)
                {
                    orders.Add(fundamentalOrderInfo);
                }

                // Orders 2 through numberOfOrders inclusive are appended in ascending order, so
                // list position equals order number.
                for (int i = 2; i <= numberOfOrders; i++)
                {
                    // The amplitude is not corrected for spectrum type because overall scaling is done for all orders in UpdateScaleFactor;

                    amplitude = CalculateAmplitude(i, np, grouping, real, imaginary);

                    dcOrderInfo = new HAOrderInfo(i, frequency, amplitude, scaleFactor, _yAxisSetup.Style, fundamentalOrderInfo);

                    orders.Add(dcOrderInfo);
                }
            }

            lock (_lock)
            {
                // Stored under the lock; the extremes computed right after raise Maximum and
                // Minimum notifications.
                _orders[grouping] = orders;
            }
            UpdateMaximumAndMinimum(grouping, orders);
            return orders;
        }

        /// <summary>
        /// Counts whole orders past DC as (bins minus one) divided by np; with np 0 the count
        /// starts at 0. Sideband adds one when the leftover equals np minus one, the case where
        /// that order's lower neighbour bin exists. Full adds one when at least half of np is left
        /// over. Example: 50 bins and np 10 give 4 with remainder 9, so Sideband and Full both
        /// return 5; 45 bins leave remainder 4 and stay at 4.
        /// </summary>
        private static int CalculateNumerOfOrders(HAGrouping grouping, double[] real, int np)
        {
            int numberOfOrders = 0;
            if (np > 0)
            {
                numberOfOrders = (real.Length - 1) / np;
            }

            int remainder = (real.Length - 1) - (numberOfOrders * np);

            switch (grouping)
            {
                case HAGrouping.Sideband:
                    if (remainder == np - 1)
                    {
                        numberOfOrders++;
                    }

                    break;

                case HAGrouping.Full:
                    if (remainder >= np / 2)
                    {
                        numberOfOrders++;
                    }

                    break;
            }

            return numberOfOrders;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private double SquaredAmplitude(double real, double imaginary)
        {
            return real * real + imaginary * imaginary;
        }

        /// <summary>
        /// Finds the bin at order times interval and combines power around it according to
        /// grouping, returning the root. An order not below the bin count yields NaN, and so does
        /// an unhandled grouping. dcFactor is 2 only at bin 0.
        /// </summary>
        private double CalculateAmplitude(int order, int interval, HAGrouping grouping, double[] real, double[] imaginary)
        {
            if (order >= real.Length)
            {
                return double.NaN;
            }

            int index = order * interval;

            int dcFactor;
            if (index == 0)
            {
                dcFactor = 2;
            }
            else
            {
                dcFactor = 1;
            }

            switch (grouping)
            {
                // For the default spectrum, take only the exact value
                case HAGrouping.None:
                    // Magnitude of the single bin; real 3 and imaginary 4 give 5.
                    return Math.Sqrt(SquaredAmplitude(real[index], imaginary[index]));

                // The sideband grouping will build a normalized sum of the immediate neighbours
                case HAGrouping.Sideband:

                    // Sums the power of the bin before, the bin itself and the bin after, the last
                    // divided by dcFactor, with the window clipped to the array. Example: order 2
                    // with interval 10 sums bins 19, 20 and 21 in full, while order 0 sums bin 0
                    // plus half of bin 1.
                    int firstIndex = Math.Max(0, index - 1);

                    // The DC part of the spectrum is already double as large as the rest
                    // or the actual amplitude for the harmonic being calculated has already been counted
                    // Avoid double counting
                    int lastIndex = Math.Min(index + 1, real.Length - 1);
                    double squaredAmplitude = 0;

                    for (int j = firstIndex; j < lastIndex; j++)
                    {
                        squaredAmplitude += SquaredAmplitude(real[j], imaginary[j]);
                    }
                    squaredAmplitude += SquaredAmplitude(real[lastIndex], imaginary[lastIndex]) / dcFactor;

                    return Math.Sqrt(squaredAmplitude);

                case HAGrouping.Full:
                    // Covers half an interval on each side: bins strictly inside get full weight
                    // and the two bins at exactly half an interval get half weight. Example: order
                    // 2, interval 10 gives bins 16 to 24 in full and bins 15 and 25 at half.
                    int interval2 = interval / 2;
                    firstIndex = Math.Max(0, index - interval2 + 1);
                    lastIndex = Math.Min(index + interval2 - 1, real.Length - 1);
                    squaredAmplitude = 0;

                    if(firstIndex > 0)
                    {
                        squaredAmplitude += (0.5f * SquaredAmplitude(real[firstIndex - 1], imaginary[firstIndex - 1]));
                    }
                    if (lastIndex < real.Length - 1)
                    {
                        squaredAmplitude += (0.5f * SquaredAmplitude(real[lastIndex + 1], imaginary[lastIndex + 1]));
                    }
                    for (int k = firstIndex + 1; k <= lastIndex; k++)
                    {
                        squaredAmplitude += SquaredAmplitude(real[k], imaginary[k]);
                    }
                    //The DC part of the spectrum is already double as large as the rest
                    if (order == 0) 
                    {
                        squaredAmplitude = squaredAmplitude / 2;
                    }

                    // The first inside bin is added after the DC halving. For order 0, bin 0
                    // therefore counts fully while bins 1 to 4 and the half-weighted bin 5 are
                    // halved.
                    if (firstIndex < real.Length) 
                    {
                        squaredAmplitude += (SquaredAmplitude(real[firstIndex], imaginary[firstIndex]));
                    }

                    return Math.Sqrt(squaredAmplitude);
            }

            return double.NaN;
        }

        #endregion Trace

        #region Data

        /// <summary>
        /// Computed from bin 0 alone without grouping, independent of the order cache. It stays
        /// NaN, and is retried on every read, while there is no data.
        /// </summary>
        private double DC
        {
            get
            {
                if (double.IsNaN(_dc))
                {
                    CalculateDC();
                }

                return _dc;
            }
        }

        /// <summary>
        /// NaN doubles as the not-computed marker here and in PWHD and EDC, so a calculation whose
        /// result is NaN is repeated on every read.
        /// </summary>
        private double THD
        {
            get
            {
                if (double.IsNaN(_thd))
                {
                    CalculateTHD();
                }

                return _thd;
            }
        }

        private double PWHD
        {
            get
            {
                if (double.IsNaN(_pwhd))
                {
                    CalculatePWHD();
                }
                return _pwhd;
            }
        }


        private double EDC
        {
            get
            {
                if (double.IsNaN(_edc))
                {
                    CalculateEDC();
                }
                return _edc;
            }
        }

        private void CalculateDC()
        {
            if (_data == null)
            {
                return;
            }
            double[] real = _data.RealValues;
            double[] imaginary = _data.ImaginaryValues;
            int np = _data.NumberOfPeriods;
            double dcValue = CalculateAmplitude(0, np, HAGrouping.None, real, imaginary);
            _dc = dcValue;
        }

        /// <summary>
        /// Uses the THD grouping's list, which may differ from the displayed one and is built if
        /// absent. The result is 100 times the root of the summed squared raw amplitudes over the
        /// fundamental's. With fewer than two entries there is no fundamental, and the result is
        /// NaN.
        /// </summary>
        private void CalculateTHD()
        {
            IReadOnlyList<IOrderInfo> orders = CalculateOrders(_spectralSetup.THDGrouping);

            if (orders.Count <= 1)
            {
                _thd = double.NaN;
                return;
            }

            double sumOfSquares = 0;
            // Start at the second harmonic
            int orderIndex = 2;
            // Covers orders 2 through NumberOfTHDHarmonics, clipped to the list. Example: 5
            // harmonics and 51 entries give lastIndex 6 and orders 2, 3, 4 and 5.
            int lastIndex = Math.Min(orders.Count, orderIndex + _spectralSetup.NumberOfTHDHarmonics - 1);

            for (int i = orderIndex; i < lastIndex; i++)
            {
                double order = orders[i].RawAmplitude;
                sumOfSquares += order * order;
            }

            double fundamental = orders[1].RawAmplitude;

            _thd = 100.0f * Math.Sqrt(sumOfSquares / (fundamental * fundamental));
        }

        /// <summary>
        /// Same ratio as THD, but each squared raw amplitude is weighted by its order number before
        /// summing, and the PWHD grouping's list is used.
        /// </summary>
        private void CalculatePWHD()
        {
            IReadOnlyList<IOrderInfo> orders = CalculateOrders(_spectralSetup.PWHDGrouping);

            //If there are no orders, return
            if (orders.Count == 0)
            {
                _pwhd = double.NaN;
                return;
            }

            double sumOfSquares = 0;
            // Inclusive range from the lowest setting, never below 2, to the highest setting,
            // clipped to the last index. Example: lowest 14 and highest 40 with 51 entries sum
            // 14·A14² through 40·A40².
            int firstIndex = Math.Max(_spectralSetup.PWHDLowestHarmonic, 2);
            int lastIndex = Math.Min(_spectralSetup.PWHDHighestHarmonic, orders.Count - 1);

            for (int orderIndex = firstIndex; orderIndex <= lastIndex; orderIndex++)
            {
                double order = orders[orderIndex].RawAmplitude;
                sumOfSquares += orderIndex * order * order;
            }

            double fundamental = orders[1].RawAmplitude;

            _pwhd = 100.0f * Math.Sqrt(sumOfSquares / (fundamental * fundamental));
        }

        /// <summary>
        /// Sums the squared raw amplitudes of orders 1 through NumberOfEDCHarmonics, each
        /// multiplied by the square of its weight, and returns the root without dividing by the
        /// fundamental. The result is therefore in the trace's own units.
        /// </summary>
        private void CalculateEDC()
        {
            IReadOnlyList<IOrderInfo> orders = CalculateOrders(_spectralSetup.EDCGrouping);

            //If orders is total just dc, return
            if (orders.Count <= 1)
            {
                _edc = double.NaN;
                return;
            }
            double sumOfSquares = 0;
            // Start at the first harmonic
            int orderIndex = 1;
            // Example: 80 harmonics with 100 entries reach orders 1 to 80, but orders 61 to 80
            // have no weight and add nothing.
            int lastIndex = Math.Min(orders.Count, orderIndex + _spectralSetup.NumberOfEDCHarmonics);

            for (int i = orderIndex; i < lastIndex; i++)
            {
               double order = orders[i].RawAmplitude;
               double nef = GetNoiseEvaluationFactor(i);
               if (!double.IsNaN(nef))
               {
                   sumOfSquares += order * order * (nef * nef);
               }
           }

            _edc =  Math.Sqrt(sumOfSquares);
        }

        /// <summary>
        /// A missing order yields NaN, which CalculateEDC skips.
        /// </summary>
        private double GetNoiseEvaluationFactor(int order)
        {
            if (s_NoiseEvaluationFactors.ContainsKey(order))
            {
                return s_NoiseEvaluationFactors[order];
            }

            return double.NaN;
        }
     #endregion Data

        /// <summary>
        /// Replaced from the trace whenever its Data property changes. Null is handled by
        /// CalculateOrders and CalculateDC.
        /// </summary>
        private IHAData _data;

        private IHATrace _trace;

        private IHASpectralSetup _spectralSetup;

        private IHADisplayYAxisSetup _yAxisSetup;

        private IHADisplaySetup _displaySetup;

        private const string c_seconds = "s";

        /// <summary>
        /// NaN in these four fields means not yet computed; the change handlers reset them to force
        /// recalculation.
        /// </summary>
        private double _thd = double.NaN;

        private double _dc = double.NaN;

        private double _pwhd = double.NaN;

        private double _edc = double.NaN;

        /// <summary>
        /// Order lists per grouping in the index layout of CalculateOrders. CalculateOrders and the
        /// change handlers fill and clear it under _lock.
        /// </summary>
        private Dictionary<HAGrouping, List<IOrderInfo>> _orders = new Dictionary<HAGrouping, List<IOrderInfo>>();

        /// <summary>
        /// Extremes per grouping, written by SetMaximumAndMinimum and read by Maximum and Minimum.
        /// </summary>
        private Dictionary<HAGrouping, double> _max = new Dictionary<HAGrouping, double>();

        private Dictionary<HAGrouping, double> _min = new Dictionary<HAGrouping, double>();

        private object _lock = new object();

        private static readonly double c_sqrtHalf = Math.Sqrt(0.5);


        /// <summary>
        /// Weight per order number from 1 to 60, used only by CalculateEDC; orders outside this
        /// range have no entry.
        /// </summary>
        static Dictionary<int, double> s_NoiseEvaluationFactors = new Dictionary<int, double>()
            {
                {1, 0.00071 },
                {2, 0.00691 },
                {3, 0.0355 },
                {4, 0.0891 },
                {5, 0.178 },
                {6, 0.295 },
                {7, 0.376 },
                {8, 0.484 },
                {9, 0.582 },
                {10, 0.661 },
                {11, 0.733 },
                {12, 0.794 },
                {13, 0.851 },
                {14, 0.902 },
                {15, 0.955 },
                {16, 1 },
                {17, 1.035 },
                {18, 1.072 },
                {19, 1.109 },
                {20, 1.122 },
                {21, 1.109 },
                {22, 1.072 },
                {23, 1.035 },
                {24, 1 },
                {25, 0.977 },
                {26, 0.955 },
                {27, 0.928 },
                {28, 0.905 },
                {29, 0.881 },
                {30, 0.861 },
                {31, 0.842 },
                {32, 0.824 },
                {33, 0.807 },
                {34, 0.791 },
                {35, 0.775 },
                {36, 0.760 },
                {37, 0.745 },
                {38, 0.732 },
                {39, 0.720 },
                {40, 0.708 },
                {41, 0.698 },
                {42, 0.689 },
                {43, 0.679 },
                {44, 0.670 },
                {45, 0.661 },
                {46, 0.652 },
                {47, 0.643 },
                {48, 0.634 },
                {49, 0.626 },
                {50, 0.617 },
                {51, 0.607 },
                {52, 0.598 },
                {53, 0.590 },
                {54, 0.580 },
                {55, 0.571 },
                {56, 0.562 },
                {57, 0.553 },
                {58, 0.543 },
                {59, 0.534 },
                {60, 0.525 },
            };
       }
}
