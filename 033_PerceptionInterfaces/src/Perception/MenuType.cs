namespace Perception
{
    /// <summary>
    /// The menus of the main menu bar and their sub menus.
    /// </summary>
    public enum MenuType
    {
        MT_File,
        MT_File_LU_Experiment,
        MT_File_LU_Workbench,
        MT_File_Workbook,
        MT_File_Archives,
        MT_File_Print,
        MT_Edit,
        MT_Control,
        MT_Automation,
        MT_Window,
        MT_Window_CursorNavigation,
        MT_Window_UserKeys,
        MT_Window_Toolbars,
        MT_Sheets,
        MT_Definer,
        MT_Help,

        /// <summary>The active sheet's own menu.</summary>
        MT_Dynamic,
    }
}
