namespace Perception.SensorManagement
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A sensor of a sensor database with the settings it carries; VoltageSensor, CurrentSensor and
    /// FrequencySensor are its kinds.
    /// </summary>
    public abstract class Sensor : ISensor
    {
        private readonly Dictionary<SensorSettingType, object> m_Settings = new Dictionary<SensorSettingType, object>();

        protected Sensor(SensorGroup group, string name)
        {
            Group = group;
            Name = name ?? string.Empty;
        }

        public string Name { get; }

        public string UniqueName
        {
            get { return Group == null ? Name : Group.UniqueName + SensorManager.SENSORNAMEPARTSPLITTER + Name; }
        }

        public SensorGroup Group { get; }

        public SensorStatus Status { get; internal set; }

        public bool UniqueSensor { get; internal set; }

        public DateTime CalibrationDate { get; internal set; } = DateTime.MinValue;

        public DateTime CalibrationExpiration { get; internal set; } = DateTime.MinValue;

        /// <summary>
        /// Gives the value of a setting; Value is left as it is when the sensor does not carry the setting.
        /// </summary>
        public void GetSetting(SensorSettingType type, ref object value)
        {
            object setting;
            if (m_Settings.TryGetValue(type, out setting))
            {
                value = setting;
            }
        }

        /// <summary>
        /// Stores a setting read from the database; a kind of sensor turns the text into the setting's type.
        /// </summary>
        internal virtual void SetSetting(SensorSettingType type, string value)
        {
            m_Settings[type] = value;
        }

        protected void StoreSetting(SensorSettingType type, object value)
        {
            m_Settings[type] = value;
        }

        public override string ToString()
        {
            return UniqueName;
        }
    }
}
