namespace Perception.Sheets
{
    /// <summary>
    /// The result of ISheet.Initialize, and the state of a sheet moved between workbooks.
    /// </summary>
    public enum InitializeState
    {
        /// <summary>Not initialized yet.</summary>
        None = 0,

        Initialized = 1,

        InitializationFailed = 2,

        /// <summary>The sheet goes into an open workbook.</summary>
        Open = 3,

        /// <summary>The sheet leaves a workbook that closes.</summary>
        Close = 4,
    }
}
