namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Channel cycle event generator that should be used for analytic measurement points
  /// </summary>
  public interface IPWCycleEventChannel : IPWCycleEvent
  {
    /// <summary>
    /// Gets or sets the channel used for the event channels, only if single channel event is used <see cref="IPWCycleEvent"/>
    /// </summary>
    new IPWChannel Source { get; set; }
  }
}
