/*
 * Lists the axis keys X, Y and Z used by the IPWSetpoint indexer.
 */
namespace Perception.PowerWizard.Interfaces
{
   public enum PWSetpointValue
   {
      X,
      Y,
      Z,
   }
}
