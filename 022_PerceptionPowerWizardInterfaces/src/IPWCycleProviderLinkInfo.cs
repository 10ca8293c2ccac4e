namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Info of the cycle provider that uses the cycles of another measurement point (IPWCycleProviderLink).
  /// </summary>
  public interface IPWCycleProviderLinkInfo : IPWCycleProviderInfo
  {
  }
}
