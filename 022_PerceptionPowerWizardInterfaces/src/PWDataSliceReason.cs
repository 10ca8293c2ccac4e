/*
 * Lists the reasons a data slice is given: Timeout or NewData.
 */
namespace Perception.PowerWizard.Interfaces
{
   public enum PWDataSliceReason
   {
      Timeout,
      NewData
   }
}
