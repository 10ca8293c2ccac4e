/*
 * Exposes the data providers for a setpoint table as a list, plus separate X, Y and Z providers
 * for a map.
 */
using Perception.Core;
using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWPreferredSetpointSetup
   {
      IReadOnlyList<IPWDataProvider> TableDataProviders { get; }

      IPWDataProvider MapXDataProvider { get; }
      IPWDataProvider MapYDataProvider { get; }
      IPWDataProvider MapZDataProvider { get; }
   }
}
