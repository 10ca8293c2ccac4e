namespace Perception.Driver.CommonAPI.Enums
{
    /// <summary>
    /// How a low-pass filter follows the sample rate
    /// </summary>
    public enum LowpassFilterMode
    {
        Trailing = 1
    }
}
