/// <summary>
/// Only the major and minor parts are held here; the rest of the version comes from the build
/// values in VersionInfo.
/// </summary>
internal class VersionNumber
{
    // Major + Minor
    public const string MajorMinorPrefix = "8.64.";
}
