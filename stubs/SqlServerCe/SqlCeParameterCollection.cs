// Stand-in for System.Data.SqlServerCe.SqlCeParameterCollection (SQL Server Compact): the named parameters
// of a command, handed on to the SQLite command's parameters.
using System.Data.SQLite;

namespace System.Data.SqlServerCe
{
    public class SqlCeParameterCollection
    {
        private readonly SQLiteParameterCollection m_Parameters;

        internal SqlCeParameterCollection(SQLiteParameterCollection parameters)
        {
            m_Parameters = parameters;
        }

        public void AddWithValue(string parameterName, object value)
        {
            m_Parameters.AddWithValue(parameterName, value);
        }
    }
}
