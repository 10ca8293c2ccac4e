/// <summary>
/// Holds a constant version prefix string that ends with a dot.
/// </summary>
internal class VersionNumber
{
    public const string MajorMinorPrefix = "8.64.";
}
