namespace Perception
{
    /// <summary>
    /// The kind of a saved workbook; also its default name.
    /// </summary>
    public enum WorkbookType
    {
        Workbook = 0,

        PrimaryWorkbook = 1,
    }
}
