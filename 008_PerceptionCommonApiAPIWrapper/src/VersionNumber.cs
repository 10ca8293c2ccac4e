/// <summary>
/// Constant major-and-minor version prefix; its trailing dot leaves room for further version parts.
/// </summary>
internal class VersionNumber
{
    public const string MajorMinorPrefix = "8.64.";
}
