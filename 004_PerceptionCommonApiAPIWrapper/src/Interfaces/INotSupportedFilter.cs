namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// A filter the wrapper does not support
    /// </summary>
    public interface INotSupportedFilter : IFilter
    {
    }
}
