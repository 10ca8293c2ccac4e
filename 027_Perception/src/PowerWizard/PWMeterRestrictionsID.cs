namespace Perception.PowerWizard
{
  /// <summary>
  /// Declares the IDs used in Restrictions system
  /// The names must be in sync with the names in Sheets.vb
  /// </summary>
  internal enum PWMeterRestrictionsID
  {
    /// <summary>
    /// The numbers are stored IDs, so existing values must not be renumbered.
    /// </summary>
    Delete = 1,
    Rename = 2
  }
}
