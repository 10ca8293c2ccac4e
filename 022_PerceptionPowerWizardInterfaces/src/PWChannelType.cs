/*
 * Lists kinds of channel, with None at 0 followed by voltage, current, and digital or analog speed
 * and torque.
 */
namespace Perception.PowerWizard.Interfaces
{
   public enum PWChannelType
   {
      None,
      Voltage,
      Current,
      DigitalSpeed,
      DigitalTorque,
      AnalogSpeed,
      AnalogTorque,
   }
}
