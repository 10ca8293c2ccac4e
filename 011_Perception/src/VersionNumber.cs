/// <summary>
/// Holds the shared major and minor version prefix as a constant.
/// </summary>
internal class VersionNumber
{
    public const string MajorMinorPrefix = "8.64.";
}
