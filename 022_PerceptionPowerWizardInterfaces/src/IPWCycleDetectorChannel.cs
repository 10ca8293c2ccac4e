namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Channel cycle detector that should be used for analytic measurement points
  /// </summary>
  public interface IPWCycleDetectorChannel : IPWCycleDetector
  {
    /// <summary>
    /// Gets or sets the channel used for detection
    /// </summary>
    new IPWChannel Source { get; set; }
  }
}
