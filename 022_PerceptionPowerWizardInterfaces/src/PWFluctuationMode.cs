/*
 * Lists fluctuation modes: none, by interval, or by samples, matching the Interval and Samples
 * fields of IPWFluctuationSettings.
 */
namespace Perception.PowerWizard.Interfaces
{
   public enum PWFluctuationMode
   {
      None,
      Interval,
      Samples,
   }
}
