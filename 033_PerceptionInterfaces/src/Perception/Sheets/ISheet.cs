namespace Perception.Sheets
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A sheet: a page of the program shown as a tab of a workbook. The program creates it,
    /// initializes it with IProgram and merges its menu and toolbar into its own.
    /// </summary>
    public interface ISheet
    {
        string UserName { get; set; }

        event EventHandler UserNameChanged;

        /// <summary>
        /// The text of the sheet's own menu.
        /// </summary>
        string MenuName { get; }

        Icon Icon { get; }

        UIState UIState { get; set; }

        InitializeState InitializeState { get; }

        /// <summary>
        /// Called once after the sheet is created; the result is also kept in InitializeState.
        /// </summary>
        InitializeState Initialize(IProgram iProgram);

        /// <summary>
        /// Called after a workbench has been loaded.
        /// </summary>
        void PostLoad();

        /// <summary>
        /// Sets the sheet up for the data at hand.
        /// </summary>
        void AutoConfig();

        bool DeleteActiveItemSupported { get; }

        void DeleteActiveItem();

        ToolStripItem[] GetDynamicMenu();

        ToolStripItem[] GetDynamicToolBar();

        void UpdateMenuItems();

        event EventHandler ToolItemsUpdated;

        event EventHandler RebuildDynamicMenuRequested;
    }
}
