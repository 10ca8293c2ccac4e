namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Config setup cycle detector that should be used for electric measurement points
  /// </summary>
  public interface IPWCycleDetectorConfigSetup : IPWCycleDetector
  {
    /// <summary>
    /// Gets or sets the config setup used for detection
    /// </summary>
    IPWConfigSetup ConfigSetup { get; set; }
  }
}
