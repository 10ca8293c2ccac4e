/*
 * Exposes a harmonic-analysis display setup object and its Y-scale sub-object to a settings view
 * as bindable properties. The properties hold no copies: every getter reads the setup and every
 * setter writes to it. The setters raise no notifications themselves. When the setup or its
 * Y-scale raises a change, the two handlers attached in the constructor forward it as
 * notifications for the view-model properties that depend on it. Enum values become one boolean
 * toggle per option, and the fixed scale limits become strings whose units follow the current
 * Y-axis style. Disposing detaches both handlers.
 */
using System;
using Perception.Core.Conversion;
using Perception.Core.Property;
using Perception.HarmonicAnalysis.Data.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;
using EnumExtentions = Perception.HarmonicAnalysis.Data.Interfaces.EnumExtentions;
using Color = System.Windows.Media.Color;
using Perception.Interfaces.DisplayLink;


namespace Perception.HarmonicAnalysis.Data.ViewModel
{
    public class DisplaySetupViewModel: PropertyChanged
    {
        private IHADisplaySetup _displaySetup;
        /// <summary>
        /// Optional source for DisplayNames. It may be null, in which case only the empty entry is
        /// offered.
        /// </summary>
        ReadOnlyObservableCollection<IDisplayLinkSource> _displayCollection;
        public DisplaySetupViewModel(IHADisplaySetup displaySetup, ReadOnlyObservableCollection<IDisplayLinkSource> displayCollection = null)
        {
            _displaySetup = displaySetup;
            _displayCollection = displayCollection;
            // The setup and its YScale object each raise their own notifications, so each gets its
            // own handler. The second one is attached to the YScale instance the setup holds at
            // construction.
            HookPropertyChanged(_displaySetup, OnDisplaySetupChanged);
            HookPropertyChanged(_displaySetup?.YScale, OnYScaleSetupChanged);
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Handlers are removed in the reverse order of attaching. After this, changes in
                // the setup objects no longer reach this view model.
                UnhookPropertyChanged(_displaySetup?.YScale, OnYScaleSetupChanged);
                UnhookPropertyChanged(_displaySetup, OnDisplaySetupChanged);
            }

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Translates a setup property name into the view-model property or properties bound to it.
        /// Names not listed are ignored. Some cases fan out: a DisplayStyle change re-raises all
        /// four style flags through UpdateDisplayStyle.
        /// </summary>
        private void OnDisplaySetupChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IHADisplaySetup.HADisplayName):
                    NotifyPropertyChanged(nameof(DisplayName));
                    break;
                case nameof(IHADisplaySetup.LinkedDisplay):
                    NotifyPropertyChanged(nameof(LinkedDisplay));
                    break;
                case nameof(IHADisplaySetup.DisplayStyle):
                    UpdateDisplayStyle();
                    break;
                case nameof(IHADisplaySetup.StartOrder):
                    NotifyPropertyChanged(nameof(StartOrder));
                    break;
                case nameof(IHADisplaySetup.NumberOfOrdersToDisplay):
                    NotifyPropertyChanged(nameof(NumberOfOrdersToDisplay));
                    break;
                // AcquisitionView has no direct counterpart and is shown only through the
                // DoNotSwitchToLiveChecked toggle.
                case nameof(IHADisplaySetup.AcquisitionView):
                    NotifyPropertyChanged(nameof(DoNotSwitchToLiveChecked));
                    break;
                case nameof(IHADisplaySetup.ControlAreaStyle):
                    UpdateControlAreaStyle();
                    break;
                case nameof(IHADisplaySetup.ChartBackgroundColor):
                    NotifyPropertyChanged(nameof(ChartBackgroundColor));
                    break;
                case nameof(IHADisplaySetup.ShowChartGrid):
                    NotifyPropertyChanged(nameof(ShowChartGrid));
                    break;
                case nameof(IHADisplaySetup.ChartGridColor):
                    NotifyPropertyChanged(nameof(ChartGridColor));
                    break;
                case nameof(IHADisplaySetup.InformationWindowCollapsed):
                    NotifyPropertyChanged(nameof(IsInformationWindowCollapsed));
                    break;
                // Restrictions only affect whether the setup is editable, so only IsReadWrite is
                // re-evaluated.
                case nameof(IHADisplaySetup.Restictions):
                    NotifyPropertyChanged(nameof(IsReadWrite));
                    break;
                case nameof(IHADisplaySetup.ShowFundamentalBar):
                    NotifyPropertyChanged(nameof(ShowFundamentalBar));
                    break;
                    case nameof(IHADisplaySetup.FrameCursorColor):
                        NotifyPropertyChanged(nameof(FrameCursorColor));
                        break;
            }
        }

        /// <summary>
        /// Translates Y-scale property names in the same way. Style and Scale changes each affect
        /// several derived properties.
        /// </summary>
        private void OnYScaleSetupChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IHADisplayYAxisSetup.Style):
                    UpdateYAxisStyle();
                    break;
                case nameof(IHADisplayYAxisSetup.NumberOfDivisions):
                    NotifyPropertyChanged(nameof(NumberOfYScaleDivisions));
                    break;
                case nameof(IHADisplayYAxisSetup.Scale):
                    UpdateYAxisScale();
                    break;
                case nameof(IHADisplayYAxisSetup.FixedScaleTop):
                    NotifyPropertyChanged(nameof(FixedScaleTop));
                    break;
                case nameof(IHADisplayYAxisSetup.FixedScaleBottom):
                    NotifyPropertyChanged(nameof(FixedScaleBottom));
                    break;
            }
        }

        /// <summary>
        /// Each flag compares against the single DisplayStyle value. A change therefore flips the
        /// old option to false and the new one to true. The previous value is not known here, so
        /// all four flags are raised.
        /// </summary>
        private void UpdateDisplayStyle()
        {
            NotifyPropertyChanged(nameof(IsDisplayStyleBarChart));
            NotifyPropertyChanged(nameof(IsDisplayStyleTable));
            NotifyPropertyChanged(nameof(IsDisplayStyleBarChartAndTableBelow));
            NotifyPropertyChanged(nameof(IsDisplayStyleBarChartAndTableRight));
        }
        
        /// <summary>
        /// ControlAreaStyle is a bit set and either bit may have changed, so both derived flags are
        /// raised.
        /// </summary>
        private void UpdateControlAreaStyle()
        {
            NotifyPropertyChanged(nameof(ShowDisplayStyleControls));
            NotifyPropertyChanged(nameof(ShowReplayControls));
        }

        /// <summary>
        /// Besides the five style toggles, the style decides whether divisions apply (only linear
        /// styles) and which units suffix is used. That in turn changes the formatted FixedScaleTop
        /// and FixedScaleBottom strings, so those are raised too.
        /// </summary>
        private void UpdateYAxisStyle()
        {
            NotifyPropertyChanged(nameof(IsYAxisStyleLinearTechnicalUnits));
            NotifyPropertyChanged(nameof(IsYAxisStyleLogarithmicTechnicalUnits));
            NotifyPropertyChanged(nameof(IsYAxisStyleDecibel));
            NotifyPropertyChanged(nameof(IsYAxisStyleLinearPercentage));
            NotifyPropertyChanged(nameof(IsYAxisStyleLogarithmicPercentage));
            NotifyPropertyChanged(nameof(IsNumberOfYScaleDivisionsEnabled));
            NotifyPropertyChanged(nameof(FixedScaleUnits));
            NotifyPropertyChanged(nameof(FixedScaleTop));
            NotifyPropertyChanged(nameof(FixedScaleBottom));
        }

        /// <summary>
        /// IsFixedScaleEnabled uses the same test as IsYAxisScaleFixed, so it must be raised
        /// whenever Scale changes.
        /// </summary>
        private void UpdateYAxisScale()
        {
            NotifyPropertyChanged(nameof(IsYAxisScaleAutomaticRounded));
            NotifyPropertyChanged(nameof(IsYAxisScaleFixed));
            NotifyPropertyChanged(nameof(IsFixedScaleEnabled));
        }

        public string DisplayName
        {
            get { return _displaySetup.HADisplayName; }
            set { _displaySetup.HADisplayName = value; }
        }

        /// <summary>
        /// Each read wraps the stored link in a new DisplayName. A null value from the view is
        /// ignored, so a cleared selection leaves the stored link as it was. Otherwise only
        /// value.Item is stored.
        /// </summary>
        public DisplayName LinkedDisplay
        {
            get { return new DisplayName(_displaySetup.LinkedDisplay); }
            set
            {
                if(value != null)
                    _displaySetup.LinkedDisplay = value.Item;
            }
        }

        /// <summary>
        /// A new list is built on every read. The string.Empty entry is always included, even when
        /// _displayCollection is null, followed by one entry per link source and then sorted. For
        /// example, two sources give three entries.
        /// </summary>
        public List<DisplayName> DisplayNames
        {
            get
            {
                var names = new List<DisplayName>();
                names.Add(new DisplayName(string.Empty));
                if (_displayCollection != null)
                {
                    foreach (var displayLink in _displayCollection)
                    {
                        names.Add(new DisplayName(displayLink));
                    }
                }
                names.Sort();
                return names;
            }
        }

        /// <summary>
        /// Each setter acts only on true. When a radio group switches, the option being unchecked
        /// receives false and must not overwrite the style that the newly checked option has just
        /// set.
        /// </summary>
        public bool IsDisplayStyleBarChart
        {
            get { return _displaySetup.DisplayStyle == HADisplayStyle.BarChart; }
            set { if(value) _displaySetup.DisplayStyle = HADisplayStyle.BarChart; }
        }

        public bool IsDisplayStyleTable
        {
            get { return _displaySetup.DisplayStyle == HADisplayStyle.Table; }
            set { if (value) _displaySetup.DisplayStyle = HADisplayStyle.Table; }
        }

        public bool IsDisplayStyleBarChartAndTableBelow
        {
            get { return _displaySetup.DisplayStyle == HADisplayStyle.BarChartAndTableBelow; }
            set { if (value) _displaySetup.DisplayStyle = HADisplayStyle.BarChartAndTableBelow; }
        }

        public bool IsDisplayStyleBarChartAndTableRight
        {
            get { return _displaySetup.DisplayStyle == HADisplayStyle.BarChartAndTableRight; }
            set { if (value) _displaySetup.DisplayStyle = HADisplayStyle.BarChartAndTableRight; }
        }

        public int StartOrder
        {
            get { return _displaySetup.StartOrder; }
            set { _displaySetup.StartOrder = value; }
        }
        
        public int NumberOfOrdersToDisplay
        {
            get { return _displaySetup.NumberOfOrdersToDisplay; }
            set { _displaySetup.NumberOfOrdersToDisplay = value; }
        }

        /// <summary>
        /// Two-state mapping: true stores NoSwitchToLive and false stores SwitchToLive. Any
        /// AcquisitionView value other than NoSwitchToLive reads as false.
        /// </summary>
        public bool DoNotSwitchToLiveChecked
        {
            get { return _displaySetup.AcquisitionView == HAAcquisitionView.NoSwitchToLive; }
            set
            {
                if (value)
                    _displaySetup.AcquisitionView = HAAcquisitionView.NoSwitchToLive;
                else
                    _displaySetup.AcquisitionView = HAAcquisitionView.SwitchToLive;

            }
        }

        /// <summary>
        /// Sets the bit with |= and clears it with &amp;= ~, so other bits are kept. For example,
        /// with both bits set, clearing DisplayStyleControls leaves ReplayControls set.
        /// </summary>
        public bool ShowDisplayStyleControls
        {
            get { return (_displaySetup.ControlAreaStyle & HAControlAreaStyle.DisplayStyleControls) != 0; }
            set 
            {
                if (value)
                    _displaySetup.ControlAreaStyle |= HAControlAreaStyle.DisplayStyleControls;
                else
                    _displaySetup.ControlAreaStyle &= ~HAControlAreaStyle.DisplayStyleControls;
            }
        }

        /// <summary>
        /// Same bit handling as ShowDisplayStyleControls, applied to the ReplayControls bit.
        /// </summary>
        public bool ShowReplayControls
        {
            get { return (_displaySetup.ControlAreaStyle & HAControlAreaStyle.ReplayControls) != 0; }
            set
            {
                if (value)
                    _displaySetup.ControlAreaStyle |= HAControlAreaStyle.ReplayControls;
                else
                    _displaySetup.ControlAreaStyle &= ~HAControlAreaStyle.ReplayControls;
            }
        }

        public Color ChartBackgroundColor
        {
            get { return _displaySetup.ChartBackgroundColor; }
            set { _displaySetup.ChartBackgroundColor = value; }
        }

        public bool ShowChartGrid
        {
            get { return _displaySetup.ShowChartGrid; }
            set { _displaySetup.ShowChartGrid = value; }
        }

        public Color ChartGridColor
        {
            get { return _displaySetup.ChartGridColor; }
            set { _displaySetup.ChartGridColor = value; }
        }

        /// <summary>
        /// Like the display style flags, these setters act only on true, so a radio button being
        /// unchecked leaves the style alone.
        /// </summary>
        public bool IsYAxisStyleLinearTechnicalUnits
        {
            get { return _displaySetup.YScale.Style == HAYAxisStyle.Linear_TechnicalUnits; }
            set { if (value) _displaySetup.YScale.Style = HAYAxisStyle.Linear_TechnicalUnits; }
        }

        public bool IsYAxisStyleLogarithmicTechnicalUnits
        {
            get { return _displaySetup.YScale.Style == HAYAxisStyle.Logarithmic_TechnicalUnits; }
            set { if (value) _displaySetup.YScale.Style = HAYAxisStyle.Logarithmic_TechnicalUnits; }
        }

        public bool IsYAxisStyleDecibel
        {
            get { return _displaySetup.YScale.Style == HAYAxisStyle.Decibel; }
            set { if (value) _displaySetup.YScale.Style = HAYAxisStyle.Decibel; }
        }

        public bool IsYAxisStyleLogarithmicPercentage
        {
            get { return _displaySetup.YScale.Style == HAYAxisStyle.Logarithmic_Percentage; }
            set { if (value) _displaySetup.YScale.Style = HAYAxisStyle.Logarithmic_Percentage; }
        }

        public bool IsYAxisStyleLinearPercentage
        {
            get { return _displaySetup.YScale.Style == HAYAxisStyle.Linear_Percentage; }
            set { if (value) _displaySetup.YScale.Style = HAYAxisStyle.Linear_Percentage; }
        }
        
        public int NumberOfYScaleDivisions
        {
            get { return _displaySetup.YScale.NumberOfDivisions; }
            set { _displaySetup.YScale.NumberOfDivisions = value; }
        }

        /// <summary>
        /// Read-only. It is true only for linear styles and is re-raised from UpdateYAxisStyle.
        /// </summary>
        public bool IsNumberOfYScaleDivisionsEnabled
        {
            get { return EnumExtentions.IsLinear(_displaySetup.YScale.Style);}
        }

        public bool IsYAxisScaleAutomaticRounded
        {
            get { return _displaySetup.YScale.Scale == HAYAxisScale.AutomaticRounded; }
            set { if (value) _displaySetup.YScale.Scale = HAYAxisScale.AutomaticRounded; }
        }

        public bool IsYAxisScaleFixed
        {
            get { return _displaySetup.YScale.Scale == HAYAxisScale.Fixed; }
            set { if (value) _displaySetup.YScale.Scale = HAYAxisScale.Fixed; }
        }

        /// <summary>
        /// Checked in order, so the first matching category wins. Technical units give no suffix,
        /// percentage gives "%" and decibel gives "dB". A style matching none of these also gives
        /// no suffix.
        /// </summary>
        private string GetUnits(HAYAxisStyle axisStyle)
        {
            if(EnumExtentions.IsTechnicalUnits(axisStyle))
                return string.Empty;
            if (EnumExtentions.IsPercentage(axisStyle))
                return "%";
            if(EnumExtentions.IsDecibel(axisStyle))
                return "dB";
            return string.Empty;
        }

        /// <summary>
        /// The getter formats the stored double with the argument 4 and the current units, then
        /// trims the surrounding spaces. The setter converts the entered text back with
        /// FloatingPoint.ConvertStringToDouble.
        /// </summary>
        public string FixedScaleTop
        {
            get 
            {
                var units = GetUnits(_displaySetup.YScale.Style);
                return FloatingPoint.ConvertDoubleToString(_displaySetup.YScale.FixedScaleTop, 4, units).Trim();
            }
            set 
            {
                _displaySetup.YScale.FixedScaleTop = FloatingPoint.ConvertStringToDouble(value);
            }
        }

        /// <summary>
        /// Same formatting and parsing as FixedScaleTop, applied to the lower limit.
        /// </summary>
        public string FixedScaleBottom
        {
            get
            {
                var units = GetUnits(_displaySetup.YScale.Style);
                return FloatingPoint.ConvertDoubleToString(_displaySetup.YScale.FixedScaleBottom, 4, units).Trim();
            }
            set
            {
                _displaySetup.YScale.FixedScaleBottom = FloatingPoint.ConvertStringToDouble(value);
            }
        }

        /// <summary>
        /// Exposes the same suffix that is passed to the formatter for the two fixed limits.
        /// </summary>
        public string FixedScaleUnits
        {
            get
            {
                return GetUnits(_displaySetup.YScale.Style);
            }
        }

        /// <summary>
        /// Same condition as IsYAxisScaleFixed, exposed read-only and raised together with it.
        /// </summary>
        public bool IsFixedScaleEnabled
        {
            get { return _displaySetup.YScale.Scale == HAYAxisScale.Fixed; }
        }

        public bool IsInformationWindowCollapsed
        {
            get { return _displaySetup.InformationWindowCollapsed; }
            set 
            {
                _displaySetup.InformationWindowCollapsed = value;
            }
        }

        /// <summary>
        /// False only for Hide_DisplaySetup. Every other restriction value reads true.
        /// </summary>
        public bool IsReadWrite
        {
            get { return _displaySetup.Restictions != RestrictionsType.Hide_DisplaySetup; }
        }

        public bool ShowFundamentalBar
        {
            get { return _displaySetup.ShowFundamentalBar; }
            set { _displaySetup.ShowFundamentalBar = value; }
        }

        /// <summary>
        /// Uses System.Drawing.Color, unlike the other two colors, which use the aliased
        /// System.Windows.Media.Color, so bindings need the matching type.
        /// </summary>
        public System.Drawing.Color FrameCursorColor
        {
            get { return _displaySetup.FrameCursorColor; }
            set { _displaySetup.FrameCursorColor = value; }
        }

    }
}
