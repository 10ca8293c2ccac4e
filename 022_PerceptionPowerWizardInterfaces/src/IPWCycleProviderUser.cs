namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// A user of a cycle provider (a measurement point or efficiency block), registered with
  /// IPWCycleProvider.RegisterUser while it takes its cycles from that provider.
  /// </summary>
  public interface IPWCycleProviderUser
  {
  }
}
