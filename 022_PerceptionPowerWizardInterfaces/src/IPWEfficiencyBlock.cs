using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Efficiency blocks that combines the inputs according to predefined relations of the efficiency items (see IPWEfficiencyItem) to each other.
  /// </summary>
  public interface IPWEfficiencyBlock : IPWBlockLocation
  {
    /// <summary>
    /// Gets the diagram
    /// </summary>
    IPWDiagram Diagram { get; }

    /// <summary>
    /// Gets or sets the nickname
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Generate formulae (implicity done when getting some data)
    /// </summary>
    void GenerateFormulas(bool rtfdb);

    /// <summary>
    /// Gets the collection of inputs
    /// </summary>
    ObservableCollection<IPWEfficiencyItem> Inputs { get; }

    /// <summary>
    /// Gets the collection of outputs
    /// </summary>
    ObservableCollection<IPWEfficiencyItem> Outputs { get; }

    /// <summary>
    /// Gets the data slicer
    /// </summary>
    IPWDataSlicer DataSlicer { get; }

    /// <summary>
    /// Gets or sets the efficiency used for calculation of efficiencies
    /// </summary>
    PWEfficiencyDirections EfficiencyDirectionCalculation { get; set; }

    /// <summary>
    /// Signals a user is doing a major change on this interface and prolonged processing should be postponed until
    ///  EndDefer is called
    /// </summary>
    void BeginDefer();

    /// <summary>
    /// Signals the end of processing defering and a single all changes notification can be send
    /// </summary>
    void EndDefer();

    /// <summary>
    /// Gets a value indicating whether this instance is valid and can be used for calculation
    /// </summary>
    bool Valid { get; }

    /// <summary>
    /// Gets the reasons why the efficiency block thinks he is not valid
    /// </summary>
    IReadOnlyCollection<string> InvalidReasons { get; }

    /// <summary>
    /// Gets the main meter setup (only to copy settings from one to another)
    /// </summary>
    IPWMainMeterSetup MainMetersSetup { get; }
  }
}
