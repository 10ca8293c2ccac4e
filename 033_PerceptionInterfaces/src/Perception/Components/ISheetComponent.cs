namespace Perception.Components
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// A component on a sheet (display, table, meter): its name, its menu and toolbar items and its
    /// state on the sheet.
    /// </summary>
    public interface ISheetComponent
    {
        string UserName { get; set; }

        event EventHandler UserNameChanged;

        /// <summary>
        /// Raised when the component takes the focus.
        /// </summary>
        event EventHandler Enter;

        /// <summary>
        /// Raised when the component asks to be removed from its sheet.
        /// </summary>
        event EventHandler DeleteRequested;

        event EventHandler ToolItemsUpdated;

        event EventHandler RebuildDynamicMenuRequested;

        bool IsActive { get; set; }

        bool ComponentVisible { get; set; }

        ToolStripItem[] GetDynamicMenu();

        ToolStripItem[] GetDynamicToolBar();

        void UpdateDynamicMenuStatus();

        void UpdateDynamicToolBarStatus();

        /// <summary>
        /// Called after a workbench has been loaded.
        /// </summary>
        void PostLoad();
    }
}
