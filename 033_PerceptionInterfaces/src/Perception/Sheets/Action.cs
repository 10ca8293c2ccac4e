namespace Perception.Sheets
{
    /// <summary>
    /// Program actions an application sheet hears of.
    /// </summary>
    public enum Action
    {
        Show,
        ResizeWindow,
        AddingToSheet,
    }
}
