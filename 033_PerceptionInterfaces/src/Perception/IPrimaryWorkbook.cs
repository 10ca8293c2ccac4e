namespace Perception
{
    /// <summary>
    /// The program's main window.
    /// </summary>
    public interface IPrimaryWorkbook : IWorkbook
    {
    }
}
