/// <summary>
/// Holds a constant version prefix string that ends in a dot.
/// </summary>
internal class VersionNumber
{
    public const string MajorMinorPrefix = "8.64.";
}
