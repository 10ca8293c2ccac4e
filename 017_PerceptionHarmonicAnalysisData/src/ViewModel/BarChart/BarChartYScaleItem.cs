/*
 * Turns one y-axis scale value into display text and visibility. The designer constructor keeps a
 * fixed number, while the linked constructor follows an IYScaleItem and a y-axis setup. It
 * re-raises Value and LabelVisible whenever the item's value or the axis style changes. Disposing
 * unhooks both handlers that the linked constructor hooked.
 */
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.HarmonicAnalysis.Data.Interfaces;
using Perception.HarmonicAnalysis.Data.Properties;
using System.ComponentModel;
using System.Windows;
using static Perception.Core.Conversion.FloatingPoint;

namespace Perception.HarmonicAnalysis.Data.ViewModel.BarChart
{
    /// <summary>
    /// A single item in the bar chart. (Vertical scaling.)
    /// </summary>
    public class BarChartYScaleItem : PropertyChanged
    {
        /// <summary>
        /// Y-Axis item.
        /// </summary>
        private IYScaleItem _item;

        /// <summary>
        /// Y-Axis setup.
        /// </summary>
        private IHADisplayYAxisSetup _displayYAxisSetup;

        #region constructors

        /// <summary>
        /// Designer constructor.
        /// </summary>
        /// <param name="value">The value to show.</param>
        public BarChartYScaleItem(double value = 50d)
        {
            // With no linked item, GetValue falls back to this stored number.
            _value = value;
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="info">Linked ViewModel.</param>
        public BarChartYScaleItem(IYScaleItem info, IHADisplayYAxisSetup displayYAxisSetup)
        {
            _item = info;
            _displayYAxisSetup = displayYAxisSetup;
            // These two hooks are paired with the two unhooks in DisposeInternal, so the item
            // stops reacting once it is disposed.
            HookPropertyChanged(_item, OnItemPropertyChanged);
            HookPropertyChanged(_displayYAxisSetup, OnYAxisSetupPropertyChanged);
        }

        #endregion

        protected override void DisposeInternal(bool disposing)
        {
            // The handlers are unhooked only on an explicit dispose, not on the finalizer path.
            if (disposing)
            {
                UnhookPropertyChanged(_item, OnItemPropertyChanged);
                UnhookPropertyChanged(_displayYAxisSetup, OnYAxisSetupPropertyChanged);
            }

            base.DisposeInternal(disposing);
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IYScaleItem.Value):
                    // LabelVisible depends on the value through its NaN check, so both
                    // notifications are raised together.
                    NotifyPropertyChanged(nameof(Value));
                    NotifyPropertyChanged(nameof(LabelVisible));
                    break;

            }
        }

        private void OnYAxisSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IHADisplayYAxisSetup.Style):
                    // Style decides whether the percent suffix is added, so the formatted Value
                    // text can change even though the number has not.
                    NotifyPropertyChanged(nameof(Value));
                    NotifyPropertyChanged(nameof(LabelVisible));
                    break;
            }
        }

        /// <summary>
        /// Value of the bar.
        /// </summary>
        public string Value
        {
            get
            {
                var value = GetValue();
                string suffix = string.Empty;
                if (IsPercentage())
                {
                    suffix = "%";
                }

                // Four is passed to the converter along with the suffix, and the percent sign is
                // added only for percentage styles. A null result becomes an empty string, so the
                // binding never receives null.
                return ConvertDoubleToString(value, 4, suffix) ?? string.Empty;
            }
        }

        /// <summary>
        /// checks if the value is percentage.
        /// </summary>
        /// <returns></returns>
        private bool IsPercentage()
        {
            // With no y-axis setup, the item is treated as non-percentage.
            return _displayYAxisSetup?.Style.IsPercentage() ?? false;
        }

        /// <summary>
        /// This matches the default of the designer constructor, so both start at 50.
        /// </summary>
        private double _value = 50d;

        /// <summary>
        /// Returns the active value of the item.
        /// </summary>
        /// <returns></returns>
        private double GetValue()
        {
            // A linked item always takes precedence, so _value is ignored once an IYScaleItem is
            // attached.
            if (null != _item)
            {
                return _item.Value;
            }

            return _value;
        }

        /// <summary>
        /// The visibility of the bar.
        /// </summary>
        private Visibility _visibility;

        /// <summary>
        /// The visibility of the bar.
        /// </summary>
        public Visibility Visible
        {
            // The backing field starts as default(Visibility), which is Visible.
            get { return _visibility; }
            set
            {
                // Returning on an equal value avoids raising change notifications when nothing
                // changed.
                if (value == _visibility)
                {
                    return;
                }
                _visibility = value;
                NotifyPropertyChanged();
                // LabelVisible mirrors Visible, so it must be re-raised here too.
                NotifyPropertyChanged(nameof(LabelVisible));
            }
        }

        /// <summary>
        /// The visibility of the indication text.
        /// </summary>
        public Visibility LabelVisible
        {
            get
            {
                // A NaN value hides the label regardless of Visible. For example, Visible set to
                // Visible with a NaN value still gives Hidden.
                if (double.IsNaN(GetValue()))
                {
                    return Visibility.Hidden;
                }

                return _visibility;
            }
        }
    }
}
