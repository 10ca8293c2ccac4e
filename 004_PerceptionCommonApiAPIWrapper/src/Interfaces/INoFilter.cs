namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// No filter is applied
    /// </summary>
    public interface INoFilter : IFilter
    {
    }
}
