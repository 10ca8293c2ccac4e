// Stand-in for System.Data.SqlServerCe.SqlCeCommand (SQL Server Compact): runs its text on SQLite after
// turning the SQL Server Compact forms that SQLite lacks into SQLite's: "SELECT TOP n ..." into
// "SELECT ... LIMIT n", @@IDENTITY into last_insert_rowid() (per connection, as @@IDENTITY is), and an
// integer IDENTITY column into INTEGER PRIMARY KEY AUTOINCREMENT. "ALTER TABLE ... ADD COLUMN", which SQL Server
// Compact does not parse (it takes "ADD name type"), fails as it does there.
using System.Data.SQLite;
using System.Text.RegularExpressions;

namespace System.Data.SqlServerCe
{
    public class SqlCeCommand : IDisposable
    {
        private static readonly Regex s_Top = new Regex(@"^\s*SELECT\s+TOP\s*\(?\s*(\d+)\s*\)?\s+(.*?)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex s_AddColumn = new Regex(@"^\s*ALTER\s+TABLE\s+\S+\s+ADD\s+COLUMN\b", RegexOptions.IgnoreCase);
        private static readonly Regex s_Identity = new Regex(@"\b(INT|INTEGER|BIGINT)\s+IDENTITY\s*(\(\s*\d+\s*,\s*\d+\s*\))?(\s+NOT\s+NULL)?(\s+PRIMARY\s+KEY)?", RegexOptions.IgnoreCase);

        internal readonly SQLiteCommand Command;

        private string m_CommandText;

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            Command = new SQLiteCommand(connection.Connection);
            Parameters = new SqlCeParameterCollection(Command.Parameters);
            CommandText = commandText;
        }

        public string CommandText
        {
            get { return m_CommandText; }
            set
            {
                m_CommandText = value;
                Command.CommandText = ToSQLite(value ?? string.Empty);
            }
        }

        public SqlCeParameterCollection Parameters { get; }

        public int ExecuteNonQuery()
        {
            CheckSyntax();
            return SqlCeException.Run(() => Command.ExecuteNonQuery());
        }

        public object ExecuteScalar()
        {
            CheckSyntax();
            return SqlCeException.Run(() => Command.ExecuteScalar());
        }

        public void Dispose()
        {
            Command.Dispose();
        }

        private void CheckSyntax()
        {
            if (s_AddColumn.IsMatch(m_CommandText ?? string.Empty))
            {
                throw new SqlCeException("There was an error parsing the query. [ Token in error = COLUMN ]", null);
            }
        }

        private static string ToSQLite(string sql)
        {
            sql = Regex.Replace(sql, "@@IDENTITY", "last_insert_rowid()", RegexOptions.IgnoreCase);
            sql = s_Identity.Replace(sql, "INTEGER PRIMARY KEY AUTOINCREMENT");
            Match top = s_Top.Match(sql);
            return top.Success ? "SELECT " + top.Groups[2].Value + " LIMIT " + top.Groups[1].Value : sql;
        }
    }
}
