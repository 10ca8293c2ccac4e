namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Represents an Analogue InChannel
    /// </summary>
    public interface IAnalogInChannel : IChannel
    {
        /// <summary>
        /// Gets the analog in signal
        /// </summary>
        IAnalogInSignal AnalogInSignal { get; }

        /// <summary>
        /// Gets the analogIn sensor
        /// </summary>
        ISensor AnalogInSensor { get; }
        /// <summary>
        /// Switches the channel sensor type; AnalogInSensor reflects the new sensor afterwards.
        /// </summary>
        void setThermoCoupleSensor();
        void setVoltageSensor();
    }
}
