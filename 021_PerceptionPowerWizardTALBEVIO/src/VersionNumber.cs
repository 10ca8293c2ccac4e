/// <summary>
/// Holds the major and minor version prefix as a constant string.
/// </summary>
internal class VersionNumber
{
    public const string MajorMinorPrefix = "8.64.";
}
