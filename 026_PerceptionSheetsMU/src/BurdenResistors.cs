using System.Collections.Generic;

namespace Perception.Sheets.MU
{
    /// <summary>
    /// The burden resistors offered for the GN610 current input, smallest resistance first.
    /// </summary>
    public class BurdenResistors
    {
        private readonly List<BurdenResistor> _resistors = new List<BurdenResistor>
        {
            new BurdenResistor("HBR 1 Ohm", 1.0, 4.0, 0.01, 2.0, 0.005, 0.01),
            new BurdenResistor("HBR 2.5 Ohm", 2.5, 4.0, 0.01, 2.0, 0.005, 0.01),
            new BurdenResistor("HBR 5 Ohm", 5.0, 2.0, 0.01, 2.0, 0.005, 0.01),
            new BurdenResistor("HBR 10 Ohm", 10.0, 2.0, 0.01, 2.0, 0.005, 0.01),
        };

        public List<BurdenResistor> Resistors
        {
            get { return _resistors; }
        }
    }
}
