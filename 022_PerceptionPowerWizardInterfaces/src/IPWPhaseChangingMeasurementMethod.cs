/*
 * Exposes a settable phase count for measurement methods whose phase number can change.
 */
namespace Perception.PowerWizard.Interfaces
{
   public interface IPWPhaseChangingMeasurementMethod
   {
      int PhaseCount { get; set; }
   }
}
