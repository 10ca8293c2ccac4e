namespace Perception.SensorManagement
{
    using System;

    /// <summary>
    /// A sensor of a sensor database.
    /// </summary>
    public interface ISensor
    {
        /// <summary>The name that identifies the sensor: its group path and name joined by SensorManager.SENSORNAMEPARTSPLITTER.</summary>
        string UniqueName { get; }

        /// <summary>The group the sensor is in.</summary>
        SensorGroup Group { get; }

        SensorStatus Status { get; }

        /// <summary>True for one particular (linearized, calibrated) sensor; false for a sensor type.</summary>
        bool UniqueSensor { get; }

        /// <summary>The date of the last calibration; DateTime.MinValue when none is known.</summary>
        DateTime CalibrationDate { get; }

        /// <summary>The date the calibration expires; DateTime.MinValue when it does not.</summary>
        DateTime CalibrationExpiration { get; }
    }
}
