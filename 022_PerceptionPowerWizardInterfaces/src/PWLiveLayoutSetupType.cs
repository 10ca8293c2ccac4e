/*
 * Lists layout parts as powers of two, so SCOPE | METER gives 5 without overlap.
 */
namespace Perception.PowerWizard.Interfaces
{
   public enum PWLiveLayoutSetupType
   {
      NONE = 0,
      SCOPE = 1,
      SPECTRAL = 2,
      METER = 4,
   }
}
