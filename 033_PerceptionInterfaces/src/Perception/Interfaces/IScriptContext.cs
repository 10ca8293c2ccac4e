namespace Perception.Interfaces
{
    using System.Windows.Forms;

    /// <summary>
    /// Where a script runs: the owner of its dialogs and the handler of its errors.
    /// </summary>
    public interface IScriptContext
    {
        IWin32Window OwnerWindow { get; }

        /// <summary>
        /// Tells the user of an action's error; returns the result the script goes on with (Stop
        /// when the user stops it).
        /// </summary>
        ScriptActionResult NotifyUser(IScriptAction action, string message, ScriptActionResult actionResult);
    }
}
