namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// A Butterworth low-pass filter
    /// </summary>
    public interface IButterworthFilter : IFilter
    {
    }
}
