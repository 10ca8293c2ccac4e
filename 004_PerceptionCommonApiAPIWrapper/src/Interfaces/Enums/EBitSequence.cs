namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// Byte order of a CAN signal
    /// </summary>
    public enum EBitSequence
    {
        /// <summary>
        /// Intel is little-endian and Motorola big-endian signal layout.
        /// </summary>
        Intel        = 0,
        Motorola     = 1
    }
}
