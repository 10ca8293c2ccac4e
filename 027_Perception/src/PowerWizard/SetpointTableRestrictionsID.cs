namespace Perception.PowerWizard
{
  /// <summary>
  /// Declares the IDs used in Restrictions system
  /// The names must be in sync with the names in Sheets.vb
  /// </summary>
  internal enum SetpointTableRestrictionsID
  {
    /// <summary>
    /// Same IDs as the meter restrictions; they are kept as a separate enum for each component.
    /// </summary>
    Delete = 1,
    Rename = 2
  }
}
