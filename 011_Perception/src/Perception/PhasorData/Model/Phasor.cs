/*
 * Stores one phasor's magnitude, angle in degrees, color, scale maximum, units and name, and
 * notifies whenever a setter changes a field. The IPhasor members are implemented explicitly and
 * forward to internal or public properties. The IPhasor source setters also parse the string they
 * receive: a numeric string fixes the value or angle, while any other string leaves it NaN and
 * clears the matching Fixed flag. The source strings are saved with the other fields through
 * ISerializable, and the fixed flags are worked out again from them when an instance is read back.
 */
using System.Drawing;
using System.Runtime.Serialization;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.Core.Conversion;
using Perception.Core.Extensions;

namespace Perception.PhasorData.Model
{
    /// <summary>
    /// Minimum wrapper for phasor to be displayed in the phasor view.
    /// </summary>
    public class Phasor :
        PropertyChanged,
        IPhasor,
        ISerializable
    {
        /// <summary>
        /// A shared instance with an empty name, zero angle and magnitude, scale maximum 10 and
        /// transparent color; being static, any change made to it is seen by every user of Empty.
        /// </summary>
        public static Phasor Empty { get; } = new Phasor(string.Empty, 0, 0, 10, Color.Transparent);

        private double _angleDegrees = 0;
        private double _value;
        private Color _color;
        private string _units;
        private double _maxValue;
        private string _name;
        private string _valueDataSource = string.Empty;
        private string _angleDataSource = string.Empty;


        /// <summary>
        /// Set up the phasor.
        /// </summary>
        /// <param name="value"></param>
        public Phasor(string name, double angle_degrees, double value, double maxValue, Color color, string units)
        {
            // Fields are assigned directly, so only the Units setter can notify during
            // construction. A scale maximum of zero or below is replaced by 10, for example
            // maxValue -5 gives MaxValue 10.
            _name = name;
            _angleDegrees = angle_degrees;
            _value = value;
            _maxValue = maxValue;
            if (_maxValue <= 0)
            {
                _maxValue = 10;
            }
            _color = color;
            // Going through the property turns null units into an empty string, so _units is never
            // null once any constructor finishes.
            Units = units;
        }

        public Phasor(string name, double angle_degrees, double value, double maxValue, Color color)
            : this(name, angle_degrees, value, maxValue, color, string.Empty)
        {
        }

        #region Serialization

        /// <summary>
        /// These nameof keys serve as both notification names and serialization keys, so renaming
        /// Name, Angle, Value, MaxValue, Units or Color also changes the stored key.
        /// </summary>
        private const string c_Name = nameof(Name);
        private const string c_Angle = nameof(Angle);
        private const string c_Value = nameof(Value);
        private const string c_MaxValue = nameof(MaxValue);
        private const string c_Units = nameof(Units);
        private const string c_Color = nameof(Color);
        private const string c_ValueDataSource = "ValueDataSource";
        private const string c_AngleDataSource = "AngleDataSource";

        /// <summary>
        /// Each read passes its own default, such as 20 for MaxValue and red for Color. Values go
        /// straight into fields, so only the Units setter can raise a notification here.
        /// </summary>
        public Phasor(SerializationInfo info, StreamingContext context)
        {
            _angleDegrees = info.GetValue(c_Angle, 0.0);
            _color = info.GetValue(c_Color, Color.Red);
            _maxValue = info.GetValue(c_MaxValue, 20.0);
            _name = info.GetValue(c_Name, string.Empty);
            Units = info.GetValue(c_Units, string.Empty);
            _value = info.GetValue(c_Value, 10.0);
            _valueDataSource = info.GetValue(c_ValueDataSource, string.Empty);
            _angleDataSource = info.GetValue(c_AngleDataSource, string.Empty);
            // The fixed flags are not stored but recomputed from the source strings. For example,
            // a saved ValueSource of "5" sets FixedValue true, while a non-numeric one sets it
            // false. Value itself keeps the stored number.
            FixedValue = !double.IsNaN(TryConvertToNumerical(_valueDataSource));
            FixedAngle = !double.IsNaN(TryConvertToNumerical(_angleDataSource));
        }

        /// <summary>
        /// Writes the same eight keys the deserializing constructor reads, leaving out the fixed
        /// flags because they are derived from the two source strings.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(c_Angle, _angleDegrees);
            info.AddValue(c_Color, _color);
            info.AddValue(c_MaxValue, _maxValue);
            info.AddValue(c_Name, _name);
            info.AddValue(c_Units, _units);
            info.AddValue(c_Value, _value);
            info.AddValue(c_ValueDataSource, _valueDataSource);
            info.AddValue(c_AngleDataSource, _angleDataSource);
        }

        #endregion

        double IPhasor.Angle
        {
            get => Angle;
            set => Angle = value;
        }
        string IPhasor.AngleSource 
        { 
            get => AngleSource;
            set
            {
                // Stores the string, then parses it into Angle: "30" gives Angle 30 and FixedAngle
                // true, while a string that fails to convert gives NaN and false. FixedAngle is
                // read from Angle, so it must come after it.
                AngleSource = value;
                Angle = TryConvertToNumerical(value);
                FixedAngle = !double.IsNaN(Angle);
            }
        }

        string IPhasor.Name
        {
            get => Name;
            set => Name = value;
        }

        double IPhasor.Value
        {
            get => Value;
            set => Value = value;
        }

        string IPhasor.ValueSource 
        {
            get => ValueSource;
            set
            {
                ValueSource = value;
                // This is the same parse as for the angle source: a string that fails to convert
                // sets Value to NaN and clears FixedValue.
                Value = TryConvertToNumerical(value);
                FixedValue = !double.IsNaN(Value);
                if (FixedValue)
                {   // Set the name of the phasor the the fixed value.
                    // Only a fixed value renames the phasor, for example ValueSource 5 gives the
                    // name "5" with the quotes included; a non-numeric source leaves the name
                    // unchanged.
                    Name = '"' + value + '"';
                }
            }
        }

        internal double Angle
        {
            get => _angleDegrees;
            set
            {
                // NaN never equals itself, so without this check assigning NaN over NaN would pass
                // the test below as a change and notify every time.
                if (double.IsNaN(_angleDegrees) && double.IsNaN(value)) return;
                if (_angleDegrees == value) return;
                _angleDegrees = value;
                NotifyPropertyChanged(c_Angle);
            }
        }

        public double Value
        {
            get { return _value; }
            set {
                if (double.IsNaN(_value) && double.IsNaN(value)) return;
                if (_value == value) return;
                _value = value;
                NotifyPropertyChanged(c_Value);
            }
        }

        public Color Color
        {
            get { return _color; }
            set { if (_color != value)
                {
                    _color = value;
                    NotifyPropertyChanged(c_Color);
                }
            }
        }

        public string Units 
        { 
            get => _units; 
            set
            {
                var newValue = (string.IsNullOrEmpty(value)) ? string.Empty : value;
                if (_units != newValue)
                {
                    _units = newValue;
                    NotifyPropertyChanged(c_Units);
                }
            }
        }

        public double MaxValue { get => _maxValue;
            set
            {
                if (_maxValue != value)
                {
                    // Zero, negative and NaN values are ignored without notice, so setting 0 when
                    // MaxValue is 10 leaves it at 10.
                    if (value > 0)
                    {
                        if (!double.IsNaN(value))
                        {
                            _maxValue = value;
                            NotifyPropertyChanged(c_MaxValue);
                        }
                    }
                }
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    NotifyPropertyChanged(c_Name);
                }
            }
        }

        /// <summary>
        /// Applicable to the value source of total
        /// </summary>
        internal string ValueSource
        {
            get => _valueDataSource;
            set
            {
                if (_valueDataSource != value)
                {
                    _valueDataSource = value;
                    NotifyPropertyChanged(nameof(ValueSource));
                }
            }
        }

        /// <summary>
        /// Holds a string value of either a fixed value or an angle source.
        /// </summary>
        internal string AngleSource
        {
            get => _angleDataSource;
            set
            {
                if (_angleDataSource != value)
                {
                    _angleDataSource = value;
                    NotifyPropertyChanged(nameof(AngleSource));
                }
            }
        }

        /// <summary>
        /// Returns NaN whenever the conversion throws, for any reason, so callers test the result
        /// with double.IsNaN; the source setters and the fixed flags depend on this.
        /// </summary>
        public static double TryConvertToNumerical(string strValue)
        {
            try
            {
                return FloatingPoint.ConvertStringToDouble(strValue);
            }
            catch
            {
            }
            return double.NaN;
        }

        /// <summary>
        /// Set only by the IPhasor source setters and the deserializing constructor, with no change
        /// notification; a phasor built by a public constructor starts with both flags false.
        /// </summary>
        public bool FixedValue { get; private set; }

        public bool FixedAngle { get; private set; }
    }
}
