namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Represents a thermocouple sensor
    /// </summary>
    public interface IThermoCoupleSensor : ISensor
    {
        /// <summary>
        /// Gets or sets the thermocouple type
        /// </summary>
        string ThermoCoupleType { get; set; }
    }
}
