namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// This interface should be implemented by PoWi objects that want to consume data from other PoWi objects. It allows IPWDataNotifier objects
  /// to provide notification of started and stopped data processing, as well as deliver newly available data
  /// </summary>
  public interface IPWDataConsumer
  {
    /// <summary>
    /// Method that is invoked when at least one of the IPWDataNotifier supports the DataAvailable call and new data has become available
    /// in all slices
    /// </summary>
    /// <param name="start">Start time of the data slice</param>
    /// <param name="end">End time of the data slice</param>
    /// <param name="reason">Reason why the data is not ready. If reason != Complete, the slicer has/will probably recalled this function with reason=Complete</param>
    /// <param name="firstMissingDataProvider">Provides the name of the first IPWDataProvider which has data missing, in case reason != Complete</param>
    void DataAvailable(double start, double end, PWDataSliceReason reason, string firstMissingDataProvider);

    /// <summary>
    /// Method that is invoked when the measurement has been started
    /// </summary>
    void Started();

    /// <summary>
    /// Method that is invoked when the measurement has been stopped
    /// </summary>
    void Stopped();

    /// <summary>
    /// Gets the consumer type (if this consumer is an averager or a IEC Block)
    /// </summary>
    PWConsumerType ConsumerType { get; }
  }
}
