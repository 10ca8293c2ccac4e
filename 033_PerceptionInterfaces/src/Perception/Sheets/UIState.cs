namespace Perception.Sheets
{
    /// <summary>
    /// The state of a sheet's tab. Saved with the workbench by number: keep the numbers.
    /// </summary>
    public enum UIState
    {
        /// <summary>Not yet shown by the program.</summary>
        Idle = 0,

        /// <summary>The selected tab of the active workbook.</summary>
        Active = 1,

        /// <summary>The selected tab of a workbook that is not active.</summary>
        Inactive = 2,

        /// <summary>A shown tab that is not selected.</summary>
        Unselected = 3,

        /// <summary>The tab is hidden.</summary>
        Hidden = 4,

        /// <summary>The sheet only shows its content while it is being filled.</summary>
        View = 5,
    }
}
