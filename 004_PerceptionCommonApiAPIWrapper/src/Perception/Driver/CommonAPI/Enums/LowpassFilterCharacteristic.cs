/*
 * Lowpass filter characteristics passed to setFilter and read back through IFilter.
 */
namespace Perception.Driver.CommonAPI.Enums
{
    /// <summary>
    /// Lowpass filter characteristics
    /// </summary>
    public enum LowpassFilterCharacteristic
    {
        Bessel           = 1,
        Butterworth      = 2,
        LinearPhase      = 3,
        ButterworthFir   = 4,
        AntiAliasing     = 5,
        Chebyshev        = 6,
        Diff             = 7,
        SecondOrder      = 8,
        /// <summary>
        /// Zero, so a default-initialized value means No.
        /// </summary>
        No               = 0
    }
}
