namespace Perception.Driver.Base
{
    /// <summary>
    /// An object the driver's poll thread calls once per round.
    /// </summary>
    public interface IPollClient
    {
        void Poll();
    }
}
