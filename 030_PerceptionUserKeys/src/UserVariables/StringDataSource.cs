/*
 * A text user variable of a pool, the string counterpart of the numeric source: Value never holds
 * null, and every set raises the base's data-changed notice.
 */
using RecordingInterface;

namespace Perception.UserVariables
{
    /// <summary>A text pool variable.</summary>
    public class StringDataSource : UserDataSource
    {
        private string m_Value = string.Empty;

        internal StringDataSource(string poolName, string name, bool hidden)
            : base(poolName, name, hidden)
        {
        }

        public string Value
        {
            get { return m_Value; }
            set
            {
                // Null becomes empty text, so RawValue never returns null. The notice fires even
                // when the text is unchanged.
                m_Value = value ?? string.Empty;
                RaiseDataChanged();
            }
        }

        public override DataSourceDataType DataType
        {
            get { return DataSourceDataType.String; }
        }

        protected override object RawValue
        {
            get { return m_Value; }
        }
    }
}
