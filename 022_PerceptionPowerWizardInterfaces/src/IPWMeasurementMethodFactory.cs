/*
 * Collects measurement method descriptions through Add, returns the available ones as a read-only
 * list, and exposes the hardware manager.
 */
using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWMeasurementMethodFactory
   {
      void Add(IPWMeasurementMethodInfo measurementMethodInfo);
      IReadOnlyList<IPWMeasurementMethodInfo> GetAvailableMeasurementMethodInfo();
      IPWHardwareManager PowerWizardChannelManager { get; }
   }
}
