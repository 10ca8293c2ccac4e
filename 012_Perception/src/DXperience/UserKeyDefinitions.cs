namespace Perception.DXperience
{
    /// <summary>
    /// Licence options (PerceptionOptions numbers) that the main window's menus check.
    /// </summary>
    internal static class UserKeyDefinitions
    {
        /// <summary>
        /// More than one workbook (project) at a time.
        /// </summary>
        public const int EnableMultiProjectMode = (int)PerceptionOptions.MultiWorkbook;
    }
}
