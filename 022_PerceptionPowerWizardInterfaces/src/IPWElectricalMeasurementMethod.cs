namespace Perception.PowerWizard.Interfaces
{
  /// <summary>
  /// An electrical measurement method (voltages and currents), whose config setup can detect cycles on its own channels.
  /// </summary>
  public interface IPWElectricalMeasurementMethod : IPWMeasurementMethod
  {
  }
}
