/*
 * Builds sensor database files for the merge tests and runs SQL against them. Create truncates the
 * file and makes both tables from DDL the caller passes in. It then inserts the groups, recording
 * each new identity by name so that child groups and sensors can refer to their group by name.
 * Both Execute overloads bind their values as @p0, @p1, … in the order given, and Read loads a
 * query result into a DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;

namespace DatabaseMerging.Tests
{
    /// <summary>
    /// A small sensor database (tables Groups and SenPara), made through the SqlServerCe stand-in.
    /// </summary>
    internal static class SensorDatabase
    {
        /// <summary>
        /// The identity column starts at 1, so the 0 that Create writes as a root group's
        /// ParentIndex never matches a real group.
        /// </summary>
        public const string GROUPS = "CREATE TABLE Groups (GroupIndex INT IDENTITY(1,1) PRIMARY KEY, ParentIndex INT, Name NVARCHAR(50))";
        public const string SENPARA = "CREATE TABLE SenPara (TID NVARCHAR(32), GroupIndex INT, Description NVARCHAR(50))";

        /// <summary>
        /// Creates the file and its two tables, then inserts the groups (name, parent name or null)
        /// in order and the sensors (TID, group name, description).
        /// </summary>
        public static void Create(string file, string groupsTable, string senparaTable, string[,] groups, string[,] sensors)
        {
            // Truncates any existing file to zero bytes before the connection opens it.
            File.WriteAllBytes(file, new byte[0]);
            var connection = new SqlCeConnection("Data Source=" + file);
            connection.Open();
            Execute(connection, groupsTable);
            Execute(connection, senparaTable);
            var ids = new Dictionary<string, int>();
            for (int i = 0; i < groups.GetLength(0); i++)
            {
                // A parent must come earlier in the array than its children; otherwise this
                // dictionary lookup throws KeyNotFoundException. If two groups share a name, the
                // later one overwrites the earlier entry.
                int parent = groups[i, 1] == null ? 0 : ids[groups[i, 1]];
                Execute(connection, "INSERT INTO Groups (ParentIndex, Name) VALUES (@p0, @p1)", parent, groups[i, 0]);
                // @@IDENTITY gives the last identity value made on this connection, so it has to
                // run right after the insert and on the same connection.
                ids[groups[i, 0]] = Convert.ToInt32(Execute(connection, "SELECT @@IDENTITY"));
            }
            for (int i = 0; i < sensors.GetLength(0); i++)
            {
                // Each sensor's group name must appear in the groups array, or the lookup throws
                // KeyNotFoundException.
                Execute(connection, "INSERT INTO SenPara (TID, GroupIndex, Description) VALUES (@p0, @p1, @p2)", sensors[i, 0], ids[sensors[i, 1]], sensors[i, 2]);
            }
            connection.Close();
        }

        /// <summary>
        /// Returns what ExecuteScalar gives: the first column of the first row, or null when the
        /// statement yields no rows (for example, an INSERT or CREATE).
        /// </summary>
        public static object Execute(SqlCeConnection connection, string sql, params object[] values)
        {
            using (var command = new SqlCeCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Opens a separate connection for one statement that takes no values.
        /// </summary>
        public static void Execute(string file, string sql)
        {
            var connection = new SqlCeConnection("Data Source=" + file);
            connection.Open();
            Execute(connection, sql);
            connection.Close();
        }

        public static DataTable Read(string file, string sql)
        {
            var table = new DataTable();
            // Fill opens and closes the connection itself, which is why no Open call appears here.
            new SqlCeDataAdapter(sql, new SqlCeConnection("Data Source=" + file)).Fill(table);
            return table;
        }
    }
}
