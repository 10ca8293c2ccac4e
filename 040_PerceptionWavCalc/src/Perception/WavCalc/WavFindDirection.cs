namespace Perception.WavCalc
{
    /// <summary>
    /// Which way a search runs from its start: forward finds the first hit after the start time,
    /// backwards the last one before the end time.
    /// </summary>
    public enum WavFindDirection
    {
        kFindForward = 0,
        kFindBackwards = 1,
    }
}
