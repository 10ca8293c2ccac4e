/// <summary>
/// Holds the fixed major and minor version prefix string, ending in a dot.
/// </summary>
internal class VersionNumber
{
    public const string MajorMinorPrefix = "8.64.";
}
