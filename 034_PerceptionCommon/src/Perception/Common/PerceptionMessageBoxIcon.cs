namespace Perception.Common
{
    /// <summary>
    /// The icon of a PerceptionMessageBox. Scripts store the number, so the numbers stay as they are:
    /// None = 0 through LifeBelt = 5.
    /// </summary>
    public enum PerceptionMessageBoxIcon
    {
        None = 0,
        Error = 1,
        Question = 2,
        Warning = 3,
        Information = 4,
        LifeBelt = 5,
        Exclamation = Warning
    }
}
