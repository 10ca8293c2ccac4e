/*
 * Holds two splitter distances and the PWLiveLayoutSetupType chosen for the live layout.
 */
namespace Perception.PowerWizard.Interfaces
{
   public interface IPWLiveLayoutSetup
   {
      double Splitter1Distance { get; set; }
      double Splitter2Distance { get; set; }
      PWLiveLayoutSetupType LiveLayoutSetup { get; set; }
   }
}
