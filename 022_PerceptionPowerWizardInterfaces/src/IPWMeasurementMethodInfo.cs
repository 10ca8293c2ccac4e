/*
 * Describes a measurement method by name, description and Type, and creates one from a hardware
 * manager and a parent measurement point.
 */
using System;

namespace Perception.PowerWizard.Interfaces
{
   public interface IPWMeasurementMethodInfo
   {
      string Name { get; }
      string Description { get; }
      IPWMeasurementMethod CreateMeasurementMethod(IPWHardwareManager powerwizardChannelManager, IPWMeasurementPoint parent);
      Type MeasurementMethodType { get; }
   }
}
