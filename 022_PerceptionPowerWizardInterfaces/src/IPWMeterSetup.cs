/*
 * Holds meter display settings: a data providers setup, style, column count, a show-all flag and a
 * linked display name.
 */
namespace Perception.PowerWizard.Interfaces
{
   public interface IPWMeterSetup
   {
      IPWDataProvidersSetup DataProvidersSetup { get; }

      PWMeterStyles MeterStyle { get; set; }
      int NumberOfColumns { get; set; }
      bool ShowAll { get; set; }
      string LinkedDisplayName { get; set; }
   }
}
