using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Provides all information about a cycle provider and gives the ability to create, modify and delete cycle event provider
  /// </summary>
  public interface IPWCycleProviderManager
  {
    #region Methods

    /// <summary>
    /// Creates a new cycle provider for the given provider information
    /// </summary>
    /// <param name="info">The information about the cycle provider</param>
    /// <returns>The new cycle provider as <see cref="IPWCycleProvider"/></returns>
    IPWCycleProvider CreateCycleProvider(IPWCycleProviderInfo info);

    /// <summary>
    /// Deletes an existing provider from the cycle event provider collection
    /// </summary>
    /// <param name="provider">The provider instance that should be removed from the collection</param>
    /// <returns>Return true on success</returns>
    bool DeleteCycleProvider(IPWCycleProvider provider);

    #endregion Methods

    #region Properties

    /// <summary>
    /// Gets a list of all available cycle event provider
    /// </summary>
    IReadOnlyList<IPWCycleProviderInfo> AvailableProviders { get; }

    /// <summary>
    /// Gets a list of all created cycle event provider
    /// </summary>
    ObservableCollection<IPWCycleProvider> ExistingCycleProviders { get; }

    /// <summary>
    /// Gets the parent
    /// </summary>
    IPWSetup Parent { get; }

    #endregion Properties
  }
}
