/*
 * Holds gearbox settings: whether to measure at A, a speed ratio and an efficiency ratio.
 */
namespace Perception.PowerWizard.Interfaces
{
   public interface IPWGearboxMeasurementMethod
   {
      bool MeasureAtA { get; set; }
      double SpeedRatio { get; set; }
      double EfficiencyRatio { get; set; }
   }
}
