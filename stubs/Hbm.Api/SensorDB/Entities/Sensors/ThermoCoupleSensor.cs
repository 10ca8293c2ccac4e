// Stand-in for the Hbm.Api device library (simulated QuantumX system): a thermocouple input.
using Hbm.Api.SensorDB.Enums;

namespace Hbm.Api.SensorDB.Entities.Sensors
{
    public class ThermoCoupleSensor : Sensor
    {
        internal ThermoCoupleSensor(string thermoCoupleType)
            : base(SensorType.ThermoCouple, "Thermocouple", "°C", -200, 1200)
        {
            ThermoCoupleType = thermoCoupleType;
        }

        /// <summary>
        /// The type letter, e.g. "K" or "T".
        /// </summary>
        public string ThermoCoupleType { get; set; }

        /// <summary>
        /// A room temperature of 25 °C swinging by 5 K, given in the scaling unit (°C, °F or K).
        /// </summary>
        internal override double ValueFor(double wave)
        {
            double celsius = 25 + 5 * wave;
            switch (Scaling.EngineeringUnit)
            {
                case "°F":
                    return celsius * 9 / 5 + 32;
                case "K":
                    return celsius + 273.15;
                default:
                    return celsius;
            }
        }
    }
}
