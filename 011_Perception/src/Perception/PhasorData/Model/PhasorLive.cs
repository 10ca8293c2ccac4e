/*
 * Wraps one IPhasor so that calculated magnitude, angle and an optional scale maximum can be set
 * without touching the source. Name, sources, color, units and the fixed flags are read from the
 * source, and their setters do nothing. Source property notifications are re-raised unchanged, and
 * disposal unhooks them.
 */
using System.ComponentModel;
using System.Linq;
using Perception.Core.Property;

namespace Perception.PhasorData.Model
{
    /// <summary>
    /// Phasor data structure with connection to live subsystem.
    /// </summary>
    internal class PhasorLive :
        Core.Property.PropertyChanged, 
        IPhasor
    {
        private IPhasor _src;

        public PhasorLive(IPhasor src)
        {
            _src = src;
            // Value and angle are copied once here. Afterwards the getters return only these
            // copies, so a relayed Value notification from the source still reads the local
            // number.
            _value = src.Value;
            _angle = src.Angle;
            HookPropertyChanged(_src, OnPropertyChanged);
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookPropertyChanged(_src, OnPropertyChanged);
            }
            base.DisposeInternal(disposing);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(e);
        }

        // Accept calculation updates for value and angle,
        // but promote whatever properties are here from the parent.
        string IPhasor.Name
        {
            get => _src.Name;
            set { }
        }

        string IPhasor.ValueSource
        {
            get => _src.ValueSource;
            set { }
        }

        string IPhasor.AngleSource
        {
            get => _src.AngleSource;
            set { }
        }


        private double _value;

        double IPhasor.Value
        {
            get => _value;
            set
            {
                if (_value != value)
                {
                    _value = value;
                    NotifyPropertyChanged(nameof(IPhasor.Value));
                }
            }
        }


        private double _angle;

        double IPhasor.Angle
        {
            get => _angle;
            set
            {
                if (_angle != value)
                {
                    _angle = value;
                    NotifyPropertyChanged(nameof(IPhasor.Angle));
                }
            }
        }

        public bool FixedValue => _src.FixedValue;

        public bool FixedAngle => _src.FixedAngle;

        System.Drawing.Color IPhasor.Color
        {
            get => _src.Color;
            set { }
        }

        /// <summary>
        /// NaN means there is no local maximum, so the getter falls back to the source's MaxValue.
        /// </summary>
        private double _maxValue = double.NaN;

        double IPhasor.MaxValue
        {
            get => double.IsNaN(_maxValue) ? _src.MaxValue : _maxValue;
            set
            {
                // While no local maximum is set, any write is stored and notified, and writing NaN
                // later clears the override. For example, with a source maximum of 10, setting 25
                // reads back 25, then setting NaN reads back 10 again.
                if (double.IsNaN(_maxValue) || _maxValue != value)
                {
                    _maxValue = value;
                    NotifyPropertyChanged(nameof(IPhasor.MaxValue));
                }
            }
        }

        string IPhasor.Units
        {
            get => _src.Units;
            set { }
        }
    }
}
