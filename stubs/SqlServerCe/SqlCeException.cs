// Stand-in for System.Data.SqlServerCe.SqlCeException (SQL Server Compact): the error of a connection,
// command or adapter of this stand-in; a SQLite error is handed on as its inner exception.
using System.Data.Common;
using System.Data.SQLite;

namespace System.Data.SqlServerCe
{
    public class SqlCeException : DbException
    {
        public SqlCeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        internal static T Run<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (SQLiteException ex)
            {
                throw new SqlCeException(ex.Message, ex);
            }
        }
    }
}
