namespace Perception.Interfaces
{
    /// <summary>
    /// Where an object is set up (a script, a user key group).
    /// </summary>
    public interface IConfigurableContext
    {
    }
}
