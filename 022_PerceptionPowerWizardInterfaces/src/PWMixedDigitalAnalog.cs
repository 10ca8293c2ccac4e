/*
 * Lists the four torque and speed source combinations, each digital or analog.
 */
namespace Perception.PowerWizard.Interfaces
{
   public enum PWMixedDigitalAnalog
   {
      DigitalTorque_DigitalSpeed,
      AnalogTorque_AnalogSpeed,
      DigitalTorque_AnalogSpeed,
      AnalogTorque_DigitalSpeed,
   }
}
