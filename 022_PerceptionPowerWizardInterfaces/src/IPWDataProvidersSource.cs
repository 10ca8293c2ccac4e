using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// A class inheriting this interface must return all possible
  /// data providers.
  /// </summary>
  public interface IPWDataProvidersSource
  {
    /// <summary>
    /// list of all data providers, synchronous or async values or digital channels
    /// </summary>
    IReadOnlyList<IPWDataProvider> AvailableAsyncDataProviders { get; }

    /// <summary>
    /// list of all data providers which are sampled very high like voltage and current
    /// </summary>
    IReadOnlyList<IPWDataProvider> AvailableSignalDataProviders { get; }
  }
}
