/// <summary>
/// Holds the major and minor version digits as a string ending in a dot.
/// </summary>
internal class VersionNumber
{
    public const string MajorMinorPrefix = "8.64.";
}
