namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Event generation that should be used for a user defined cycle detection
  /// </summary>
  public interface IPWCycleEvent : IPWCycleProvider, IPWConfigViaKeyValuePairs
  {
    /// <summary>
    /// Gets the channel used for detection, only if single channel detection is used <see cref="IPWCycleDetector"/>
    /// </summary>
    IPWChannel Source { get; }

    /// <summary>
    /// Gets or sets the amount of cycles used for averaging the iteration time 
    /// </summary>
    /// <remarks>Between 2.0 and 50.0</remarks>
    double Cycles { get; set; }

    /// <summary>
    /// Gets or sets if cycle cancellation should be enabled or not
    /// </summary>
    bool Timeout { get; set; }

    /// <summary>
    /// Re-hooks Analytic measurement point's channel to a corresponding channel of the current configuration setup
    /// </summary>
    void ReAttachChannels();
  }
}
