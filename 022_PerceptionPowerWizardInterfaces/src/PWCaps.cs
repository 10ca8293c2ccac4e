/*
 * Three enums key capabilities by value type: bool, double and int. The double keys cover spans
 * and a sample rate, and the int keys cover channel counts per channel kind.
 */
namespace Perception.PowerWizard.Interfaces
{
   public enum PWCapsBool
   {
      RTFDBRequired,
      AllTuplesRelated,
      CycleDetectSource,
      CycleEventSource,
      UseDigitalSpeedPosition,
   }
   public enum PWCapsDouble
   {
      VoltageSpan,
      CurrentSpan,
      SpeedSpan,
      TorqueSpan,
      SamplRate,
   }

   public enum PWCapsInt
   {
      VoltageChannelCount,
      CurrentChannelCount,
      DigitalSpeedChannelCount,
      DigitalTorqueChannelCount,
      AnalogSpeedChannelCount,
      AnalogTorqueChannelCount,
   }
}
