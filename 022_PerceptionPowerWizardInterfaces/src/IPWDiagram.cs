using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Interface for the PoWi block diagram
  /// </summary>
  public interface IPWDiagram
  {
    /// <summary>
    /// Gets the parent setup
    /// </summary>
    IPWSetup PowerWizardSetup { get; }

    /// <summary>
    /// Gets a collection of IEC / computation blocks
    /// </summary>
    ObservableCollection<IPWBlock> Blocks { get; }

    /// <summary>
    /// Creates a new block for this diagram
    /// </summary>
    IPWBlock CreateBlock();

    /// <summary>
    /// Gets a collection of efficiency blocks
    /// </summary>
    ObservableCollection<IPWEfficiencyBlock> EfficiencyBlocks { get; }

    /// <summary>
    /// Creates a new efficiency block for this diagram
    /// </summary>
    IPWEfficiencyBlock CreateEfficiencyBlock();

    /// <summary>
    /// Starts generation of formulas for all blocks
    /// </summary>
    void GenerateFormulas(bool rtfdb, bool useStartStopTrigger, Dictionary<string, IPWChannelFormulaInput> channelConfig);

    /// <summary>
    /// Gets the data slicer that controls data flow
    /// </summary>
    IPWDataSlicer DataSlicer { get; }

    /// <summary>
    /// Signals a user is doing a major change on this interface and prolonged processing should be postponed until EndDefer is called
    /// </summary>
    void BeginDefer(bool rtfdb, bool postprocessing);

    /// <summary>
    /// Signals the end of processing defering and a single all changes notification can be send
    /// </summary>
    void EndDefer(bool rtfdb, bool postprocessing);

    /// <summary>
    /// A list of all analytic measurement points sorted by their position
    /// </summary>
    IReadOnlyList<IPWMeasurementPoint> SortedMeasurementPoints { get; }

    /// <summary>
    /// Apply optional formulas
    /// </summary>
    /// <param name="optionalFormulas">List of optional formulas</param>
    void ApplyOptionalFormulas(List<PWOptionalFormulas> optionalFormulas);
  }
}
