/*
 * Declares the settings for an electrical configuration: voltage and current spans, a filter
 * switch and frequency for each quantity with the frequencies offered, and auto-range flags for
 * each. It extends IPWConfigSetup and IPWConfigViaKeyValuePairs.
 */
using Perception.Core;
using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWElectricalConfigSetup : IPWConfigSetup, IPWConfigViaKeyValuePairs
   {
      double VoltageSpan { get; set; }
      double CurrentSpan { get; set; }

      bool VoltageFilterEnabled { get; set; }
      double VoltageFilterFrequency { get; set; }
      IReadOnlyList<double> AvailableVoltageFilterFrequencies { get; }

      bool CurrentFilterEnabled { get; set; }
      double CurrentFilterFrequency { get; set; }
      IReadOnlyList<double> AvailableCurrentFilterFrequencies { get; }


      bool AutoRangeEnabled_Voltage { get; set; }
      bool AutoRangeEnabled_Current { get; set; }


      bool FilterCanBeDisabled { get; }
   }
}
