// Stand-in for System.Data.SqlServerCe.SqlCeDataAdapter (SQL Server Compact): fills data sets and tables,
// and their schema (keys, auto-increment, lengths), from its select command through a SQLite data adapter.
using System.ComponentModel;
using System.Data.SQLite;

namespace System.Data.SqlServerCe
{
    public class SqlCeDataAdapter : Component
    {
        public SqlCeDataAdapter()
        {
        }

        public SqlCeDataAdapter(string selectCommandText, SqlCeConnection selectConnection)
        {
            SelectCommand = new SqlCeCommand(selectCommandText, selectConnection);
        }

        public SqlCeCommand SelectCommand { get; set; }

        public MissingSchemaAction MissingSchemaAction { get; set; } = MissingSchemaAction.Add;

        public int Fill(DataSet dataSet, string srcTable)
        {
            return Run(adapter => adapter.Fill(dataSet, srcTable));
        }

        public int Fill(DataTable dataTable)
        {
            return Run(adapter => adapter.Fill(dataTable));
        }

        public DataTable FillSchema(DataTable dataTable, SchemaType schemaType)
        {
            return Run(adapter => adapter.FillSchema(dataTable, schemaType));
        }

        private T Run<T>(Func<SQLiteDataAdapter, T> action)
        {
            using (var adapter = new SQLiteDataAdapter(SelectCommand.Command) { MissingSchemaAction = MissingSchemaAction })
            {
                return SqlCeException.Run(() => action(adapter));
            }
        }
    }
}
