namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Info of the cycle detector that takes its cycles from a channel picked by the user.
  /// </summary>
  public interface IPWCycleDetectorChannelInfo : IPWCycleProviderInfo
  {
  }
}
