using Hbm.Api.SensorDB.Entities;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// Represents a sensor
    /// </summary>
    public interface ISensor
    {
        /// <summary>
        /// Gets the model name
        /// </summary>
        string ModelName { get; }

        /// <summary>
        /// Gets the sensor id (unique EF-ID)
        /// </summary>
        int SensorID { get; }

        /// <summary>
        /// Gets or sets the sensor type
        /// </summary>
        ESensorType SensorType { get; set; }

        /// <summary>
        /// Gets or sets the unit of phys the channel values
        /// </summary>
        string ScalingUnit { get; set; }

        /// <summary>
        /// Gets the internal API representation of the Sensor
        /// </summary>
        Sensor apiSensor { get; }

        /// <summary>Gets or sets the unique name of the sensor,
        /// which will be used in the measurement file to distinguish sensors with the same DB-Name</summary>
        string UniqueName { get; set; }
    }
}
