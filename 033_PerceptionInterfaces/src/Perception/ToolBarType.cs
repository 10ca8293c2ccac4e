namespace Perception
{
    /// <summary>
    /// The toolbars of a workbook. A toolbar's ID is derived from its number (BarPlus.GetUniqueId).
    /// </summary>
    public enum ToolBarType
    {
        TBT_File,
        TBT_AcqControl,
        TBT_ZeroBalance,
        TBT_LogFile,

        /// <summary>The active sheet's own toolbar.</summary>
        TBT_Dynamic,

        CUSTOM,

        /// <summary>The status bar.</summary>
        STATUS,
    }
}
