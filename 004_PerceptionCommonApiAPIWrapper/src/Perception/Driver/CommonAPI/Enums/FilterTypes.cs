/*
 * Filter kinds of an analog input, with -1 for unknown and 0 for off.
 */
namespace Perception.Driver.CommonAPI.Enums
{
    /// <summary>
    /// Filter types
    /// </summary>
    public enum FilterTypes
    {
        UNKNOWN      = -1,
        OFF          = 0,
        LOWPASS      = 1,
        HIGHPASS     = 2,
        ANTIALIASING = 3
    }
}
