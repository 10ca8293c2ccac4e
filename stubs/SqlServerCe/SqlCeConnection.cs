// Stand-in for System.Data.SqlServerCe.SqlCeConnection (SQL Server Compact): the database file is a SQLite
// database, opened through System.Data.SQLite. "Data Source=<file>" may begin with |DataDirectory|, which is
// replaced by the AppDomain's "DataDirectory" value or, when none is set, by the application's base folder.
// Opening a file that does not exist fails and creates nothing, as SQL Server Compact does.
using System.Data.Common;
using System.Data.SQLite;
using System.IO;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection
    {
        private const string DATA_DIRECTORY = "|DataDirectory|";

        internal readonly SQLiteConnection Connection;

        private readonly string m_FileName;

        public SqlCeConnection(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            m_FileName = ExpandDataDirectory((string)builder["Data Source"]);
            Connection = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = m_FileName, FailIfMissing = true }.ToString());
            // An IDENTITY column becomes SQLite's INTEGER PRIMARY KEY (SqlCeCommand); it reads as Int32, as an INT does.
            Connection.Flags |= SQLiteConnectionFlags.UseConnectionTypes;
            Connection.AddTypeMapping("INTEGER", DbType.Int32, false);
        }

        public ConnectionState State => Connection.State;

        public void Open()
        {
            if (!File.Exists(m_FileName))
            {
                throw new SqlCeException("The database file cannot be found. Check the path to the database. [ Data Source = " + m_FileName + " ]", null);
            }
            SqlCeException.Run(() => { Connection.Open(); return 0; });
        }

        public void Close()
        {
            Connection.Close();
        }

        public SqlCeCommand CreateCommand()
        {
            return new SqlCeCommand(string.Empty, this);
        }

        private static string ExpandDataDirectory(string fileName)
        {
            if (!fileName.StartsWith(DATA_DIRECTORY, StringComparison.OrdinalIgnoreCase))
            {
                return fileName;
            }
            string folder = AppDomain.CurrentDomain.GetData("DataDirectory") as string;
            if (string.IsNullOrEmpty(folder))
            {
                folder = AppDomain.CurrentDomain.BaseDirectory;
            }
            // The rest is appended to the folder, even when it is a full path itself.
            return folder.TrimEnd('/', '\\') + Path.DirectorySeparatorChar + fileName.Substring(DATA_DIRECTORY.Length).TrimStart('/', '\\');
        }
    }
}
