/*
 * Adapts a spectral display's setup (the X and Y scale settings and frame cursor colours) and its
 * layout (name, divisions, live behaviour, linked display) into bindable properties for a settings
 * view. Property setters write straight through to the wrapped setup and layout objects. Change
 * notifications travel back the other way: the constructor subscribes to the X scale, the Y scale
 * and the layout, and the handlers turn each source property name into the view-model property
 * names that depend on it. Writes to the fixed-range values, the logarithmic styles and fixed
 * scaling first pass through the CheckValidFreq and CheckValidValue checks. A rejected write
 * leaves the stored value unchanged and may show a message box. Dispose must run so the
 * subscriptions are removed again.
 */
using System;

using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;

using System.Collections.Generic;
using System.Drawing;
using Perception.Common;
using Perception.Components;
using Perception.Core.Property;
using Perception.Interfaces;
using Perception.Interfaces.DisplayLink;
using Perception.SpectralDisplay.Data.Properties;

namespace Perception.SpectralDisplay.Data.ViewModel
{
    /// <summary>
    /// Inherits NotifyPropertyChanged, HookPropertyChanged and DisposeInternal from
    /// PropertyChanged.
    /// </summary>
    public class DisplaySetupViewModel : PropertyChanged
    {
        /// <summary>
        /// displaySetup and displayLayout are dereferenced without checks by nearly every property.
        /// displayCollection is only used by DisplayNames, which treats null as an empty source.
        /// The null-conditional on _displaySetup means a null setup passes null to
        /// HookPropertyChanged instead of throwing here.
        /// </summary>
        public DisplaySetupViewModel(ISpectralDisplaySetup displaySetup, ISpectralDisplayLayout displayLayout, ReadOnlyObservableCollection<IDisplayLinkSource> displayCollection = null)
        {
            _displaySetup = displaySetup;
            _displayLayout = displayLayout;
            _displayCollection = displayCollection;

            HookPropertyChanged(_displaySetup?.XScale, OnXScaleSetupChanged);
            HookPropertyChanged(_displaySetup?.YScale, OnYScaleSetupChanged);

            HookPropertyChanged(_displayLayout, OnLayoutChanged);
        }

        /// <summary>
        /// Removes the three subscriptions made in the constructor, using the same handlers, so the
        /// wrapped scale and layout objects stop calling into a disposed view model.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookPropertyChanged(_displaySetup?.YScale, OnYScaleSetupChanged);
                UnhookPropertyChanged(_displaySetup?.XScale, OnXScaleSetupChanged);
                UnhookPropertyChanged(_displayLayout, OnLayoutChanged);
            }

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Maps layout property names to the view-model properties that read them. For example, a
        /// change to HorizontalDivisions re-raises NumberOfXScaleDivisions. LiveBehaviour and
        /// TrackNewestData are not in the switch, so changes to them made outside this class raise
        /// nothing here.
        /// </summary>
        private void OnLayoutChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "OverwrittenDisplayName":
                    NotifyPropertyChanged("DisplayName");
                    break;

                case "HorizontalDivisions":
                    NotifyPropertyChanged("NumberOfXScaleDivisions");
                    break;

                case "VerticalDivisions":
                    NotifyPropertyChanged("NumberOfYScaleDivisions");
                    break;

                case "LinkedDisplay":
                    NotifyPropertyChanged("LinkedDisplay");
                    break;
            }
        }

        private void OnDisplaySetupChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "FrameCursorColor":
                    NotifyPropertyChanged("FrameCursorColor");
                    break;

                case "FrameCursorFullRangeColor":
                    NotifyPropertyChanged("FrameCursorFullRangeColor");
                    break;
            }
        }

        /// <summary>
        /// A Style change refreshes the X style flags and the divisions-enabled flag. An AutoScale
        /// change refreshes both the auto and fixed flags, because each is the negation of the
        /// other.
        /// </summary>
        private void OnXScaleSetupChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Style":
                    UpdateXAxisStyle();
                    break;

                case "AutoScale":
                    NotifyPropertyChanged("IsXAxisAutoScale");
                    NotifyPropertyChanged("IsXAxisFixedScale");
                    break;
            }
        }

        /// <summary>
        /// Like the X handler, but a Y Style change also re-raises YUnit, since the unit text
        /// depends on the style.
        /// </summary>
        private void OnYScaleSetupChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Style":
                    UpdateYAxisStyle();
                    NotifyPropertyChanged("YUnit");
                    break;

                case "AutoScale":
                    NotifyPropertyChanged("IsYAxisAutoScale");
                    NotifyPropertyChanged("IsYAxisFixedScale");
                    break;
            }
        }

        /// <summary>
        /// One style change re-raises every mutually exclusive style flag, so the bound radio
        /// buttons uncheck the old option and check the new one.
        /// </summary>
        private void UpdateXAxisStyle()
        {
            NotifyPropertyChanged("IsXAxisStyleLinear");
            NotifyPropertyChanged("IsXAxisStyleLogarithmic");
            NotifyPropertyChanged("IsNumberOfXScaleDivisionsEnabled");
        }

        private void UpdateYAxisStyle()
        {
            NotifyPropertyChanged("IsYAxisStyleLinear");
            NotifyPropertyChanged("IsYAxisStyleLogarithmic");
            NotifyPropertyChanged("IsYAxisStyleDecibel");
            NotifyPropertyChanged("IsYAxisStyleAWeighted");
            NotifyPropertyChanged("IsNumberOfYScaleDivisionsEnabled");
        }

        public string DisplayName
        {
            get
            {
                return _displayLayout.OverwrittenDisplayName;
            }

            set
            {
                _displayLayout.OverwrittenDisplayName = value;
            }
        }

        /// <summary>
        /// Each read wraps the layout's linked source in a new DisplayName. Assigning null is
        /// ignored, so the link cannot be cleared through this property.
        /// </summary>
        public DisplayName LinkedDisplay
        {
            get
            {
                if (_displayLayout.LinkedDisplay == null)
                {
                    return null;
                }

                return new DisplayName(_displayLayout.LinkedDisplay);
            }

            set
            {
                if (value != null)
                {
                    _displayLayout.LinkedDisplay = value.Item;
                }
            }
        }

        /// <summary>
        /// AddLive, ReviewOnly and SwitchToLive form one radio group over LiveBehaviour. Only a
        /// true assignment writes. A false one, such as from a radio button being unchecked, is
        /// ignored and cannot overwrite the option just chosen.
        /// </summary>
        public bool AddLive
        {
            get
            {
                return _displayLayout.LiveBehaviour == SpectralDisplayLiveBehaviour.Live;
            }

            set
            {
                if (value == true)
                {
                    _displayLayout.LiveBehaviour = SpectralDisplayLiveBehaviour.Live;
                }
            }
        }

        public bool TrackNewestData
        {
            get { return _displayLayout.TrackNewestData; }
            set { _displayLayout.TrackNewestData = value; }
        }
        /// <summary>
        /// The inverse of TrackNewestData over the same layout flag, for a second radio button
        /// bound to it.
        /// </summary>
        public bool Review
        {
            get { return !_displayLayout.TrackNewestData; }
            set { _displayLayout.TrackNewestData = !value; }
        }


        public bool ReviewOnly
        {
            get
            {
                return _displayLayout.LiveBehaviour == SpectralDisplayLiveBehaviour.ReviewOnly;
            }

            set
            {
                if (value == true)
                {
                    _displayLayout.LiveBehaviour = SpectralDisplayLiveBehaviour.ReviewOnly;
                }
            }
        }

        public bool SwitchToLive
        {
            get
            {
                return _displayLayout.LiveBehaviour == SpectralDisplayLiveBehaviour.SwitchToLive;
            }

            // NotLiveOnly is raised even when value is false. This refreshes it when the selection
            // moves away from SwitchToLive, because the layout handler does not forward
            // LiveBehaviour changes.
            set
            {
                if (value == true)
                {
                    _displayLayout.LiveBehaviour = SpectralDisplayLiveBehaviour.SwitchToLive;
                }

                NotifyPropertyChanged("NotLiveOnly");
            }
        }

        /// <summary>
        /// True for every live behaviour except SwitchToLive. It has no setter and is refreshed
        /// only by the SwitchToLive setter.
        /// </summary>
        public bool NotLiveOnly
        {
            get
            {
                return _displayLayout.LiveBehaviour != SpectralDisplayLiveBehaviour.SwitchToLive;
            }
        }

        public bool IsXAxisStyleLinear
        {
            get { return _displaySetup.XScale.Style == SpectralDisplayXAxisStyle.Linear; }
            set
            {
                if (value == true)
                {
                    _displaySetup.XScale.Style = SpectralDisplayXAxisStyle.Linear;
                }
            }
        }

        public bool IsXAxisStyleLogarithmic
        {
            get { return _displaySetup.XScale.Style == SpectralDisplayXAxisStyle.Logarithmic; }
            // Before switching to logarithmic, the stored fixed minimum and maximum are checked as
            // if the style were already logarithmic. For example, with a fixed scale and a minimum
            // of 0, CheckValidFreq shows an error, returns false, and the style stays unchanged.
            set
            {
                if (value == true)
                {
                    if (!VerifyXAxis(value, IsXAxisFixedScale))
                    {
                        return;
                    }

                    _displaySetup.XScale.Style = SpectralDisplayXAxisStyle.Logarithmic;
                }
            }
        }

        public int NumberOfXScaleDivisions
        {
            get { return _displayLayout.HorizontalDivisions; }
            // Caps the division count at 100 with no lower bound. Assigning 250 stores 100, and
            // assigning -3 stores -3.
            set { _displayLayout.HorizontalDivisions = Math.Min(100, value); }
        }

        /// <summary>
        /// Divisions can only be edited on a linear X axis. UpdateXAxisStyle re-raises this
        /// whenever the style changes.
        /// </summary>
        public bool IsNumberOfXScaleDivisionsEnabled
        {
            get
            {
                return _displaySetup.XScale.Style == SpectralDisplayXAxisStyle.Linear;
            }
        }

        public bool IsYAxisStyleLinear
        {
            get { return _displaySetup.YScale.Style == SpectralDisplayYAxisStyle.Linear; }
            set
            {
                if (value == true)
                {
                    _displaySetup.YScale.Style = SpectralDisplayYAxisStyle.Linear;
                }
            }
        }

        public bool IsYAxisStyleLogarithmic
        {
            get { return _displaySetup.YScale.Style == SpectralDisplayYAxisStyle.Logarithmic; }
            // Same guard as the X axis. It runs VerifyYAxis with isLog true, so a fixed minimum or
            // maximum at or below zero blocks the switch.
            set
            {
                if (value == true)
                {
                    if (!VerifyYAxis(value, IsYAxisFixedScale))
                    {
                        return;
                    }

                    _displaySetup.YScale.Style = SpectralDisplayYAxisStyle.Logarithmic;
                }
            }
        }

        public bool IsYAxisStyleDecibel
        {
            get { return _displaySetup.YScale.Style == SpectralDisplayYAxisStyle.Decibel; }
            set
            {
                if (value == true)
                {
                    _displaySetup.YScale.Style = SpectralDisplayYAxisStyle.Decibel;
                }
            }
        }

        public bool IsYAxisStyleAWeighted
        {
            get { return _displaySetup.YScale.Style == SpectralDisplayYAxisStyle.AWeighted; }
            set
            {
                if (value == true)
                {
                    _displaySetup.YScale.Style = SpectralDisplayYAxisStyle.AWeighted;
                }
            }
        }

        public int NumberOfYScaleDivisions
        {
            get { return _displayLayout.VerticalDivisions; }
            set { _displayLayout.VerticalDivisions = Math.Min(100, value); }
        }

        public bool IsNumberOfYScaleDivisionsEnabled
        {
            get
            {
                // Linear and Decibel allow editing the divisions. Logarithmic and AWeighted do
                // not.
                return _displaySetup.YScale.Style == SpectralDisplayYAxisStyle.Linear || _displaySetup.YScale.Style == SpectralDisplayYAxisStyle.Decibel;
            }
        }

        public bool IsXAxisAutoScale
        {
            get { return _displaySetup.XScale.AutoScale; }
            set { _displaySetup.XScale.AutoScale = value; }
        }

        public bool IsXAxisFixedScale
        {
            get { return !_displaySetup.XScale.AutoScale; }
            // Only turning fixed scaling on is validated, against the current X style. Turning it
            // off just sets AutoScale to true.
            set
            {
                if (value == true && !VerifyXAxis(IsXAxisStyleLogarithmic, value))
                {
                    return;
                }

                _displaySetup.XScale.AutoScale = !value;
            }
        }

        public bool IsYAxisAutoScale
        {
            get { return _displaySetup.YScale.AutoScale; }
            set { _displaySetup.YScale.AutoScale = value; }
        }

        public bool IsYAxisFixedScale
        {
            get { return !_displaySetup.YScale.AutoScale; }
            set
            {
                if (value == true && !VerifyYAxis(IsYAxisStyleLogarithmic, value))
                {
                    return;
                }

                _displaySetup.YScale.AutoScale = !value;
            }
        }

        public double XAxisMaxValueFixed
        {
            get { return _displaySetup.XScale.MaximumFrequencyFixed; }
            // Writes value itself rather than dValue. On success the check leaves the value
            // unchanged, so the two are equal. On failure nothing is stored.
            set
            {
                double dValue;
                if (!GetValidToFreq(value, IsXAxisStyleLogarithmic, IsXAxisFixedScale, true, out dValue))
                {
                    return;
                }

                _displaySetup.XScale.MaximumFrequencyFixed = value;
            }
        }

        public double XAxisMinValueFixed
        {
            get { return _displaySetup.XScale.MinimumFrequencyFixed; }
            set
            {
                double dValue;
                // Validation uses the current style and scale mode. With auto-scaling on, the
                // check accepts any value, including NaN or a negative one.
                if (!GetValidFromFreq(value, IsXAxisStyleLogarithmic, IsXAxisFixedScale, true, out dValue))
                {
                    return;
                }

                _displaySetup.XScale.MinimumFrequencyFixed = value;

            }
        }

        public double YAxisMaxValueFixed
        {
            get { return _displaySetup.YScale.MaximumValueFixed; }
            set
            {
                double dValue;
                if (!GetValidToValue(value, IsYAxisStyleLogarithmic, IsYAxisFixedScale, true, out dValue))
                {
                    return;
                }

                _displaySetup.YScale.MaximumValueFixed = value;
            }
        }

        public double YAxisMinValueFixed
        {
            get { return _displaySetup.YScale.MinimumValueFixed; }
            set
            {
                double dValue;
                if (!GetValidFromValue(value, IsYAxisStyleLogarithmic, IsYAxisFixedScale, true, out dValue))
                {
                    return;
                }

                _displaySetup.YScale.MinimumValueFixed = value;
            }
        }

        public string YUnit
        {
            get
            {
                if (_displaySetup.YScale.Style == SpectralDisplayYAxisStyle.Logarithmic || _displaySetup.YScale.Style == SpectralDisplayYAxisStyle.Linear)
                {
                    return Resources.IDS_SpectralDisplay_YUNIT_TECH;
                }

                // Every style other than Logarithmic and Linear, which covers Decibel and
                // AWeighted, reports the fixed decibel unit.
                return "dB"; 
            }
        }

        /// <summary>
        /// Builds a new sorted list on every read, so callers never get a live view of the
        /// read-only source collection. With no collection the list is empty.
        /// </summary>
        public List<DisplayName> DisplayNames
        {
            get
            {
                var lReturn = new List<DisplayName>();
                if (_displayCollection != null)
                {
                    // We need this as the _displayCollection is read only
                    foreach (var Display in _displayCollection)
                    {
                        lReturn.Add(new DisplayName(Display));
                    }
                }

                lReturn.Sort();

                return lReturn;
            }
        }

        public Color FrameCursorColor
        {
            get
            {
                return _displaySetup.FrameCursorColor;
            }

            set
            {
                _displaySetup.FrameCursorColor = value;
            }
        }

        public Color FrameCursorFullRangeColor
        {
            get
            {
                return _displaySetup.FrameCursorFullRangeColor;
            }

            set
            {
                _displaySetup.FrameCursorFullRangeColor = value;
            }
        }


        /// <summary>
        /// Checks the stored fixed minimum and maximum frequencies against a proposed log style and
        /// scale mode without changing anything. The out result is discarded, and a message may be
        /// shown on failure.
        /// </summary>
        private bool VerifyXAxis(bool isLog, bool isFixedScale)
        {
            double result;

            if (!GetValidFromFreq(XAxisMinValueFixed, isLog, isFixedScale, true, out result))
            {
                return false;
            }

            if (!GetValidToFreq(XAxisMaxValueFixed, isLog, isFixedScale, true, out result))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Y-axis counterpart of VerifyXAxis, run before a style or scale-mode change is applied.
        /// </summary>
        private bool VerifyYAxis(bool isLog, bool isFixedScale)
        {
            double result;

            if (!GetValidFromValue(YAxisMinValueFixed, isLog, isFixedScale, true, out result))
            {
                return false;
            }

            if (!GetValidToValue(YAxisMaxValueFixed, isLog, isFixedScale, true, out result))
            {
                return false;
            }

            return true;
        }

        private bool GetValidToFreq(double value, bool isLog, bool isFixedScale, bool ShowMessage, out double validFreq)
        {
            // The fail-safe substitute for an invalid maximum is the stored fixed maximum. If that
            // is NaN, 10000 is used instead.
            double minFreq = _displaySetup.XScale.MaximumFrequencyFixed;

            if (double.IsNaN(minFreq))
            {
                minFreq = 10000.0;
            }
            bool valid=CheckValidFreq(value, minFreq, isLog, isFixedScale, ShowMessage, out validFreq);

            return valid;
        }

        private bool GetValidFromFreq(double value, bool isLog, bool isFixedScale, bool ShowMessage, out double validFreq)
        {
            // The fail-safe for an invalid minimum is the stored fixed minimum. If that is NaN, 1
            // is used instead.
            double minFreq = _displaySetup.XScale.MinimumFrequencyFixed;

            if (double.IsNaN(minFreq))
            {
                minFreq = 1.0;
            }

            return CheckValidFreq(value, minFreq, isLog, isFixedScale, ShowMessage, out validFreq);
        }

        /// <summary>
        /// With auto-scaling everything passes unchanged. With a fixed scale, NaN or a negative
        /// value is swapped for dFailSafe and marked invalid. Zero on a log axis is then a hard
        /// error. Otherwise an invalid input only produces a warning. For example, -5 on a linear
        /// fixed axis with fail-safe 1 gives a warning, result 1 and a return of false. Zero on a
        /// linear axis passes.
        /// </summary>
        private bool CheckValidFreq(double dValue, double dFailSafe, bool isLog, bool isFixedScale, bool bShowMessage, out double result)
        {
            if (isFixedScale == false)
            {
                result = dValue;
                return true;
            }
            bool bInvalid = false;

            if (double.IsNaN(dValue) || (dValue < 0.0))
            {
                dValue = dFailSafe;
                bInvalid = true;
            }

            // This test runs after the fail-safe substitution, so a fail-safe of zero on a log
            // axis also ends here with the error message.
            if (dValue == 0.0 && isLog == true)
            {
                if (bShowMessage == true)
                    PerceptionMessageBox.Show(null, Resources.IDS_FFT_INVALID_LOG_VALUE_X, Resources.IDS_FFT_CAPTION_X, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                result = dValue;
                return false;
            }

            if (bInvalid == true && bShowMessage == true)
            {
                PerceptionMessageBox.Show (null, Resources.IDS_FFT_INVALID_INTEGER_X, Resources.IDS_FFT_CAPTION_X, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Warning,  MessageBoxDefaultButton.Button1);               
            }
            result = dValue;
            // A substituted value still returns false. Callers therefore never store a value that
            // needed the fail-safe.
            return !bInvalid;
        }

        private bool GetValidToValue(double value, bool isLog, bool isFixedScale, bool ShowMessage, out double validValue)
        {
            double minValue = _displaySetup.YScale.MinimumValueFixed;
            // The fail-safe depends on the stored Y style rather than the isLog argument. On a
            // logarithmic axis it is forced positive, falling back to 1. Otherwise only NaN is
            // replaced, by -120.
            if (IsYAxisStyleLogarithmic == true)
            {
                if (double.IsNaN(minValue) || minValue <= 0.0)
                {
                    minValue = 1.0;
                }
            }
            else
            {
                if (double.IsNaN(minValue))
                {
                    minValue = -120.0;
                }
            }

            return CheckValidValue(value, minValue, isLog, isFixedScale, ShowMessage, out validValue);

        }

        private bool GetValidFromValue(double value, bool isLog, bool isFixedScale, bool ShowMessage, out double validValue)
        {
            double maxValue = _displaySetup.YScale.MaximumValueFixed;

            // On a logarithmic axis a NaN or non-positive stored maximum falls back to 10000. On
            // other styles only NaN is replaced, by 20.
            if (IsYAxisStyleLogarithmic == true)
            {
                if (double.IsNaN(maxValue) || maxValue <= 0.0)
                {
                    maxValue = 10000.0;
                }
            }
            else
            {
                if (double.IsNaN(maxValue))
                {
                    maxValue = 20.0;
                }
            }

            return CheckValidValue(value, maxValue, isLog, isFixedScale, ShowMessage, out validValue);
        }

        /// <summary>
        /// Like CheckValidFreq, except that negative values are allowed on non-log axes, since only
        /// NaN triggers the fail-safe. A log axis rejects zero and negatives. For example, -30 on a
        /// fixed decibel axis passes, while -30 on a fixed log axis shows an error and returns
        /// false.
        /// </summary>
        private bool CheckValidValue(double dValue, double dFailSafe, bool isLog, bool isFixedScale, bool bShowMessage, out double result)
        {
            if (isFixedScale == false)
            {
                result = dValue;
                return true;
            }

            bool bInvalid = false;

            if (double.IsNaN(dValue))
            {
                dValue = dFailSafe;
                bInvalid = true;
            }

            if (dValue <= 0.0 && isLog == true)
            {
                if (bShowMessage == true)
                    PerceptionMessageBox.Show(null, Resources.IDS_FFT_INVALID_LOG_VALUE_Y, Resources.IDS_FFT_CAPTION_Y, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                result = dValue;
                return false;
            }

            if (bInvalid == true && bShowMessage == true)
            {
                PerceptionMessageBox.Show(null, Resources.IDS_FFT_INVALID_INTEGER_Y, Resources.IDS_FFT_CAPTION_Y, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            }

            result = dValue;
            return !bInvalid;
        }


        /// <summary>
        /// Holds the scale styles, auto-scale flags, fixed ranges and cursor colours. XScale and
        /// YScale are subscribed to in the constructor.
        /// </summary>
        private readonly ISpectralDisplaySetup _displaySetup;
        /// <summary>
        /// Holds the name, divisions, live behaviour, tracking flag and linked display. It is
        /// subscribed to directly.
        /// </summary>
        private readonly ISpectralDisplayLayout _displayLayout;
        /// <summary>
        /// Optional source of the sources offered by DisplayNames. It is only read, never
        /// subscribed to.
        /// </summary>
        private readonly ReadOnlyObservableCollection<IDisplayLinkSource> _displayCollection;
    }
}
