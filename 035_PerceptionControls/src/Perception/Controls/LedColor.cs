namespace Perception.Controls
{
    /// <summary>
    /// The colour a LED lights in.
    /// </summary>
    public enum LedColor
    {
        Green,
        Red,
        Orange
    }
}
