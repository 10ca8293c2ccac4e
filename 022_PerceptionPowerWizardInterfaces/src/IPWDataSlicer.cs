using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Interface of a data slicer object.
  /// </summary>
  public interface IPWDataSlicer
  {
    /// <summary>
    /// Starts the slicing process and tells all data provider to start providing
    /// </summary>
    void Start();

    /// <summary>
    /// Stops the slicing process and tells all data provider to stop providing
    /// </summary>
    void Stop();

    /// <summary>
    /// Registers a Notifier, this includes Data providers and the Analytic measurement point itself
    /// </summary>
    /// <param name="notifier">Notifier which should be hooked</param>
    void RegisterDataNotifier(IPWDataNotifier notifier);

    /// <summary>
    /// Unregisters a Notifier, this includes Data providers and the Analytic measurement point itself
    /// </summary>
    /// <param name="notifier">Notifier which should be unhooked</param>
    void UnregisterDataNotifier(IPWDataNotifier notifier);

    /// <summary>
    /// Registers a consumer
    /// </summary>
    /// <param name="consumer">The IPWDataConsumer that wants to and and data will be provided to via AddData. The data provider must implement
    ///  DataAdded to notify listeners of new averaged data</param>
    void RegisterConsumer(IPWDataConsumer consumer);

    /// <summary>
    /// Unregisters a consumer
    /// </summary>
    /// <param name="consumer">The IPWDataConsumer that should unregister</param>
    void UnregisterConsumer(IPWDataConsumer consumer);

    /// <summary>
    /// Returns the start and end time of the next slice
    /// </summary>
    void GetSliceTimes(out double start, out double end);

    /// <summary>
    /// Gets a list of all registered data providers
    /// </summary>
    IReadOnlyList<IPWDataProvider> RegisteredDataProviders { get; }

    /// <summary>
    /// Gets a list of all registered notifier
    /// </summary>
    IReadOnlyList<IPWDataNotifier> RegisteredDataNotifiers { get; }

    /// <summary>
    /// Gets or sets the timeout in seconds to wait for new data in every slice. Do not set to zero, unless you know
    /// what you are doing, as this will prevent new data to become available forever
    /// </summary>
    double TimeoutSeconds { get; set; }
  }
}
