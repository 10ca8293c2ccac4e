namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// A Butterworth FIR low-pass filter
    /// </summary>
    public interface IButterworthFirFilter : IFilter
    {
    }
}
