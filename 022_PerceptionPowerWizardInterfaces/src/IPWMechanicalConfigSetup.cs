/*
 * Declares the mechanical counterpart of the electrical configuration. It holds speed and torque
 * spans, auto-range flags, and filter switches and frequencies with their offered lists. It also
 * has a flag for whether filters can be disabled and a minimum pulse width for each quantity.
 */
using Perception.Core;
using Perception.PowerWizard.Interfaces.Properties;
using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWMechanicalConfigSetup : IPWConfigSetup, IPWConfigViaKeyValuePairs
   {
      bool AutoRangeEnabled_Speed { get; set; }
      bool AutoRangeEnabled_Torque { get; set; }

      //speed
      double SpeedSpan { get; set; }

      double TorqueSpan { get; set; }

      bool SpeedFilterEnabled { get; set; }
      double SpeedFilterFrequency { get; set; }
      IReadOnlyList<double> AvailableSpeedFilterFrequencies { get; }

      //torque
      bool TorqueFilterEnabled { get; set; }
      double TorqueFilterFrequency { get; set; }
      IReadOnlyList<double> AvailableTorqueFilterFrequencies { get; }


      bool FilterCanBeDisabled { get; }

      //pulse
      PWMinimumPulseWidth SpeedMinimumPulseWidth { get; set; }
      PWMinimumPulseWidth TorqueMinimumPulseWidth { get; set; }
   }
}
