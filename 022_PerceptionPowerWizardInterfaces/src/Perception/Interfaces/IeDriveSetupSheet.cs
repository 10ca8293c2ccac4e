using Perception.PowerWizard.Interfaces;
using Perception.Sheets;

namespace Perception.Interfaces
{
  /// <summary>
  /// The eDrive setup sheet as the program (012), the PowerWizard UI (027) and its result sheets see it:
  /// the PowerWizard setup it hosts, its restrictions, and the menu and toolbar updates it raises for them.
  /// </summary>
  public interface IeDriveSetupSheet : ISheet, IRestrictions
  {
    /// <summary>
    /// The setup of the hosted PowerWizard, or null when the sheet shows no PowerWizard.
    /// </summary>
    IPWSetup PowerWizardSetup { get; }

    void FireOnRebuildDynamicMenuRequested();

    void FireOnToolItemsUpdated();

    /// <summary>
    /// Lets the user pick the application mode (template) and recreates the hosted control.
    /// </summary>
    void PerformApplicationModeSelection();
  }
}
