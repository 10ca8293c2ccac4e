namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Represents a voltage sensor
    /// </summary>
    public interface IVoltageSensor : ISensor
    {
    }
}
