namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Event information about a fixed cycle interval
  /// </summary>
  public interface IPWCycleInterval : IPWCycleProvider
  {
    /// <summary>
    /// Fixed cycle interval in seconds
    /// </summary>
    double Interval { get; set; }
  }
}
