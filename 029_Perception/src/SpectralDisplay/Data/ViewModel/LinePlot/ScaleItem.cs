/*
 * Holds one labelled scale entry: a numeric value shown as text with units, a percentage, and a
 * visibility. Changes to Value, Visible and Units raise notifications for binding, while
 * Percentage changes do not.
 */
using System.Windows;
using Perception.Common;
using Perception.Core.Conversion;
using Perception.Core.Property;
using Perception.SpectralDisplay.Data.Interfaces;
using System;




namespace Perception.SpectralDisplay.Data.ViewModel.LinePlot
{
    public class ScaleItem : PropertyChanged, IScaleItem
    {
        private Double _value;
        private Double _percentage;
        private Visibility _visibility;
        
        private String _units = "";

        public ScaleItem()
        {
            
        }

        protected override void DisposeInternal(Boolean disposing)
        {
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// NaN shows as an empty string. Otherwise the number is formatted by
        /// ConvertDoubleToStringTrimmed with 4 and an empty string, then a space and Units are
        /// appended.
        /// </summary>
        public String Value => Double.IsNaN(_value) ? String.Empty : _value.ConvertDoubleToStringTrimmed(4, string.Empty) + " " + Units;

        public Double DoubleValue
        {
            get { return _value; }
            set
            {
                // With ==, NaN never equals the stored value, so setting NaN always raises the
                // notification.
                if (value == _value) { return; }
                _value = value;
                // Notifies "Value", the formatted text, since that is what bindings display.
                NotifyPropertyChanged("Value");
            }
        }

        public Double Percentage
        {
            get { return _percentage; }
            set
            {
                // Equals treats NaN as equal to NaN, unlike the == checks elsewhere in this class.
                if (Equals(value, _percentage)) { return; }
                _percentage = value;
            }
        }

        public Visibility Visible
        {
            get { return _visibility; }
            set
            {
                if (value == _visibility) { return; }
                _visibility = value;
                NotifyPropertyChanged("Visible");
            }
        }

        public String Units
        {
            get { return _units; }
            set
            {
                if (string.Equals(value, _units)) { return; }
                _units = value;
                NotifyPropertyChanged("Units");
            }
        }

        /// <summary>
        /// Same effect as the DoubleValue setter, callable within the assembly.
        /// </summary>
        internal void SetValue(Double value)
        {
            if (_value != value)
            {
                _value = value;
                NotifyPropertyChanged("Value");
            }
        }
    }
}
