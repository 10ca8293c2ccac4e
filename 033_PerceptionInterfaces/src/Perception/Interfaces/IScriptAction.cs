namespace Perception.Interfaces
{
    using System.Runtime.Serialization;

    /// <summary>
    /// One action of a user key or macro.
    /// </summary>
    public interface IScriptAction : ISerializable
    {
        ScriptActionResult RunAction(IScriptContext context);
    }
}
