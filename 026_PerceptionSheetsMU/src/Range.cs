/*
 * Holds a named list of numeric values that share one unit, and a single value paired with its
 * unit; both format a value as the number directly followed by the unit.
 */
namespace Perception.Sheets.MU
{
    public class Range
    {
        private string _name;
        private double[] _values;
        private string _unit;

        public Range(string name)
        {
            _name = name;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public double[] Values
        {
            get { return _values; }
            set { _values = value; }
        }

        public string Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        public int Count
        {
            get
            {
                // Null Values counts as empty, so callers can loop over Count without a null
                // check.
                if (_values == null) return 0;
                return _values.Length;
            }
        }

        public string GetValue(int i)
        {
            // An index outside 0..Count-1, including a negative one, gives an empty string; a
            // value of 10 with unit "V" gives "10V", with the number formatted in the current
            // culture.
            if (i > -1 && i < Count)
            {
                return _values[i].ToString() + _unit;
            }
            return string.Empty;
        }
    }

    public class RangeValue
    {
        private double _value;
        private string _unit;

        public RangeValue(double val, string unit)
        {
            _value = val; _unit = unit;
        }

        public double Value
        {
            get { return _value; }
        }

        public string Unit
        {
            get { return _unit; }
        }

        public override string ToString()
        {
            return _value.ToString() + _unit;
        }
    }
}
