/*
 * Lists consumer kinds; Data is fixed at 0 and Viewer follows at 1.
 */
namespace Perception.PowerWizard.Interfaces
{
   public enum PWConsumerType
   {
      Data = 0,
      Viewer,
   }
}
