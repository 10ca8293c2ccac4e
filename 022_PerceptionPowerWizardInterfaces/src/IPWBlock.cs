using System.Collections.ObjectModel;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Interface for an IEC / computation block
  /// </summary>
  public interface IPWBlock : IPWBlockLocation
  {
    /// <summary>
    /// Gets the parent diagram of this block
    /// </summary>
    IPWDiagram Diagram { get; }

    /// <summary>
    /// Gets or sets the name of the block
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Gets a collection of the inputs
    /// </summary>
    ObservableCollection<IPWBlockConnector> Inputs { get; }

    /// <summary>
    /// Gets a collection of the outputs
    /// </summary>
    ObservableCollection<IPWBlockConnector> Outputs { get; }

    /// <summary>
    /// Gets a read-only collection of both input and output connectors
    /// </summary>
    ReadOnlyCollection<IPWBlockConnector> InAndOutputs { get; }

    /// <summary>
    /// Gets the data slicer
    /// </summary>
    IPWDataSlicer DataSlicer { get; }

    /// <summary>
    /// Signals a user is doing a major change on this interface and prolonged processing should be postponed until EndDefer is called
    /// </summary>
    void BeginDefer();

    /// <summary>
    /// Signals the end of processing defering and a single all changes notification can be send
    /// </summary>
    void EndDefer();

    /// <summary>
    /// Gets or sets the large image of the block
    /// </summary>
    byte[] LargeImage { get; set; }

    /// <summary>
    /// Gets or sets the small image of the block
    /// </summary>
    byte[] SmallImage { get; set; }
  }
}
