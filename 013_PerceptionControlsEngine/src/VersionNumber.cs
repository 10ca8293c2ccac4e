/*
 * Holds a constant version prefix string that ends with a separating dot.
 */
#pragma warning disable 1591

#pragma warning restore 1591
internal class VersionNumber
{

    public const string MajorMinorPrefix = "8.64." ;
}
