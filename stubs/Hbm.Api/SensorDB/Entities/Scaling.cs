// Stand-in for the Hbm.Api device library (simulated QuantumX system): unit and range of a sensor.
namespace Hbm.Api.SensorDB.Entities
{
    public class Scaling
    {
        public string EngineeringUnit { get; set; }

        public double MinEngineeringRange { get; set; }

        public double MaxEngineeringRange { get; set; }
    }
}
