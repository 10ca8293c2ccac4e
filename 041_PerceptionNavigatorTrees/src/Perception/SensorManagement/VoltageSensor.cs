namespace Perception.SensorManagement
{
    /// <summary>
    /// A sensor on a voltage input: a plain voltage measurement, a load cell, or a device that gives a
    /// voltage for a current.
    /// </summary>
    public class VoltageSensor : Sensor
    {
        public enum VoltageSensorType
        {
            GenericVoltageMeasurement,
            LoadCellCurrent,
            LoadCellPower,
            LoadCellVoltage,
            ThermocoupleDeviceCurrent,
        }

        internal VoltageSensor(SensorGroup group, string name, VoltageSensorType subType)
            : base(group, name)
        {
            VoltageSensorSubType = subType;
        }

        public VoltageSensorType VoltageSensorSubType { get; }
    }
}
