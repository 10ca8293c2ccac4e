/*
 * Exposes the IPWMainMeterConfigSetupInfo held by a main-meter configuration.
 */
namespace Perception.PowerWizard.Interfaces
{
   public interface IPWMainMeterConfigSetup
   {
      IPWMainMeterConfigSetupInfo ConfigSetupInfo { get; }
   }
}
