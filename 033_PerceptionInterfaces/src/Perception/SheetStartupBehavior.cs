namespace Perception
{
    /// <summary>
    /// What the program does with a sheet type at start. Kept per type in SheetStartupSettings.xml.
    /// </summary>
    public enum SheetStartupBehavior
    {
        /// <summary>No choice saved: the sheet's own creation type decides.</summary>
        Default = 0,

        /// <summary>Not created at start.</summary>
        DontLoad = 1,

        /// <summary>Created with its tab hidden.</summary>
        LoadAndDontShow = 2,

        /// <summary>Created with its tab shown.</summary>
        LoadAndShow = 3,
    }
}
