namespace Perception.Common
{
    /// <summary>
    /// Where notification pop-ups stand against their anchor control: above it (Top) or below it.
    /// </summary>
    public enum NotifierVerticalAlignment
    {
        Top,
        Bottom
    }
}
