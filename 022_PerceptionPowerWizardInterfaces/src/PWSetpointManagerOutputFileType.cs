/*
 * Lists file formats for setpoint output, also passed to the manager's load and save calls.
 */
namespace Perception.PowerWizard.Interfaces
{
   public enum PWSetpointManagerOutputFileType
   {
      CSV_Matlab,
      XML,
      NSS,
   }
}
