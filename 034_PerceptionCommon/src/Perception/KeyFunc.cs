namespace Perception
{
    /// <summary>
    /// The key functions, numbered from 1.
    /// </summary>
    public enum KeyFunc
    {
        Init = 1,
        Exit = 2,
        Data = 3,
        Network = 4,
        UpdateKey = 5,
        ShutDown = 6,
        WriteData = 7,
        ReadData = 8
    }
}
