namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Cycle event that uses the properties of another IPWMeasurementPoint
  /// </summary>
  public interface IPWCycleProviderLink : IPWCycleProvider, IPWConfigViaKeyValuePairs
  {
    /// <summary>
    /// Gets or sets the measurement point that is used to calculate the cycle event
    /// </summary>
    IPWMeasurementPoint Link { get; set; }
  }
}
