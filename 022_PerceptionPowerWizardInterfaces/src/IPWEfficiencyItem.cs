using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Abstract interface of efficiency inputs parts like sums, Magnet fluxes... which are used for efficiency calculation.
  /// </summary>
  public interface IPWEfficiencyItem
  {
    /// <summary>
    /// Gets the Name of the efficiency item
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Registers a User of this efficiency item and gets informed about changes
    /// </summary>
    /// <param name="efficiencyBlock">Efficiency block which should be registered</param>
    void RegisterUser(IPWEfficiencyBlock efficiencyBlock);

    /// <summary>
    /// Unregisters a User of this efficiency item
    /// </summary>
    /// <param name="efficiencyBlock">Efficiency block which should be removed</param>
    void UnRegisterUser(IPWEfficiencyBlock efficiencyBlock);

    /// <summary>
    /// Gets all registered users of an efficiency item
    /// </summary>
    IReadOnlyList<IPWEfficiencyBlock> RegisteredUsers { get; }

    /// <summary>
    /// Gets the active power formula input
    /// </summary>
    IPWFormulaInput ActivePower { get; }

    /// <summary>
    /// Gets the formula database
    /// </summary>
    /// <param name="rtfdb">Is RTFDB Database?</param>
    /// <returns>Database</returns>
    IPWFormulaDatabase Database(bool rtfdb);

    /// <summary>
    /// Gets a value indicating whether this instance is valid and can be used for calculation
    /// </summary>
    bool Valid { get; }
  }
}
