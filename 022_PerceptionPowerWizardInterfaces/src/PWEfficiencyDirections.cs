/*
 * Lists efficiency directions: input to output, output to input, both, or an efficiency mode.
 */
namespace Perception.PowerWizard.Interfaces
{
   public enum PWEfficiencyDirections
   {
      InputToOutput,
      OutputToInput,
      BothDirections,
      EfficiencyMode
   }
}
