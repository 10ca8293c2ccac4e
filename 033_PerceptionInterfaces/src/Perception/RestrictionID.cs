namespace Perception
{
    /// <summary>
    /// Restriction IDs of shared panes.
    /// </summary>
    public enum RestrictionID
    {
        SP_SpecPane = 0xB0000,
    }
}
