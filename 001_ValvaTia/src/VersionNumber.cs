/// <summary>
/// Holds the major.minor version prefix, whose trailing dot lets further numbers be appended.
/// </summary>
internal class VersionNumber
{
    public const string MajorMinorPrefix = "8.64.";
}
