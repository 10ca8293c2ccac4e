using DbConverter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Windows.Forms;

namespace DatabaseMerging
{
    /// <summary>
    /// Class voor managen van databases, beheert de merge of two databases to merge
    /// Informs via the mergeerror en mergeupdate delegates
    /// </summary>
    class DatabaseMerger
    {
        /// <summary>
        /// delegate aanroep bij een fout foutmelding in message variabele
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="message"></param>
        public delegate void MergeErrorHandler(object sender, string message);

        public event MergeErrorHandler MergeError;

        /// <summary>
        /// delegate aanroep als er een stap in mergeproces gereed is, 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="message"></param>
        public delegate void MergeUpdateHandler(object sender, string message);

        public event MergeUpdateHandler MergeUpdate;

        public delegate void MergeFinishedHandler(object sender, string message);
        public event MergeFinishedHandler MergeFinished;
        /// <summary>
        /// database waartin gemergd wordt
        /// </summary>
        private string m_DatabaseMain = string.Empty;
        /// <summary>
        /// database waaruit gemergd wordt
        /// </summary>
        private string m_MergeDatabase = string.Empty;
        /// <summary>
        /// DatabaseMerger constructor
        /// </summary>
        public DatabaseMerger()
        {
        }
        /// <summary>
        /// Main mergerfunctie welke  
        /// Main database MainDatabase  welke na merge wordt hernoemd naar MainDatabase_merged
        /// MergeDatabase database te mergen met main database
        /// </summary>
        /// <param name="DatabaseMain"></param>
        /// <param name="MergeDatabase"></param>
        public void Merge(string DatabaseMain, string MergeDatabase)
        {
            m_DatabaseMain = DatabaseMain;
            m_MergeDatabase = MergeDatabase;
            int groupindex = -1;
            // copy the main database to a copy with "_merged" added to its name
            string mergedDatabase = this.CopyMainDatabase(this.m_DatabaseMain);
            // CopyMainDatabase returns the target path even when the copy failed, so this test
            // passes for any non-empty path and the merge then runs against a file that may not
            // exist.
            if (!string.IsNullOrEmpty(mergedDatabase.Trim()))
            {
                this.m_DatabaseMain = mergedDatabase;
            }
            // The returned data set is discarded; this call only clears a read-only flag on the
            // copy and reports the load.
            this.LoadDatabase(this.m_DatabaseMain);
            string tempDatabase = this.CopyMergeDatabase(this.m_MergeDatabase);
            if (!string.IsNullOrEmpty(tempDatabase.Trim()))
            {
                this.m_MergeDatabase = tempDatabase;
            }
            DataSet SourceDataSet = null;
            SourceDataSet = this.LoadDatabase(this.m_MergeDatabase);
            // A merge database that could not be loaded ends the merge after its MergeError.
            if (SourceDataSet.Tables["SenPara"] == null)
            {
                return;
            }
            // Algorithme:
            // voor elke groep in bron database
            //    groep aanmaken in doeldatabase en 'nieuwe' groupindex bijhouden
            //    ParentIndex van subgroepen in de bron vervangen door de 'nieuwe' groupindex
            //    doorloop all sensoren in de bron
            //      selecteer de sensoren van de groep
            //      aanmaken in doeldatabase met 'nieuwe' groupindex

            this.MergeNonExistingColumnsInTable(m_DatabaseMain, m_MergeDatabase, "Groups");
            // Columns must exist in the main copy before rows are inserted, because InsertRow
            // names every column of the source table in its INSERT.
            this.MergeNonExistingColumnsInTable(m_DatabaseMain, m_MergeDatabase, "SenPara");

            // Each source group is inserted in ParentIndex order (the load query sorts by it), so
            // a parent is usually inserted before its children and its new number can be written
            // into them before they are reached.
            foreach (DataRow gr in SourceDataSet.Tables["Groups"].Rows)
            {
                // InsertRow returns the identity assigned by the main database, or -1 when the
                // insert or the identity lookup fails; that -1 is then written into children and
                // sensors as well.
                groupindex = this.InsertRow(gr, this.m_DatabaseMain);

                // Only the in-memory copy of the source rows is changed here; children that come
                // later in the loop carry the new number into the main database when they are
                // inserted.
                foreach (DataRow gr2 in SourceDataSet.Tables["Groups"].Rows)
                {
                    // Equals compares boxed values, so this only matches when ParentIndex and
                    // GroupIndex have the same column type; an Int32 never equals an Int64 here.
                    if (gr2["ParentIndex", DataRowVersion.Original].Equals(gr["GroupIndex"]))
                    {
                        gr2["ParentIndex"] = groupindex;
                    }
                }

                // The sensor is matched by its original GroupIndex, as the children above are by
                // their original ParentIndex, because its new number is written into it here.
                foreach (DataRow sr in SourceDataSet.Tables["SenPara"].Rows)
                {
                    if (sr["GroupIndex", DataRowVersion.Original].Equals(gr["GroupIndex"]))
                    {
                        // The sensor is inserted with its new group number, so no row is moved by
                        // TID and a main sensor with the same TID stays in its own group.
                        sr["GroupIndex"] = groupindex;
                        this.InsertRow(sr, this.m_DatabaseMain);
                    }
                }
            }
            // Only the temporary copy is deleted, never a merge database that lay in the temp folder.
            if (!tempDatabase.Equals(MergeDatabase))
            {
                this.DeleteDb(tempDatabase);
            }
            if (this.MergeFinished != null)
            {
                this.MergeFinished(this, " Merging has finished ");
            }
        }

        /// <summary>
        /// Clears the read-only flag first, since File.Delete throws on a read-only file. A missing
        /// file is silently ignored.
        /// </summary>
        private void DeleteDb(string database)
        {
            if (File.Exists(database))
            {
                if ((File.GetAttributes(database) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    File.SetAttributes(database, FileAttributes.Normal);
                }
                File.Delete(database);
            }

        }
        /// <summary>
        /// function which copies the main database to a file
        /// with "_merged" added to its name
        /// </summary>
        /// <returns></returns>
        private string CopyMainDatabase(string mainDatabase)
        {
            bool error = false;
            // get the directory where the main database is located
            string maindir = Path.GetDirectoryName(mainDatabase);
            // temporary file name of the main database
            string tempfilename = Path.GetFileNameWithoutExtension(mainDatabase) + "_merged" + Path.GetExtension(mainDatabase);
            // combine the lot
            string mergedDatabase = Path.Combine(maindir, tempfilename);

            try
            {
                DeleteDb(mergedDatabase);
                File.Copy(mainDatabase, mergedDatabase);
            }
            catch (Exception ex)
            {
                error = true;
                if (this.MergeError != null)
                {
                    this.MergeError(this, ex.Message);
                }
            }
            if (this.MergeUpdate != null && !error)
            {
                this.MergeUpdate(this, " Main database " + mainDatabase + " Copied to " + mergedDatabase);
            }
            return mergedDatabase;
        }
        /// <summary>
        /// copies mergedatabase to the current temp-folder
        /// </summary>
        /// <param name="mergeDatabase"></param>
        /// <returns></returns>
        private string CopyMergeDatabase(string mergeDatabase)
        {
            bool error = false;
            // combine temppath with databasename
            string databaseToMerge = Path.Combine(Path.GetTempPath(), Path.GetFileName(mergeDatabase));
            if (mergeDatabase.Equals(databaseToMerge))
            {
                return mergeDatabase;
            }
            try
            {
                DeleteDb(databaseToMerge);
                File.Copy(mergeDatabase, databaseToMerge);

            }
            catch (Exception ex)
            {
                error = true;
                if (this.MergeError != null)
                {
                    this.MergeError(this, ex.Message);
                }
            }
            if (this.MergeUpdate != null && !error)
            {
                this.MergeUpdate(this, " Merge database " + mergeDatabase + " Copied to " + databaseToMerge);
            }
            return databaseToMerge;
        }
        /// <summary>
        /// Load database tables groups and senpara
        /// </summary>
        /// <param name="database"></param>
        /// <returns></returns>
        private DataSet LoadDatabase(string database)
        {
            bool error = false;
            SqlCeConnection cn = null;
            SqlCeDataAdapter da = new SqlCeDataAdapter();
            DataSet destinationSet = new DataSet();
            string query = "Select * from Groups order by ParentIndex";
            string query2 = "Select * from SenPara";

            try
            {
                // haal readonly flag weg in geval van kopij
                if ((File.GetAttributes(database) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    File.SetAttributes(database, FileAttributes.Normal);
                }
                cn = this.getSQLConnection(database);
                cn.Open();

                SqlCeCommand cmd = new SqlCeCommand(query, cn);
                da.SelectCommand = cmd;
                da.Fill(destinationSet, "Groups");

                da.SelectCommand.CommandText = query2;
                da.Fill(destinationSet, "SenPara");

            }
            catch (Exception ex)
            {
                error = true;
                if (this.MergeError != null)
                {
                    this.MergeError(this, ex.Message);
                }
            }
            finally
            {
                if (cn != null)
                {
                    cn.Close();
                }
                da.Dispose();
                if (this.MergeUpdate != null && !error)
                {
                    this.MergeUpdate(this, " Database " + database +" loaded ");
                }
            }
            return destinationSet;
        }
        /// <summary>
        /// get a new sqlce database connection from the database's full path
        /// </summary>
        /// <param name="database"></param>
        /// <returns></returns>
        private SqlCeConnection getSQLConnection(string database)
        {
            string conn = "Data Source=" + database;
            return new SqlCeConnection(conn);
        }
        /// <summary>
        /// returns the group name unchanged
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        private string DoUniqueNamingTest_Group(string groupName)
        {
            return groupName;
        }
        /// <summary>
        /// returns the sensor name unchanged
        /// </summary>
        /// <param name="sensorName"></param>
        /// <returns></returns>
        private string DoUniqueNamingTest_Sensor(string sensorName)
        {
            return sensorName;
        }
        /// <summary>
        /// insert datarow in database
        /// </summary>
        /// <param name="row"></param>
        /// <param name="database"></param>
        private int InsertRow(DataRow row, string database)
        {
            bool error = false;
            int groupindex = -1;
            SqlCeConnection connection = this.getSQLConnection(database);
            connection.Open();

            string columns = this.ListColumns(row.Table, string.Empty);
            string columns_param = this.ListColumns(row.Table, "@");
            // The parameter names come from the same column list as the value array, so position i
            // in both arrays refers to the same column.
            string[] arrColumns_param = columns_param.Split(',');

            object[] objs = ListValues(row);
            string sql = "INSERT INTO [" + row.Table.TableName + "] (" + columns + ")  VALUES(" + columns_param + ")";

            using (SqlCeCommand command = new SqlCeCommand(sql, connection))
            {
                try
                {
                    for (int i = 0; i < arrColumns_param.Length; i++)
                    {
                        command.Parameters.AddWithValue(arrColumns_param[i].Trim(), objs[i]);
                    }
                    command.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    error = true;
                    if (this.MergeError != null)
                    {
                        this.MergeError(this, ex.Message);
                    }
                }
            }
            // The identity is read on the same open connection as the insert, since @@IDENTITY is
            // per connection.
            if (row.Table.TableName.Equals("Groups"))
            {
                groupindex = this.GetIdentity(connection, database);
            }
            if (this.MergeUpdate != null && !error)
            {
                if (row.Table.TableName.ToLower().Equals("groups"))
                {
                    this.MergeUpdate(this, " group with name " + row["Name"]?.ToString() + " inserted "); 
                }
                if (row.Table.TableName.ToLower().Equals("senpara"))
                {
                    this.MergeUpdate(this, " sensor with name " + row["Description"]?.ToString() + " inserted "); 
                }
            }
            connection.Close();
            return groupindex;
        }
        /// <summary>
        /// adds the columns of a table in the merge database that are missing
        /// in the same table of the main database
        /// returns a description of each added column
        /// </summary>
        private List<string> MergeNonExistingColumnsInTable(string curDatabaseLocation, string newDatabaseLocation, string tableName)
        {
            if (string.IsNullOrWhiteSpace(curDatabaseLocation) ||
                    string.IsNullOrWhiteSpace(newDatabaseLocation) ||
                    string.IsNullOrWhiteSpace(tableName))
            {
                return new List<string>();
            }
           
            var columnsInCache = new List<string>();

            var newColumns = new List<string>();

            // Open the current empty database
            var curConnection = new System.Data.SqlServerCe.SqlCeConnection("Data Source=" + curDatabaseLocation);

                // Get structure from empty database
                var curQuery = "SELECT TOP 1 * FROM " + tableName;
                var curDataTable = new DataTable();
                var curAdapter = new System.Data.SqlServerCe.SqlCeDataAdapter(curQuery, curConnection);
                curAdapter.Fill(curDataTable);

                // Save columns to list of strings

                foreach (System.Data.DataColumn dataColumn in curDataTable.Columns)
                {
                     columnsInCache.Add(dataColumn.ColumnName);
                }

            // Open the current, newer database
            var mergeConnection = new System.Data.SqlServerCe.SqlCeConnection("Data Source=" + newDatabaseLocation);

            // Get structure from merge database
            var mergeDataTable = new DataTable();
            var mergeAdapter = new System.Data.SqlServerCe.SqlCeDataAdapter(curQuery, mergeConnection);
            // AddWithKey together with FillSchema loads AutoIncrement, MaxLength and DefaultValue,
            // which the type mapping below depends on; the main table only needs its column names.
            mergeAdapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            mergeAdapter.Fill(mergeDataTable);
            mergeAdapter.FillSchema(mergeDataTable, SchemaType.Mapped);

            // Add columns
            foreach (System.Data.DataColumn dataColumn in mergeDataTable.Columns)
            {
                if (!columnsInCache.Contains(dataColumn.ColumnName))
                {
                    // Track new columns
                    newColumns.Add("Table '" + tableName + "': Added column '" + dataColumn.ColumnName + "'.");

                    // Create a column
                    var sql = "ALTER TABLE " + tableName + " ADD " + dataColumn.ColumnName + " ";

                    // If the column is an integer, is primary key, and auto-increased
                    if (dataColumn.AutoIncrement)
                    {
                        sql += "AUTOINCREMENT";
                    }
                    else
                    {
                        // Columns of a type not listed here are skipped by continue, so they are
                        // neither added nor reported, though they are already listed in
                        // newColumns.
                        switch (dataColumn.DataType.ToString())
                        {
                            case "System.Boolean":
                                sql += "BIT DEFAULT ";
                                if (string.IsNullOrWhiteSpace(dataColumn.DefaultValue.ToString()))
                                {
                                    sql += "0 ";
                                }
                                else
                                {
                                    sql += Convert.ToBoolean(dataColumn.DefaultValue) ? "1 " : "0 ";
                                }
                                break;
                            case "System.Byte":
                                sql += "TINYINT ";
                                break;
                            case "System.Char":
                            case "System.String":
                                sql += "NVARCHAR ";
                                if (dataColumn.MaxLength != -1)
                                {
                                    sql += "(" + dataColumn.MaxLength + ") ";
                                }
                                if (!string.IsNullOrWhiteSpace(dataColumn.DefaultValue.ToString()))
                                {
                                    sql += "DEFAULT " + dataColumn.DefaultValue.ToString();
                                }
                                break;
                            case "System.Int16":
                            case "System.Int32":
                            case "System.SByte":
                            case "System.Int64":
                            case "System.UInt16":
                            case "System.UInt32":
                            case "System.UInt64":
                                sql += "INT ";
                                if (!string.IsNullOrWhiteSpace(dataColumn.DefaultValue.ToString()))
                                {
                                    sql += "DEFAULT " + dataColumn.DefaultValue.ToString();
                                }
                                break;
                            case "System.Double":
                            case "System.Single":
                                sql += "FLOAT ";
                                if (!string.IsNullOrWhiteSpace(dataColumn.DefaultValue.ToString()))
                                {
                                    sql += "DEFAULT " + dataColumn.DefaultValue.ToString();
                                }
                                break;
                            case "System.TimeSpan":
                            case "System.DateTime":
                                sql += "DATETIME ";
                                if (!string.IsNullOrWhiteSpace(dataColumn.DefaultValue.ToString()))
                                {
                                    sql += "DEFAULT " + dataColumn.DefaultValue.ToString();
                                }
                                break;
                            case "System.Byte[]":
                                sql += "IMAGE";
                                break;
                            case "System.Decimal":
                                sql += "NUMERIC (18, 4) ";
                                if (!string.IsNullOrWhiteSpace(dataColumn.DefaultValue.ToString()))
                                {
                                    sql += "DEFAULT " + dataColumn.DefaultValue.ToString();
                                }
                                break;
                            default:
                                continue;
                        }
                    }

                    // Create the column
                    using (var alterCommand = new System.Data.SqlServerCe.SqlCeCommand(sql, curConnection))
                    {
                        // The connection is opened lazily, only once a column actually needs to be
                        // added; the fill above opened and closed it by itself.
                        if (curConnection.State == ConnectionState.Closed)
                        {
                            curConnection.Open();
                        }

                        try
                        {
                            alterCommand.ExecuteScalar();
                            if (this.MergeUpdate != null )
                            {
                                MergeUpdate(this, "a column with name" + dataColumn.ColumnName + " has been added to table with name " + tableName);
                            }
                        }
                        catch (Exception ex)
                        {
                            if(this.MergeError != null)
                            {
                                MergeError(this, ex.Message);
                            }
                        }
                    } // end using
                } // end if
            } // end for each
            // Close connections
            curConnection.Close();
            mergeConnection.Close();
            return newColumns;
        }

        /// <summary>
        /// list all values of a datarow
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private object[] ListValues(DataRow row)
        {
            object[] obj;
            int length_skip;
            if (row.Table.TableName.Equals("Groups"))
            {
                length_skip = 1;
                obj = new object[row.ItemArray.Length - 1];
            }
            else
            {
                length_skip = 0;
                obj = new object[row.ItemArray.Length];
            }
            for (int iCol = length_skip; iCol < row.ItemArray.Length; iCol++)
            {
                obj[iCol - length_skip] = row.ItemArray[iCol];
            }
            return obj;
        }

        /// <summary>
        /// string with propery from sqlce database
        /// </summary>
        /// <returns>string with columns</returns>
        private string ListColumns(DataTable table, string prefix)
        {
            string columns = string.Empty;
            int length_skip;
            if (table.TableName.Equals("Groups"))
            {
                length_skip = 1;
            }
            else
            {
                length_skip = 0;
            }

            for (int iCol = length_skip; iCol < table.Columns.Count; iCol++)
            {
                columns += prefix + table.Columns[iCol].ColumnName;
                if (iCol != table.Columns.Count - 1)
                {
                    columns += ", ";
                }
            }
            return columns;
        }
        /// <summary>
        /// to determine group index after insert of a group
        /// </summary>
        /// <param name="conn"></param>
        /// <returns></returns>
        private int GetIdentity(SqlCeConnection conn, string Database)
        {
            int identity = -1;
            string sql = string.Empty;
            SqlCeCommand sqlCommand = null;
            try
            {
                sqlCommand = conn.CreateCommand();
                sql = "SELECT @@IDENTITY";
                sqlCommand.CommandText = sql;
                identity = Convert.ToInt32(sqlCommand.ExecuteScalar());
            }
            catch (Exception ex)
            {
                if (this.MergeError != null)
                {
                    this.MergeError(this, ex.Message);
                }
            }
            finally
            {
                sqlCommand.Dispose();
            }

            return identity;
        }
    }
}
