/*
 * A numeric user variable of a pool. Its value starts as NaN, and every set of Value raises the
 * base's data-changed notice. Units feeds YUnit, and RawValue hands the base the boxed double.
 */
using RecordingInterface;

namespace Perception.UserVariables
{
    /// <summary>A numeric pool variable with units; NaN while it has no value.</summary>
    public class NumericalDataSource : UserDataSource
    {
        private double m_dValue = double.NaN;
        private string m_Units = string.Empty;

        internal NumericalDataSource(string poolName, string name, bool hidden)
            : base(poolName, name, hidden)
        {
        }

        public double Value
        {
            get { return m_dValue; }
            set
            {
                m_dValue = value;
                // This is raised on every set, also when the new value equals the old one.
                RaiseDataChanged();
            }
        }

        public string Units
        {
            get { return m_Units; }
            // Null is stored as empty text, so YUnit never returns null.
            set { m_Units = value ?? string.Empty; }
        }

        public override string YUnit
        {
            get { return m_Units; }
        }

        public override DataSourceDataType DataType
        {
            get { return DataSourceDataType.Number; }
        }

        protected override object RawValue
        {
            get { return m_dValue; }
        }
    }
}
