/// <summary>
/// Only the major and minor parts are fixed here, with a trailing dot so build and revision numbers
/// can be appended directly.
/// </summary>
class VersionNumber
{
    /// ------------------------------------------------------
    /// <summary>
    /// Version number consists of: 'major' + '.' + 'minor' + '.' + 'build' + '.' + 'rev'
    /// </summary>
    /// ------------------------------------------------------
    public const string MajorMinorPrefix = "8.64.";
}
