namespace Perception.Sheets
{
    using System;

    /// <summary>
    /// Answers questions about a sheet type before a sheet is created (SheetInfoRetrieverAttribute).
    /// </summary>
    public interface ISheetInfoRetriever
    {
        /// <summary>
        /// Sets Information and returns its type; an item the sheet does not know gives a plain object.
        /// </summary>
        Type GetInformation(InformationItem item, out object Information);
    }
}
