namespace Perception
{
    using System;
    using System.Collections.Generic;
    using Perception.Sheets;

    /// <summary>
    /// The loaded sheets and the sheet types the program found.
    /// </summary>
    public interface ISheetManager : IManager<ISheet>
    {
        void Show(ISheet sheet);

        void Hide(ISheet sheet);

        /// <summary>
        /// Creates a sheet of that type in the active workbook.
        /// </summary>
        void Create(Type sheetType);

        ISheet GetActiveSheet();

        /// <summary>
        /// The loaded sheet types that implement T.
        /// </summary>
        List<Type> GetAllLoadedTypes<T>();

        void SetStartupBehavior(Type sheet, SheetStartupBehavior behavior);
    }
}
