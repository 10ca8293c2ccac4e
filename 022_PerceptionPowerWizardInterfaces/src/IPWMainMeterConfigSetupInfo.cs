/*
 * Describes a main-meter configuration by name and PWConfigSetupInfoId, with its data providers
 * and named load-indicator providers.
 */
using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWMainMeterConfigSetupInfo
   {
      string Name { get; }

      PWConfigSetupInfoId Id { get; }
      IReadOnlyList<IPWDataProvider> DataProviders { get; }
      IReadOnlyList<(IPWDataProvider DataProvider, string Name)> LoadIndicatorDataProviders { get; }
   }
}
