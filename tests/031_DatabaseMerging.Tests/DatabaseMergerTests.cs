/*
 * Checks DatabaseMerger on small sensor databases built in a separate temporary folder for each
 * test. CreateMain writes a main database with two groups and two sensors. Merge runs the merger
 * and records its MergeError messages and MergeFinished text in fields, and Tree reads a
 * database's group hierarchy by name for comparison. The merged result is read from
 * main_merged.sdf beside the main database, and the main database itself is checked to be
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace DatabaseMerging.Tests
{
    /// <summary>
    /// Because the class is IDisposable, xUnit calls Dispose after every test and the temporary
    /// folder is deleted.
    /// </summary>
    public class DatabaseMergerTests : IDisposable
    {
        /// <summary>
        /// A GUID in the folder name gives every test instance its own files.
        /// </summary>
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "DatabaseMergerTests_" + Guid.NewGuid().ToString("N"));
        private readonly List<string> m_Errors = new List<string>();
        /// <summary>
        /// Stays null unless MergeFinished is raised, so null means the merge did not finish.
        /// </summary>
        private string m_Finished;

        public DatabaseMergerTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_Folder, true);
        }

        private string CreateMain()
        {
            string main = Path.Combine(m_Folder, "main.sdf");
            // Main root is a root and Main child hangs under it; sensor M1 is in Main root and M2
            // in Main child.
            SensorDatabase.Create(main, SensorDatabase.GROUPS, SensorDatabase.SENPARA,
                new[,] { { "Main root", null }, { "Main child", "Main root" } },
                new[,] { { "M1", "Main root", "main sensor 1" }, { "M2", "Main child", "main sensor 2" } });
            return main;
        }

        private DatabaseMerger Merge(string main, string merge)
        {
            var merger = new DatabaseMerger();
            // The handlers are attached before Merge is called, and the tests read the fields as
            // soon as it returns.
            merger.MergeError += (sender, message) => m_Errors.Add(message);
            merger.MergeFinished += (sender, message) => m_Finished = message;
            merger.Merge(main, merge);
            return merger;
        }

        /// <summary>Group name to parent name ("" for a root), read from a database's Groups.</summary>
        private static Dictionary<string, string> Tree(string file)
        {
            // Index 0 is given an empty name so that roots, whose ParentIndex is 0, map to "". A
            // ParentIndex with no matching row throws KeyNotFoundException.
            var names = new Dictionary<int, string> { { 0, string.Empty } };
            DataTable groups = SensorDatabase.Read(file, "SELECT * FROM Groups");
            foreach (DataRow row in groups.Rows)
            {
                names[(int)row["GroupIndex"]] = (string)row["Name"];
            }
            // This is a second pass because a child row can come before its parent's row, so all
            // names must be known first. Two groups with the same name would overwrite each other
            // here.
            var tree = new Dictionary<string, string>();
            foreach (DataRow row in groups.Rows)
            {
                tree[(string)row["Name"]] = names[(int)row["ParentIndex"]];
            }
            return tree;
        }

        [Fact]
        public void Merge_AddsMergeGroupsSensorsAndColumnsToMergedCopy()
        {
            string main = CreateMain();
            string merge = Path.Combine(m_Folder, "merge.sdf");
            // Old numbers 1-5 meet main's new identities (3 on): C's old number 3 is A's new one.
            SensorDatabase.Create(merge,
                "CREATE TABLE Groups (GroupIndex INT IDENTITY(1,1) PRIMARY KEY, ParentIndex INT, Name NVARCHAR(50), Visible BIT, Code NVARCHAR(20))",
                "CREATE TABLE SenPara (TID NVARCHAR(32), GroupIndex INT, Description NVARCHAR(50), Gain FLOAT, Amount NUMERIC(18,4), Calibrated DATETIME, Photo IMAGE)",
                new[,] { { "A", null }, { "B", null }, { "C", null }, { "X", "A" }, { "Y", "X" } },
                new[,] { { "S-A", "A", "sensor A" }, { "S-X", "X", "sensor X" }, { "S-Y", "Y", "sensor Y" }, { "M1", "A", "main sensor 1 in A" } });
            // Only X gets Visible and Code values, and only S-X gets the extra sensor columns, so
            // the merged copy can be checked for both filled and empty new columns.
            SensorDatabase.Execute(merge, "UPDATE Groups SET Visible = 1, Code = 'cx' WHERE Name = 'X'");
            SensorDatabase.Execute(merge, "UPDATE SenPara SET Gain = 2.5, Amount = 1.25, Calibrated = '2021-03-04 05:06:07', Photo = X'0102' WHERE TID = 'S-X'");

            Merge(main, merge);

            string merged = Path.Combine(m_Folder, "main_merged.sdf");
            Assert.Empty(m_Errors);
            Assert.NotNull(m_Finished);
            // The test checks that no merge.sdf is left in the system temp folder after merging a
            // database that lives elsewhere.
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "merge.sdf")));
            // Merged groups keep their parent chain under their new indexes, with X under A and Y
            // under X, even though their old numbers collide with main's.
            Assert.Equal(new Dictionary<string, string>
            {
                { "Main root", "" }, { "Main child", "Main root" }, { "A", "" }, { "B", "" }, { "C", "" }, { "X", "A" }, { "Y", "X" },
            }, Tree(merged));
            // A main sensor whose TID the merge database holds too stays in its own group.
            DataTable sensors = SensorDatabase.Read(merged, "SELECT s.TID, g.Name, s.Gain, s.Amount, s.Calibrated, s.Photo FROM SenPara s JOIN Groups g ON g.GroupIndex = s.GroupIndex ORDER BY s.TID, g.Name");
            // Rows are ordered by TID and then by group name, so M1 appears twice, main's in Main
            // root and the merge database's in A, which makes index 4 S-X.
            Assert.Equal(new[] { "M1 A", "M1 Main root", "M2 Main child", "S-A A", "S-X X", "S-Y Y" },
                sensors.Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1]));
            DataRow sx = sensors.Rows[4];
            Assert.Equal(2.5, sx["Gain"]);
            Assert.Equal(1.25m, sx["Amount"]);
            Assert.Equal(new DateTime(2021, 3, 4, 5, 6, 7), sx["Calibrated"]);
            Assert.Equal(new byte[] { 1, 2 }, sx["Photo"]);
            DataTable groups = SensorDatabase.Read(merged, "SELECT Name, Visible, Code FROM Groups WHERE Name IN ('Main root', 'X') ORDER BY Name");
            // Main's groups gain the new columns with Visible false and Code DBNull, while X keeps
            // its merged values.
            Assert.Equal(new object[] { "Main root", false, DBNull.Value }, groups.Rows[0].ItemArray);
            Assert.Equal(new object[] { "X", true, "cx" }, groups.Rows[1].ItemArray);
            // The main database itself is left as it was.
            Assert.Equal(2, Tree(main).Count);
            // Main still has its 2 groups and only 3 columns in Groups.
            Assert.Equal(3, SensorDatabase.Read(main, "SELECT * FROM Groups").Columns.Count);
        }

        [Fact]
        public void Merge_OfDatabaseThatCannotBeLoaded_EndsWithTheError()
        {
            string main = CreateMain();
            string merge = Path.Combine(m_Folder, "noparents.sdf");
            // Groups without ParentIndex: the merge database's groups can't be read in parent order.
            SensorDatabase.Create(merge, "CREATE TABLE Groups (GroupIndex INT IDENTITY(1,1) PRIMARY KEY, Name NVARCHAR(50))", SensorDatabase.SENPARA,
                new string[0, 2], new string[0, 3]);

            Merge(main, merge);

            // A failed load raises MergeError but not MergeFinished, and main_merged.sdf still
            // holds exactly main's tree.
            Assert.NotEmpty(m_Errors);
            Assert.Null(m_Finished);
            Assert.Equal(Tree(main), Tree(Path.Combine(m_Folder, "main_merged.sdf")));
        }

        [Fact]
        public void Merge_OfDatabaseInTempFolder_KeepsTheInputFile()
        {
            string main = CreateMain();
            // Unlike the other merge files, this one lives directly in the system temp folder, so
            // finally deletes it.
            string merge = Path.Combine(Path.GetTempPath(), "DatabaseMergerTests_" + Guid.NewGuid().ToString("N") + ".sdf");
            try
            {
                SensorDatabase.Create(merge, SensorDatabase.GROUPS, SensorDatabase.SENPARA, new[,] { { "T", null } }, new[,] { { "S-T", "T", "sensor T" } });

                Merge(main, merge);

                // The input file still exists after the merge, and its group T is a root in the
                // merged copy.
                Assert.True(File.Exists(merge));
                Assert.Equal("", Tree(Path.Combine(m_Folder, "main_merged.sdf"))["T"]);
            }
            finally
            {
                File.Delete(merge);
            }
        }
    }
}
