/*
 * Identifies configuration setups. Empty to Efficiency take 0 to 6, while Phase1 starts at 1000,
 * so Phase2 is 1001 and Phase3 is 1002.
 */
namespace Perception.PowerWizard.Interfaces
{
   public enum PWConfigSetupInfoId
   {
      Empty,
      Collective,
      MechanicalA,
      MechanicalB,
      DC,
      SinglePhase,
      Efficiency,

      Phase1 = 1000,
      Phase2,
      Phase3,
   }
}
