namespace Perception.Controls
{
    /// <summary>
    /// Whether a LED is lit.
    /// </summary>
    public enum LedState
    {
        Off,
        On
    }
}
