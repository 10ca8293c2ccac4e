using System.Runtime.Serialization;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Additional serializable properties of a data provider
  /// </summary>
  public class DataProviderProperties : ISerializable
  {
    private static string serID = "ID";
    private static string serText = "Text";

    /// <summary>
    /// Creates empty properties
    /// </summary>
    public DataProviderProperties()
    {
    }

    /// <summary>
    /// Creates properties for the given ID
    /// </summary>
    /// <param name="id">ID of the properties</param>
    public DataProviderProperties(string id)
    {
      ID = id;
    }

    /// <summary>
    /// Deserialization constructor
    /// </summary>
    /// <param name="info">Serialization info</param>
    /// <param name="context">Streaming context</param>
    public DataProviderProperties(SerializationInfo info, StreamingContext context)
    {
      // Missing or unreadable entries fall back to an empty string, so streams written without an
      // ID or Text still deserialize.
      string id = string.Empty;
      try
      {
        id = (string)info.GetValue(serID, typeof(string));
      }
      catch
      {
      }
      ID = id;

      string text = string.Empty;
      try
      {
        text = (string)info.GetValue(serText, typeof(string));
      }
      catch
      {
      }
      Text = text;
    }

    /// <summary>
    /// Gets or sets the ID
    /// </summary>
    public string ID { get; set; }

    /// <summary>
    /// Gets or sets the text
    /// </summary>
    public string Text { get; set; } = string.Empty;

    /// <summary>
    /// Entry names must match the ones the deserialization constructor reads back.
    /// </summary>
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue(serID, ID);
      info.AddValue(serText, Text);
    }
  }
}
