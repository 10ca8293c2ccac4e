namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Info of the cycle provider that cuts fixed time intervals.
  /// </summary>
  public interface IPWCycleIntervalInfo : IPWCycleProviderInfo
  {
  }
}
