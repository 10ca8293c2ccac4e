namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Info of the cycle detector on the current channels of the measurement point's config setup (electrical methods only).
  /// </summary>
  public interface IPWCycleDetectorConfigSetupCurrentInfo : IPWCycleProviderInfo
  {
  }
}
