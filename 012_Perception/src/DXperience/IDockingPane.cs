namespace Perception
{
    /// <summary>
    /// A docking pane of the main window, as Workbook.GetAllDockingPanes hands it out.
    /// </summary>
    public interface IDockingPane
    {
        void Hide();

        void Show();
    }
}
