/*
 * Exposes the torque and speed formula inputs of a mechanical measurement method.
 */
namespace Perception.PowerWizard.Interfaces
{
   public interface IPWMechanicalMeasurementMethod
   {
      IPWFormulaInput Torque { get; }
      IPWFormulaInput Speed { get; }
   }
}
