namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// The device picks its clock itself.
    /// </summary>
    public interface IAutoTimeSource : ITimeSource
    {
    }
}
