namespace Perception.Driver.Base
{
    /// <summary>
    /// The clock a mainframe synchronises to.
    /// </summary>
    public enum TimeSourceTypes
    {
        AUTO = 0,
        PTP = 1
    }
}
