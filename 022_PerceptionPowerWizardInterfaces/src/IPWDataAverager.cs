namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Class that allows to generate average values for IPWDataProvider objects (Channels, IEC Blocks...). You create a IPWDataAverager object, and register
  /// Data Provider of your own for each provider you want averages for. The averager will register as a consumer for the corresponding provider. As soon as
  /// the providers have new data, the averager will generate its average values, provide them to your data provider by invoking its AddData method, and notify you
  /// of the new data by invoking your data providers DataAdded event.
  /// </summary>
  public interface IPWDataAverager
  {
    /// <summary>
    /// Gets or sets the settings object used to configure this data averager
    /// </summary>
    IPWAveragerSettings Settings { get; set; }

    /// <summary>
    /// Registers a consumer to a data provider
    /// </summary>
    /// <param name="provider">The IPWDataProvider that you're interested in averaged values for</param>
    /// <param name="consumer">The IPWDataConsumer that wants to and and data will be provided to via AddData. The data provider must implement
    ///  DataAdded to notify listeners of new averaged data</param>
    /// <returns>The new averager provider</returns>
    IPWDataProvider RegisterConsumer(IPWDataProvider provider, IPWDataConsumer consumer);

    /// <summary>
    /// Registers a consumer which will receive notification of the completion of all requested average computations in a slice
    /// </summary>
    /// <param name="consumer">A IPWDataConsuemr</param>
    void RegisterConsumer(IPWDataConsumer consumer);

    /// <summary>
    /// Unregisters a consumer
    /// </summary>
    /// <param name="consumer">A IPWDataConsumer that is to unregistered</param>
    void UnregisterConsumer(IPWDataConsumer consumer);
  }
}
