namespace Perception.Sheets.MU
{
    /// <summary>
    /// The recorder card models the amplifier uncertainty is known for; Unknown when no card is
    /// selected.
    /// </summary>
    public enum RecorderModel
    {
        Unknown,
        GN310,
        GN610,
        GN42
    }
}
