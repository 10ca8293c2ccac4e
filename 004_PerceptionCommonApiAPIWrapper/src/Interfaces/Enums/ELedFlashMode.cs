namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// Status LED flash mode
    /// </summary>
    public enum ELedFlashMode
    {
        /// <summary>
        /// Off (0) stops flashing.
        /// </summary>
        Off      = 0,
        Green    = 1,
        Yellow   = 2,
        Red      = 3,
        FastFlash = 4,
        Running  = 5
    }
}
