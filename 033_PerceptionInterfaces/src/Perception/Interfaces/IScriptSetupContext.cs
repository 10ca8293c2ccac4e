namespace Perception.Interfaces
{
    /// <summary>
    /// The setup of a script in the script manager.
    /// </summary>
    public interface IScriptSetupContext : IConfigurableContext
    {
    }
}
