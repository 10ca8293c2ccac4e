namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// A high-pass filter
    /// </summary>
    public interface IHighpassFilter : IFilter
    {
    }
}
