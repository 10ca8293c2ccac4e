namespace Perception
{
    /// <summary>
    /// An enumeration of all Keybased functions
    /// </summary>
    enum KeyFunc
    {
        /// <summary>
        /// Numbering starts at 1, so default 0 names no function.
        /// </summary>
        Init = 1,
        Exit = 2,
        Data = 3,
        Network = 4,
        UpdateKey = 5,
        ShutDown = 6,
        WriteData = 7,
        ReadData = 8,
    }
}
