namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Represents a signal (physical quantity arising from a sensor)
    /// </summary>
    public interface ISignal
    {
        /// <summary>
        /// detect the Y Unit of the (derived) signal
        /// </summary>
        string YUnit { get; }

        /// <summary>
        /// sets the samplerate or gets the actual used samplerate for the measurement
        /// </summary>
        double Samplerate { get; set; }

        /// <summary>
        /// gets the IMeasurementValue instance in which all new measured values are newly added. if not in DAc mode this method returns an empty IMeasurementValues object
        /// </summary>
        /// <returns>the IMeasurementValue instance in which all new measured values are newly added.if not in DAc mode this method returns an empty IMeasurementValues object</returns>
        IMeasurementValues GetValues();

        /// <summary>
        /// signal becomes part of the measurement
        /// </summary>
        void AddToMeasurement();

        /// <summary>
        /// signal does not become part of the measurement anymore.
        /// </summary>
        void RemoveFromMeasurement();

        /// <summary>
        /// IExtended Streaming Modules (e.g. CAN) cannot be used for DAQ, as some DAQ parameters can be changed.
        /// </summary>
        bool IsExcludedFromDaq { get; }
    }
}
