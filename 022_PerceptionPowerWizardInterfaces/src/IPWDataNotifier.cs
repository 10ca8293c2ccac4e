namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// This function will be called by a IPWDataNotifier whenever startTime-endtime data is available to the notifier.
  /// </summary>
  /// <param name="sender">The notifier that announced the new data</param>
  /// <param name="startTime">Start of slice</param>
  /// <param name="endTime">End of slice</param>
  public delegate void DataAddedEventHandler(IPWDataNotifier sender, double startTime, double endTime);

  /// <summary>
  /// Interface that helps PowerWizard provide data slices to all PoWi objects that want to consume it. By exposing the DataAdded
  /// Event This interface allows to notify who ever is interested whether data is ready. It is PoWi's responsibility to sync the
  /// different data processing events and the DataAvailable() calls to IPWDataConsumer objects.
  /// </summary>
  public interface IPWDataNotifier
  {
    #region Events

    /// <summary>
    /// Event method that will be called whenever startTime-endtime data is available to the notifier.
    /// </summary>
    event DataAddedEventHandler DataAdded;
    #endregion

    #region Methods
    /// <summary>
    /// Initiates the actual data providing if data is availble An implementing class needs to check ProvidingAllow inside this method
    /// </summary>
    void StartProviding();

    /// <summary>
    /// Stops the data providing.
    /// An implementing class should ignore this call if data providing is already stopped.
    /// </summary>
    void StopProviding();
    #endregion

    #region Properties
    /// <summary>
    /// Gets a value indicating, whether the notifyer is ready to provide data
    /// </summary>
    bool ProvidingAllowed { get; }
    #endregion
  }
}
