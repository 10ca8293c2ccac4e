// Stand-in for System.Data.SqlServerCe.SqlCeDataAdapter (SQL Server Compact): fills data sets and tables,
// and their schema (keys, auto-increment, lengths), from its select command through a SQLite data adapter.
// FillSchema also gives each column of a base table its default (SQLite's adapter leaves it unset), the
// literal read from pragma_table_info and converted to the column's type; a default that is an expression
// such as GETDATE() has no fixed value and stays DBNull.
using System.ComponentModel;
using System.Data.SQLite;
using System.Globalization;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Derives only from Component, unlike the real SqlCeDataAdapter, which derives from
    /// DbDataAdapter. So this stub has no Update method and no insert, update or delete commands,
    /// and it cannot be passed where a DbDataAdapter or IDataAdapter is expected.
    /// </summary>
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
            return Run(adapter =>
            {
                DataTable table = adapter.FillSchema(dataTable, schemaType);
                SQLiteConnection connection = SelectCommand.Command.Connection;
                bool wasClosed = connection.State == ConnectionState.Closed;
                if (wasClosed)
                {
                    connection.Open();
                }
                try
                {
                    DataTable schema;
                    using (SQLiteDataReader reader = SelectCommand.Command.ExecuteReader(CommandBehavior.KeyInfo | CommandBehavior.SchemaOnly))
                    {
                        schema = reader.GetSchemaTable();
                    }
                    foreach (DataRow row in schema.Rows)
                    {
                        using (var pragma = new SQLiteCommand("SELECT dflt_value FROM pragma_table_info(@table) WHERE name = @column", connection))
                        {
                            pragma.Parameters.AddWithValue("@table", row["BaseTableName"]);
                            pragma.Parameters.AddWithValue("@column", row["BaseColumnName"]);
                            DataColumn column = table.Columns[(string)row["ColumnName"]];
                            if (column != null && pragma.ExecuteScalar() is string literal)
                            {
                                column.DefaultValue = ToValue(literal, column.DataType);
                            }
                        }
                    }
                }
                finally
                {
                    if (wasClosed)
                    {
                        connection.Close();
                    }
                }
                return table;
            });
        }

        private static object ToValue(string literal, Type type)
        {
            literal = literal.Trim();
            while (literal.Length > 1 && literal[0] == '(' && literal[literal.Length - 1] == ')')
            {
                literal = literal.Substring(1, literal.Length - 2).Trim();
            }
            if (literal.Length > 1 && literal[0] == '\'' && literal[literal.Length - 1] == '\'')
            {
                literal = literal.Substring(1, literal.Length - 2).Replace("''", "'");
            }
            else if (literal.Equals("NULL", StringComparison.OrdinalIgnoreCase))
            {
                return DBNull.Value;
            }
            try
            {
                return type == typeof(bool)
                    ? Convert.ToDecimal(literal, CultureInfo.InvariantCulture) != 0
                    : Convert.ChangeType(literal, type, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return DBNull.Value;
            }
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
