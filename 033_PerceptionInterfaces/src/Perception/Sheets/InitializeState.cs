namespace Perception.Sheets
{
    /// <summary>
    /// The result of ISheet.Initialize, and the state of a sheet moved between workbooks.
    /// </summary>
    public enum InitializeState
    {
        /// <summary>Not initialized yet.</summary>
        None = 0,

        /// <summary>Initialized: the sheet goes into an open workbook.</summary>
        Initialized = 1,

        /// <summary>The program's name for Initialized.</summary>
        Open = Initialized,

        InitializationFailed = 2,

        /// <summary>The sheet leaves a workbook that closes.</summary>
        Close = 4,
    }
}
