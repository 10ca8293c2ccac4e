namespace Perception.Sheets
{
    using System.Drawing;
    using Perception.Components;

    /// <summary>
    /// A sheet the user fills with components (displays, tables, meters).
    /// </summary>
    public interface IUserSheet : ISheet
    {
        new Icon Icon { get; set; }

        /// <summary>
        /// The display that has the focus, or null.
        /// </summary>
        ISheetComponent ActiveDisplay { get; }

        /// <summary>
        /// Adds a new component of type T to the sheet and returns it.
        /// </summary>
        ISheetComponent AddComponent<T>() where T : ISheetComponent;

        /// <summary>
        /// Removes all components.
        /// </summary>
        void ClearSheet();
    }
}
