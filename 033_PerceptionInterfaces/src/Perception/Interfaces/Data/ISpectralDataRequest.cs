namespace Perception.Interfaces.Data
{
    using System.Threading.Tasks;

    /// <summary>
    /// A data request of a spectral display, whose spectrum, scale and drawing update in steps.
    /// </summary>
    public interface ISpectralDataRequest : IDataRequest
    {
        Task BackgroundStartAsync();

        Task UpdateSpectrumAsync();

        Task UpdateScaleAsync();

        Task DrawAsync();
    }
}
