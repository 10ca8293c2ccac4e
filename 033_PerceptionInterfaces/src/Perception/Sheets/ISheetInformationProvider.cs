namespace Perception.Sheets
{
    using System.Drawing;

    /// <summary>
    /// Name, icon and creation type of a sheet type (SheetInformationProviderAttribute).
    /// </summary>
    public interface ISheetInformationProvider
    {
        string Name { get; }

        Icon Icon { get; }

        /// <summary>
        /// The tab position the sheet asks for; -1 for none.
        /// </summary>
        int PreferredSheetIndex { get; }

        ManuallyCreateType ManuallyCreatable { get; }
    }
}
