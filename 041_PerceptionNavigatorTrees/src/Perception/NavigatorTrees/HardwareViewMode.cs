namespace Perception.NavigatorTrees
{
    /// <summary>
    /// How much of the hardware the hardware tree shows; stored as a number in the settings.
    /// </summary>
    public enum HardwareViewMode
    {
        /// <summary>Mainframes, their recorders and the recorders' channels.</summary>
        Full = 0,

        /// <summary>Mainframes and their recorders, without channels.</summary>
        Compact = 1,
    }
}
