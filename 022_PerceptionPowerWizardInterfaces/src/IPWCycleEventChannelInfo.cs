namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// Info of the cycle provider that takes its cycles from the events of a channel.
  /// </summary>
  public interface IPWCycleEventChannelInfo : IPWCycleProviderInfo
  {
  }
}
