/*
 * Holds a constant major.minor version prefix ending in a dot.
 */
using Perception;

internal class VersionNumber
{
    public const string MajorMinorPrefix = "8.64.";
}
