namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// A user of a measurement point (a linked cycle detector), registered with
  /// IPWMeasurementPoint.RegisterUser while it depends on that point.
  /// </summary>
  public interface IPWMeasurementPointUser
  {
  }
}
