namespace Perception
{
    /// <summary>
    /// Which cursor a display shows its time with.
    /// </summary>
    public enum CursorType
    {
        None,
        Live,
        Replay,
        Averaging,
    }
}
