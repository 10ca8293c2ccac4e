using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// This interface should be implemented by pi-CONNECT plugins which provide cycle events that PoWi users want to tie to the
  /// beginning and end of their analytic measurement points.
  /// </summary>
  public interface IPWCycleProvider : IPWConfigViaKeyValuePairs
  {
    #region Configuration

    /// <summary>
    /// Gets or sets the Identifier of the cycle provider
    /// </summary>
    string Identifier { get; set; }
    #endregion Configuration

    #region Methods

    /// <summary>
    /// Gets the formulas for cycle detection only
    /// </summary>
    /// <param name="database">Database used for formula creation</param>
    /// <param name="operations">Generated formula operations</param>
    /// <param name="cycleCheck">Generated IPWFormulaInput object holding a boolean signal useful for data (-> IPWCycleCheck)</param>
    /// <param name="cycleFreq">Generated IPWFormulaInput object that may optionally contain the current measured cycle frequency</param>
    /// <returns>Returns a reference to formula input objects that will hold the cycle start/end times, plus canceled and frequency.</returns>
    IPWFormulaInput GenerateFormulas(IPWFormulaDatabase database, out IReadOnlyList<IPWFormulaOperation> operations, out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq);

    /// <summary>
    /// Gets the formulas for cycle detection only
    /// </summary>
    /// <param name="database">Database used for formula creation</param>
    /// <param name="cycleCheck">Generated IPWFormulaInput object holding a boolean signal useful for data (-> IPWCycleCheck)</param>
    /// <param name="cycleFreq">Generated IPWFormulaInput object that may optionally contain the current measured cycle frequency</param>
    /// <returns>Returns a reference to formula input objects that will hold the cycle start/end times, plus canceled and frequency.</returns>
    IPWFormulaInput GetCycleFormulas(IPWFormulaDatabase database, out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq);

    #endregion Methods

    #region Properties

    /// <summary>
    /// Register a user of this cycle provider
    /// </summary>
    /// <param name="user">PoWi object that to be registered as user</param>
    /// <returns>Reference count after registration</returns>
    int RegisterUser(IPWCycleProviderUser user);

    /// <summary>
    /// Unregister a user from this cycle provider.
    /// </summary>
    /// <param name="user">PoWi object that to be removed from the users</param>
    /// <returns>Reference count after unregistration</returns>
    int UnregisterUser(IPWCycleProviderUser user);

    /// <summary>
    /// Gets a list of registered users
    /// </summary>
    IReadOnlyList<IPWCycleProviderUser> RegisteredUsers { get; }

    /// <summary>
    /// Gets all information of this cycle provider
    /// </summary>
    IPWCycleProviderInfo Information { get; }

    /// <summary>
    /// Gets the cycle provider manager
    /// </summary>
    IPWCycleProviderManager Parent { get; }

    /// <summary>
    /// Gets a value indicating whether this instance is valid and can be used for calculation
    /// </summary>
    bool Valid { get; }

    /// <summary>
    /// Gets the reasons why the cycle provider thinks he is not valid
    /// </summary>
    IReadOnlyCollection<string> InvalidReasons { get; }
    #endregion Properties
  }
}
