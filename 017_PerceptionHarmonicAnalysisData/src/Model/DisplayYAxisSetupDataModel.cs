/*
 * Holds the Y axis settings of a harmonic display, serializes them under five keys and calls
 * NotifyPropertyChanged for each change it accepts. The setters keep the fixed scale bottom below
 * the top, clamp the number of divisions, and keep the bottom positive while the style is
 * logarithmic. The serialization constructor assigns the fields directly, so these setter rules
 * are not applied to loaded values.
 */
using System;
using Perception.HarmonicAnalysis.Data.Interfaces;
using System.Windows;
using Perception.Core.Serialization;
using System.Runtime.Serialization;

namespace Perception.HarmonicAnalysis.Data.Model
{
    internal class DisplayYAxisSetupDataModel : Core.Property.PropertyChanged, IHADisplayYAxisSetup, ISerializable
    {
        private HAYAxisStyle _style = HAYAxisStyle.Logarithmic_TechnicalUnits;
        private int _divisions = 10;
        private HAYAxisScale _scale = HAYAxisScale.AutomaticRounded;
        private double _fixedScaleTop = 100.0;
        private double _fixedScaleBottom = 0.0;

        private const string c_YAxisStyle = "YAxisStyle";
        private const string c_YAxisDivisions = "YAxisDivisions";
        private const string c_YAxisScale = "YAxisScale";
        private const string c_YAxisFixedScaleTop = "FixedScaleTop";
        private const string c_YAxisFixedScaleBottom = "FixedScaleBottom";
        public DisplayYAxisSetupDataModel()
        {
            
        }
        protected override void DisposeInternal(bool disposing)
        {
            
            base.DisposeInternal(disposing);
        }

        #region serialization
        public DisplayYAxisSetupDataModel(SerializationInfo info, StreamingContext context)
        {
            this._style = (HAYAxisStyle)SerializationHelper.GetValue<int>(info, c_YAxisStyle, (int)this._style);
            this._divisions = SerializationHelper.GetValue<int>(info, c_YAxisDivisions, this._divisions);
            // Unlike the other reads, the scale falls back to the literal AutomaticRounded, which
            // is also its field initializer.
            this._scale = (HAYAxisScale)SerializationHelper.GetValue<int>(info, c_YAxisScale, (int)HAYAxisScale.AutomaticRounded);
            this._fixedScaleTop = SerializationHelper.GetValue<double>(info, c_YAxisFixedScaleTop, this._fixedScaleTop);
            this._fixedScaleBottom = SerializationHelper.GetValue<double>(info, c_YAxisFixedScaleBottom, this._fixedScaleBottom);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(c_YAxisStyle, (int)_style);
            info.AddValue(c_YAxisDivisions, _divisions);
            info.AddValue(c_YAxisScale, (int)_scale);
            info.AddValue(c_YAxisFixedScaleTop, _fixedScaleTop);
            info.AddValue(c_YAxisFixedScaleBottom, _fixedScaleBottom);
        }
        #endregion serialization

        HAYAxisStyle IHADisplayYAxisSetup.Style
        {
            get { return _style; }
            set
            {
                if (_style == value)
                    return;

                _style = value;
                NotifyPropertyChanged(nameof(IHADisplayYAxisSetup.Style));

                // Switching to a logarithmic style while the bottom is at or below zero raises the
                // bottom through the FixedScaleBottom setter. For example, a bottom of 0 becomes
                // Math.Max(0, 0.001) = 0.001; that setter accepts it while it is below the top,
                // and it is already above the 1e-12 floor.
                if (this._style.IsLogaritmic() == true &&
                    this._fixedScaleBottom <= 0)
                {
                    (this as IHADisplayYAxisSetup).FixedScaleBottom = Math.Max(this._fixedScaleBottom, 0.001); 
                }
            }
        }

        int IHADisplayYAxisSetup.NumberOfDivisions
        {
            get { return _divisions; }
            set
            {
                if (_divisions == value)
                    return;

                // Clamped to the range 1 to 100: 0 is stored as 1 and 250 as 100.
                this._divisions = Math.Max(1, value);
                this._divisions = Math.Min(100, this._divisions);
                NotifyPropertyChanged(nameof(IHADisplayYAxisSetup.NumberOfDivisions));
            }
        }
        HAYAxisScale IHADisplayYAxisSetup.Scale
        {
            get { return _scale; }
            set
            {
                if (_scale == value)
                    return;

                _scale = value;
                NotifyPropertyChanged(nameof(IHADisplayYAxisSetup.Scale));
            }
        }

        double IHADisplayYAxisSetup.FixedScaleTop
        {
            get { return _fixedScaleTop; }
            set
            {
                if (_fixedScaleTop == value)
                    return;

                // A top that is not above the current bottom is ignored: with bottom 0, setting -5
                // leaves the top at 100.
                if (value > _fixedScaleBottom)
                {
                    _fixedScaleTop = value;
                }
                NotifyPropertyChanged(c_YAxisFixedScaleTop);
            }
        }

        double IHADisplayYAxisSetup.FixedScaleBottom
        {
            get { return _fixedScaleBottom; }
            set
            {
                if (_fixedScaleBottom == value)
                    return;

                // A bottom that is not below the top is ignored. For logarithmic styles the
                // resulting bottom is then floored at 1e-12, so setting -1 with top 100 first
                // stores -1 and then 1e-12.
                if (value < _fixedScaleTop)
                    _fixedScaleBottom = value;

                if (this._style.IsLogaritmic())
                    _fixedScaleBottom = Math.Max(this._fixedScaleBottom, 1e-12);

                NotifyPropertyChanged(c_YAxisFixedScaleBottom);
            }
        }

    }
}
