namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Info of the cycle detector on the voltage channels of the measurement point's config setup (electrical methods only).
  /// </summary>
  public interface IPWCycleDetectorConfigSetupVoltageInfo : IPWCycleProviderInfo
  {
  }
}
