using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// One value of a setpoint: the value of a data provider at the setpoint's time.
    /// </summary>
    public class SetpointSingleValue : IPWSetpointSingleValue
    {
        public SetpointSingleValue(string name, double value, string unit)
        {
            Name = name;
            Value = value;
            Unit = unit ?? string.Empty;
        }

        public string Name { get; }

        public double Value { get; }

        public string Unit { get; }
    }
}
