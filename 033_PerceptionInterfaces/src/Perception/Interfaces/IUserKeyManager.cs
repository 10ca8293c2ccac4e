namespace Perception.Interfaces
{
    /// <summary>
    /// The program's user keys and macros.
    /// </summary>
    public interface IUserKeyManager
    {
    }
}
