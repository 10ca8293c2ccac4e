
/*
 * Defines sensor requirement bits: Standard is 1 and Unique is 2, while All is 0xFFF, whose low
 * twelve bits set include both.
 */
namespace Perception.PowerWizard.Interfaces
{
   public enum PWSensorRequirementType
   {
      Standard = 1,
      Unique = 1 << 1,
      All = 0xFFF,
   }

}
