/*
 * A trace holds a data-source path, a name, units, a colour and the current harmonics data. Its
 * setters raise change notifications only when a value actually changes. The interface members are
 * implemented explicitly, so callers reach them through IHATrace. Serialization stores the path
 * under "DataSourcePath" beside the display settings.
 */
using System.Windows.Media;
using Perception.Core.Property;
using Perception.HarmonicAnalysis.Data.Interfaces;
using System.Runtime.Serialization;
using Perception.Core.Serialization;

namespace Perception.HarmonicAnalysis.Data.Model
  {
  /// <summary>
  /// A trace names its data source; the path is saved with the display settings that
  /// HarmonicsTraceInfo.cs adds (display modes, colour, visibility). Name, units and data are
  /// restored at their defaults.
  /// </summary>
  internal partial class HarmonicsTrace : PropertyChanged, IHATrace, ISerializable
    {
    #region private
    /// <summary>
    /// Stays null until data is assigned; the Data getter never returns null.
    /// </summary>
    private IHAData _data;
    private string _datasourcePath = string.Empty;
    private string _name = string.Empty;
    private string _units = string.Empty;
    private Color _color = Colors.Red;
    #endregion private

    #region constructor/destructor
    /// <summary>
    /// The name starts equal to the path until something assigns a real name.
    /// </summary>
    public HarmonicsTrace(string datasourcePath)
      {      
      _datasourcePath = datasourcePath;
      _name = datasourcePath;
      }

    #region serialization
    /// <summary>
    /// Unlike the public constructor, this one leaves the name empty rather than copying it from
    /// the path.
    /// </summary>
    public HarmonicsTrace(SerializationInfo info, StreamingContext context) 
      {
      _datasourcePath = SerializationHelper.GetValue<string>(info, "DataSourcePath", _datasourcePath);
      ReadDisplaySettings(info);
      }

    #endregion serialization
    #endregion constructor/destructor

    #region public interface
    string IHATrace.Name
      {
      get { return _name; }
      set
        {
        // Null or empty values are not stored, but the change notification is still raised. For
        // example, if the name is "A" and is set to "", it stays "A" and a notification is raised.
        if (_name != value)
          {
          if (!string.IsNullOrEmpty(value))
            {
            _name = value;
            }
          NotifyPropertyChanged(nameof(IHATrace.Name));
          }
        }
      }


    string IHATrace.DataSourcePath
      {
      get { return _datasourcePath; }
      set
        {
        // Listeners re-resolve their data source when this property's notification fires. A null
        // or empty path is rejected in the same way as an empty name.
        if (_datasourcePath != value)
          {
          if (!string.IsNullOrEmpty(value))
            {
            _datasourcePath = value;
            }

          NotifyPropertyChanged(nameof(IHATrace.DataSourcePath));
          }
        }
      }


    Color IHATrace.Color
      {
      get { return _color;}
      set
        {
      if (_color != value)
        {
        _color = value;       
        NotifyPropertyChanged(nameof(IHATrace.Color));
        }
        }
      }

    string IHATrace.Units
      {
      get { return _units; }
      set
        {
        string units = value;
        // Treats null as empty, so setting null when the units are already empty raises nothing.
        if (string.IsNullOrEmpty(value))
          units = string.Empty;

        if (_units != units)
          {
          _units = units;
          NotifyPropertyChanged(nameof(IHATrace.Units));          
          }
        }
      }

    IHAData IHATrace.Data
      {
      get
        {
        // Falls back to the shared HarmonicsData.Empty instance, so readers never receive null.
        if (_data != null)
          return _data;
        
        return HarmonicsData.Empty;
        }
      
      set
        {
        if (_data != value)
          {
          _data = value;
          NotifyPropertyChanged(nameof(IHATrace.Data));
          }
        }
      }
    #endregion public interface


    #region Serialization
    /// <summary>
    /// The key must stay "DataSourcePath", the same key that the deserialization constructor reads.
    /// </summary>
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
      {
      info.AddValue("DataSourcePath", _datasourcePath);
      WriteDisplaySettings(info);
      }
    #endregion Serialization
    }
  }
