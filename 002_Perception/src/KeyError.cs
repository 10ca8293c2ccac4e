namespace Perception
{
    /// <summary>
    /// An enumeration of all Keybased Errors
    /// </summary>
    enum KeyError
    {
        /// <summary>
        /// Zero, so an unset KeyError reads as NoError.
        /// </summary>
        NoError = 0,
        Status = 1,
        Expired = 2,
    }
}
