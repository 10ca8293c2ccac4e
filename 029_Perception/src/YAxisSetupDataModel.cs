/*
 * Stores the spectral display's y-axis settings: axis style, auto-scaling and a fixed value range.
 * The setters are reachable only through ISpectralDisplayYAxisSetup; each ignores a value equal to
 * the stored one and otherwise raises a change notification. Settings round-trip through
 * ISerializable under the key constants below, with the style written as an int.
 */
using Perception.Components;
using Perception.Core.Property;
using Perception;
using Perception.Core.Serialization;
using System.Runtime.Serialization;

internal class YAxisSetupDataModel : PropertyChanged, ISpectralDisplayYAxisSetup, ISerializable
{
    /// <summary>
    /// Serialization keys; the last three double as change-notification names because they match
    /// the property names, while the style key does not, so Style notifies with a literal.
    /// </summary>
    private const string c_AxisStyle = "AxisStyle";
    private const string c_AutoScale = "AutoScale";
    private const string c_MaximumValueFixed = "MaximumValueFixed";
    private const string c_MinimumValueFixed = "MinimumValueFixed";

    private SpectralDisplayYAxisStyle _style = SpectralDisplayYAxisStyle.Logarithmic;
    private bool _autoScale = true;
    private double _maxValueFixed = 20.0;
    private double _minValueFixed = -120.0;

    public YAxisSetupDataModel() { }

    protected override void DisposeInternal(bool disposing)
    {
        base.DisposeInternal(disposing);
    }

    /// <summary>
    /// Field initializers run before this body, so each read receives the default declared above,
    /// such as -120.0 for the minimum, as its second argument.
    /// </summary>
    protected YAxisSetupDataModel(SerializationInfo info, StreamingContext context)
    {
        // The stored int becomes the enum without a range check, as C# allows any integer there.
        _style = (SpectralDisplayYAxisStyle)info.GetValue<int>(c_AxisStyle, (int)_style);
        _autoScale = info.GetValue<bool>(c_AutoScale, _autoScale);
        _maxValueFixed = info.GetValue<double>(c_MaximumValueFixed, _maxValueFixed);
        _minValueFixed = info.GetValue<double>(c_MinimumValueFixed, _minValueFixed);
    }

    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue(c_AxisStyle, (int)_style);
        info.AddValue(c_AutoScale, _autoScale);
        info.AddValue(c_MaximumValueFixed, _maxValueFixed);
        info.AddValue(c_MinimumValueFixed, _minValueFixed);
    }

    SpectralDisplayYAxisStyle ISpectralDisplayYAxisSetup.Style
    {
        get { return _style; }
        set
        {
            if (_style == value)
            {
                return;
            }
            _style = value;
            NotifyPropertyChanged("Style");
        }
    }

    bool ISpectralDisplayYAxisSetup.AutoScale
    {
        get { return _autoScale; }
        set
        {
            if (_autoScale == value)
            {
                return;
            }
            _autoScale = value;
            NotifyPropertyChanged(c_AutoScale);
        }
    }

    double ISpectralDisplayYAxisSetup.MaximumValueFixed
    {
        get { return _maxValueFixed; }
        set
        {
            // Exact comparison: NaN never equals itself, so assigning NaN always stores and
            // notifies.
            if (_maxValueFixed == value)
            {
                return;
            }
            _maxValueFixed = value;
            NotifyPropertyChanged(c_MaximumValueFixed);
        }
    }

    double ISpectralDisplayYAxisSetup.MinimumValueFixed
    {
        get { return _minValueFixed; }
        set
        {
            if (value == _minValueFixed)
            {
                return;
            }
            _minValueFixed = value;
            NotifyPropertyChanged(c_MinimumValueFixed);
        }
    }
}
