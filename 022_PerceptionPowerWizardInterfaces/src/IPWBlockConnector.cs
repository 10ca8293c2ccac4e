using System.Collections.ObjectModel;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Interface for the connector for a block
  /// </summary>
  public interface IPWBlockConnector
  {
    /// <summary>
    /// Gets the PoWi block this connector belongs to
    /// </summary>
    IPWBlock Block { get; }

    /// <summary>
    /// Gets or sets the name of the connector
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Gets the measurement point this connector is connected to
    /// </summary>
    IPWMeasurementPoint MeasurementPoint { get; }

    /// <summary>
    /// Gets all inputs OR outputs this connector is connected to
    /// </summary>
    ObservableCollection<IPWBlockConnectorLink> Connections { get; }

    /// <summary>
    /// Indicates whether the connector is valid
    /// </summary>
    bool Valid { get; }

    /// <summary>
    /// Gets a unique identifier to identify this connector
    /// </summary>
    string Identifier { get; }
  }
}
