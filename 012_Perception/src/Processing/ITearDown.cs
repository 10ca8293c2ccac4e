namespace Perception.Processing
{
    /// <summary>
    /// An object that releases its resources when the program shuts down.
    /// </summary>
    public interface ITearDown
    {
        void TearDown();
    }
}
