namespace Perception.Sheets.MU
{
    /// <summary>
    /// An item of a selection list that has a data-sheet document.
    /// </summary>
    public interface IDataSheet
    {
        /// <summary>
        /// The full path of the data-sheet document, empty when there is none.
        /// </summary>
        string DataSheetFileName { get; }
    }
}
