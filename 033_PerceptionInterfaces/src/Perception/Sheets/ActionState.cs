namespace Perception.Sheets
{
    /// <summary>
    /// When an application sheet hears of an action: before, in place of, or after the program's
    /// own handling.
    /// </summary>
    public enum ActionState
    {
        Pre,
        Normal,
        After,
    }
}
