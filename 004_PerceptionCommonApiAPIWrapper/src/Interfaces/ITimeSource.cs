namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// The clock a device synchronises its samples to (automatic or PTP).
    /// </summary>
    public interface ITimeSource
    {
    }
}
