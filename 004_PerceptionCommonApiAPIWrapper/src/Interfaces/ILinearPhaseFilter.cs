namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// A linear-phase low-pass filter
    /// </summary>
    public interface ILinearPhaseFilter : IFilter
    {
    }
}
