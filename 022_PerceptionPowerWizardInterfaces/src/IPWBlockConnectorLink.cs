namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Interface for a link between two connectors
  /// </summary>
  public interface IPWBlockConnectorLink
  {
    /// <summary>
    /// Gets abd sets the source (can be any input or output)
    /// </summary>
    IPWBlockConnector Source { get; set; }

    /// <summary>
    /// Gets abd sets the destination (can be any input or output)
    /// </summary>
    IPWBlockConnector Destination { get; set; }
  }
}
