// Stand-in for the Hbm.Api device library (simulated QuantumX system): the sensor attached to a channel.
using Hbm.Api.SensorDB.Enums;

namespace Hbm.Api.SensorDB.Entities
{
    public abstract class Sensor
    {
        protected Sensor(SensorType type, string modelName, string unit, double min, double max)
        {
            SensorType = type;
            ModelName = modelName;
            UniqueName = modelName;
            Scaling = new Scaling { EngineeringUnit = unit, MinEngineeringRange = min, MaxEngineeringRange = max };
        }

        public string ModelName { get; set; }

        public int SensorID { get; set; }

        public SensorType SensorType { get; set; }

        public string UniqueName { get; set; }

        public Scaling Scaling { get; private set; }

        /// <summary>
        /// The physical value for a simulated wave point between -1 and 1: the middle of the
        /// scaling range plus 40 % of its width times the point.
        /// </summary>
        internal virtual double ValueFor(double wave)
        {
            double mid = (Scaling.MaxEngineeringRange + Scaling.MinEngineeringRange) / 2;
            return mid + 0.4 * (Scaling.MaxEngineeringRange - Scaling.MinEngineeringRange) * wave;
        }
    }
}
