namespace Perception.SensorManagement
{
    /// <summary>
    /// The settings a sensor of the database carries beside its type.
    /// </summary>
    public enum SensorSettingType
    {
        /// <summary>The sensor's own units (e.g. "Nm" for a torque transducer on a voltage input).</summary>
        Custom,

        /// <summary>The signal adaption of a frequency sensor: the timer/counter mode of the input.</summary>
        SignalAdaption,
    }
}
