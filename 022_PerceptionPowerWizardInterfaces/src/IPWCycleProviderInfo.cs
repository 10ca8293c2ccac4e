using System;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Provides all information of a cycle provider
  /// </summary>
  public interface IPWCycleProviderInfo
  {
    #region Methods

    /// <summary>
    /// Creates a new cycle provider for this system
    /// </summary>
    /// <returns>The new cycle provider</returns>
    IPWCycleProvider CreateProvider();

    #endregion Methods

    #region Properties

    /// <summary>
    /// Gets the name
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets the description
    /// </summary>
    string Description { get; }

    /// <summary>
    /// Gets the type of the cycle event provider
    /// </summary>
    Type ProviderType { get; }

    #endregion Properties
  }
}
