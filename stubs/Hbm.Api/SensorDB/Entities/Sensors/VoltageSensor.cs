// Stand-in for the Hbm.Api device library (simulated QuantumX system): a +/-10 V voltage input.
using Hbm.Api.SensorDB.Enums;

namespace Hbm.Api.SensorDB.Entities.Sensors
{
    public class VoltageSensor : Sensor
    {
        public VoltageSensor()
            : base(SensorType.Voltage, "Voltage", "V", -10, 10)
        {
        }
    }
}
