namespace Perception.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// Something that may run macros (a user key group, an action).
    /// </summary>
    public interface IScriptUser
    {
        /// <summary>
        /// Adds to users where this object uses the script; true when it does.
        /// </summary>
        bool ScriptInUse(IScript script, ref List<IScriptUserName> users);
    }
}
