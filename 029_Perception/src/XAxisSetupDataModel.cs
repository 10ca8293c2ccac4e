/*
 * Stores the spectral display's x-axis settings: axis style, auto-scaling and a fixed frequency
 * range. The setters are reachable only through ISpectralDisplayXAxisSetup; each ignores a value
 * equal to the stored one and otherwise raises a change notification. Settings round-trip through
 * ISerializable under the key constants below, with the style written as an int.
 */
using Perception.Components;
using Perception.Core.Property;
using Perception;
using Perception.Core.Serialization;
using System.Runtime.Serialization;

internal class XAxisSetupDataModel : PropertyChanged, ISpectralDisplayXAxisSetup, ISerializable
{
    /// <summary>
    /// Serialization keys; the last three double as change-notification names because they match
    /// the property names, while the style key does not, so Style notifies with a literal.
    /// </summary>
    private const string c_AxisStyle = "AxisStyle";
    private const string c_AutoScale = "AutoScale";
    private const string c_MaximumFrequencyFixed = "MaximumFrequencyFixed";
    private const string c_MinimumFrequencyFixed = "MinimumFrequencyFixed";

    private SpectralDisplayXAxisStyle _style = SpectralDisplayXAxisStyle.Logarithmic;
    private bool _autoScale = true;
    private double _maxFreqFixed = 10000.0;
    private double _minFreqFixed = 1.0;

    public XAxisSetupDataModel() { }

    protected override void DisposeInternal(bool disposing)
    {
        base.DisposeInternal(disposing);
    }

    /// <summary>
    /// Field initializers run before this body, so each read receives the default declared above as
    /// its second argument.
    /// </summary>
    protected XAxisSetupDataModel(SerializationInfo info, StreamingContext context)
    {
        // The int is cast back without a range check; C# accepts any integer as an enum value.
        _style = (SpectralDisplayXAxisStyle)info.GetValue<int>(c_AxisStyle, (int)_style);
        _autoScale = info.GetValue<bool>(c_AutoScale, _autoScale);
        _maxFreqFixed = info.GetValue<double>(c_MaximumFrequencyFixed, _maxFreqFixed);
        _minFreqFixed = info.GetValue<double>(c_MinimumFrequencyFixed, _minFreqFixed);
    }

    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue(c_AxisStyle, (int)_style);
        info.AddValue(c_AutoScale, _autoScale);
        info.AddValue(c_MaximumFrequencyFixed, _maxFreqFixed);
        info.AddValue(c_MinimumFrequencyFixed, _minFreqFixed);
    }

    SpectralDisplayXAxisStyle ISpectralDisplayXAxisSetup.Style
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

    bool ISpectralDisplayXAxisSetup.AutoScale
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

    double ISpectralDisplayXAxisSetup.MaximumFrequencyFixed
    {
        get { return _maxFreqFixed; }
        set
        {
            // Exact comparison: NaN never equals itself, so assigning NaN always stores and
            // notifies.
            if (_maxFreqFixed == value)
            {
                return;
            }
            _maxFreqFixed = value;
            NotifyPropertyChanged(c_MaximumFrequencyFixed);
        }
    }

    double ISpectralDisplayXAxisSetup.MinimumFrequencyFixed
    {
        get { return _minFreqFixed; }
        set
        {
            if (value == _minFreqFixed)
            {
                return;
            }
            _minFreqFixed = value;
            NotifyPropertyChanged(c_MinimumFrequencyFixed);
        }
    }
}
