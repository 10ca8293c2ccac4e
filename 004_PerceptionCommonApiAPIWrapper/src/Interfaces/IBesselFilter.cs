namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// A Bessel low-pass filter
    /// </summary>
    public interface IBesselFilter : IFilter
    {
    }
}
