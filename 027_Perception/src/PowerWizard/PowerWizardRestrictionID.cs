namespace Perception.PowerWizard
{
  /// <summary>
  /// Declares the IDs used in Restrictions system
  /// The names must be in sync with the names in Sheets.vb
  /// </summary>
  internal enum PowerWizardRestrictionID
  {
    /// <summary>
    /// Values 3 and 5 are unused; do not reuse them without checking the restriction table.
    /// Common (0) is the sheet's ID when the program gives none for it.
    /// </summary>
    Common = 0,

    LoadSetup = 1,

    SaveSetup = 2,

    ApplicationSelection = 4,

    ClearSetup = 6,

    ChannelAssignment = 7,

    GettingStarted = 8,

    LoadSetpointMapping = 9,

    SaveSetpointMapping = 10,

    LoadFormulasFromActiveRecording = 11
  }
}
