/*
 * Adds or removes setpoints one at a time or from a read-only list, and can remove all of them at
 * once.
 */
using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWSetpointProcessor
   {
      void AddSetpoint(IPWSetpoint setpoint);
      void AddSetpoints(IReadOnlyList<IPWSetpoint> setpoints);

      void RemoveSetpoint(IPWSetpoint setpoint);
      void RemoveSetpoints(IReadOnlyList<IPWSetpoint> setpoints);
      void RemoveAllSetpoints();
   }
}
