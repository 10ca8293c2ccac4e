namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Info of the cycle provider on the reference pulse of the config setup's digital speed channel (digital speed only).
  /// </summary>
  public interface IPWCycleEventConfigSetupReferencePulseInfo : IPWCycleProviderInfo
  {
  }
}
