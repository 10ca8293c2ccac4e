/*
 * Lists averaging modes: none, interval, and two RTFDB modes, one by interval and one by samples.
 */
namespace Perception.PowerWizard.Interfaces
{
   public enum PWAveragingMode
   {
      None,
      Interval,
      RTFDBInterval,
      RTFDBSamples,
   }
}
