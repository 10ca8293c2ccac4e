/*
 * Two independent flags choose digital torque and digital speed, which gives four combinations, as
 * many as PWMixedDigitalAnalog has members.
 */
using Perception.Core;
using Perception.PowerWizard.Interfaces.Properties;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWMixedAnalogDigitalTorqueSpeedMeasurementMethod
   {
      bool UseDigitalTorque { get; set; }
      bool UseDigitalSpeed { get; set; }
   }
}
