namespace Perception.Interfaces
{
    /// <summary>
    /// Where a macro is used, for the user.
    /// </summary>
    public interface IScriptUserName
    {
        string ComponentName { get; }

        string ItemName { get; }
    }
}
