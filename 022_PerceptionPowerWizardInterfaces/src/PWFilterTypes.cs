/*
 * Lists filter kinds; Unknown is 0, so a default value differs from Off at 1.
 */
namespace Perception.PowerWizard.Interfaces
{
   public enum PWFilterTypes
   {
      Unknown = 0,
      Off,
      Bessel,
      Butterworth,
   }
}
