namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// A mechanical measurement method that measures speed digitally, so a reference pulse can give its cycles.
  /// </summary>
  public interface IPWMechanicalMeasurementMethodDigitalSpeed : IPWMechanicalMeasurementMethod
  {
  }
}
