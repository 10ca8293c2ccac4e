namespace Perception.SensorManagement
{
    /// <summary>
    /// A sensor on a current input (a current clamp or shunt).
    /// </summary>
    public class CurrentSensor : Sensor
    {
        internal CurrentSensor(SensorGroup group, string name)
            : base(group, name)
        {
        }
    }
}
