namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Config setup cycle event generator that should be used for electric measurement points
  /// </summary>
  public interface IPWCycleEventConfigSetup : IPWCycleEvent
  {
    /// <summary>
    /// Gets or sets the config setup used for the event generator
    /// </summary>
    IPWConfigSetup ConfigSetup { get; set; }
  }
}
