/*
 * Base wrapper around a sensor database Sensor. Getters return fallback values when no sensor is
 * held: an empty string, -1, or the UNKNOWN enum. Setters write straight through without that null
 * check. Each access takes the shared API lock and logs the call. Derived sensor wrappers reach
 * their specific library type by casting apiSensor.
 */
using Hbm.Api.Common.Enums;
using Hbm.Api.SensorDB;
using Hbm.Api.SensorDB.Entities;
using Hbm.Api.SensorDB.Entities.Sensors;
using Perception.CommonApi.APIWrapper;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.CommonApi.APIWrapper.Interfaces.Enums;
using Perception.Win32;
using Perception.Win32.Helpers;

namespace Perception.CommonApi.APIWrapper
{
    internal class WSensor : ISensor
    {
        Sensor m_Sensor;

        /// <summary>
        /// The private parameterless constructor forces outside code and subclasses to supply a
        /// Sensor through the other constructor.
        /// </summary>
        private WSensor() { }

        public WSensor(Sensor sensor)
        {
            m_Sensor = sensor;
        }

        public string ModelName
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    if (null == m_Sensor)
                    {
                        return string.Empty;
                    }

                    var value = m_Sensor.ModelName;
                    Logger.LogAPICall("GET: Sensor.ModelName = ", value);
                    return value;
                }
            }
        }

        public int SensorID
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    if (null == m_Sensor)
                    {
                        // -1 serves as the "no sensor" marker for the ID.
                        return -1;
                    }

                    var value = m_Sensor.SensorID;
                    Logger.LogAPICall("GET: Sensor.SensorID = ", value);
                    return value;
                }
            }
        }

        public ESensorType SensorType
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    if (m_Sensor == null)
                        return ESensorType.CommonApi_END_UNKNOWN;
                    Hbm.Api.SensorDB.Enums.SensorType sensorType = m_Sensor.SensorType;
                    Logger.LogAPICall("GET: Sensor.SensorType = ", sensorType);
                    // The cast converts by numeric value, so ESensorType must mirror the library's
                    // sensor type enum.
                    return (ESensorType)sensorType;
                }
            }
            // Unlike the getter, the setter does not check for a null sensor before writing.
            set
            {
                using (APILockingHelper.Lock)
                {
                    m_Sensor.SensorType = (Hbm.Api.SensorDB.Enums.SensorType)value;
                    Logger.LogAPICall("SET: Sensor.SensorType = ", value);
                }
            }
        }

        public string ScalingUnit
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    if (null == m_Sensor)
                    {
                        return string.Empty;
                    }

                    // The unit is read from the sensor's Scaling object, not from the sensor
                    // itself.
                    string name = m_Sensor.Scaling.EngineeringUnit;
                    Logger.LogAPICall("GET: Sensor.Scaling.EngineeringUnit = ", name);
                    return name;
                }
            }
            set
            {
                using (APILockingHelper.Lock)
                {
                    m_Sensor.Scaling.EngineeringUnit = value;
                    Logger.LogAPICall("SET: Sensor.Scaling.EngineeringUnit = ", value);
                }
            }
        }

        public string UniqueName
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    if (null == m_Sensor)
                    {
                        return string.Empty;
                    }
                    var value = m_Sensor.UniqueName;
                    Logger.LogAPICall("GET: Sensor.UniqueName = ", value);
                    return value;
                }
            }
            set
            {
                using (APILockingHelper.Lock)
                {
                    m_Sensor.UniqueName = value;
                    Logger.LogAPICall("SET: Sensor.UniqueName = ", value);
                }
            }
        }

        /// <summary>
        /// This is the raw library sensor that subclasses cast to their own types and read Scaling
        /// from.
        /// </summary>
        public Sensor apiSensor
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    return m_Sensor;
                }
            }
        }
    }
}
