/// <summary>
/// Holds the major and minor part of the version number as a constant string prefix.
/// </summary>
internal class VersionNumber
{
    public const string MajorMinorPrefix = "8.64.";
}
