/*
 * Pairs a meter setup with the possible main-meter configurations, applies one through
 * ApplyConfigSetup, and exposes the current one.
 */
using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWMainMeterSetup
   {
      IPWMeterSetup MeterSetup { get; }
      IReadOnlyList<IPWMainMeterConfigSetupInfo> PossibleConfigSetups { get; }

      void ApplyConfigSetup(IPWMainMeterConfigSetupInfo mainMeterConfigSetupInfo);
      IPWMainMeterConfigSetupInfo ConfigSetupInfo { get; }
   }
}
