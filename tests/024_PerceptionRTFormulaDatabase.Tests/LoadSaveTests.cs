/*
 * Checks how RTFormulaLoaderSaver saves the engine's formula table to tab-separated text and Excel
 * files and loads it back, including loads from a stream. The tests cover header-driven column
 * mapping, sheets that do not start in the first column, and lines locked by a capability updater.
 * E.Fill seeds the table with name and expression pairs, and Names gives the non-blank names for
 * comparison. Locker is registered on RTFormula, a static point, so each test that uses it
 * unregisters it in a finally block.
 */
using System.IO;
using System.Linq;
using System.Text;
using Perception.ILO;
using Perception.ILO.Engine;
using Xunit;

namespace Perception.RTFormulaDatabase.Tests
{
    [Collection("Engine")]
    public class LoadSaveTests
    {
        readonly Engine E;

        public LoadSaveTests(Engine engine)
        {
            E = engine;
        }

        /// <summary>Formulas whose name starts with L are locked (read-only name and expression), the others keep their default usage (free while idle).</summary>
        class Locker : ICapabilitiesUpdater<RTFormulaCapabilities>
        {
            public void Update(RTFormulaCapabilities item, object sender, ref Capabilities args)
            {
                // Only the Name and Expression items of formulas whose name starts with "L" are
                // changed. Every other item keeps the usage it already had.
                if ((item == RTFormulaCapabilities.RTFormulaCapabilities_Name || item == RTFormulaCapabilities.RTFormulaCapabilities_Expression) && ((RTFormula)sender).Name.StartsWith("L"))
                    args.SettingUsage = CtrlSettingUsage.aquReadOnly;
            }
        }

        /// <summary>
        /// Blank names are skipped so empty table lines do not count.
        /// </summary>
        static string[] Names(RTFormulas table) => table.GetRTFormulas().Select(f => f.Name).Where(n => n != "").ToArray();

        [Fact]
        public void SavedTextAndExcel_LoadBack()
        {
            var locker = new Locker();
            RTFormula.RegisterCapabilitiesUpdater(locker);
            try
            {
                // Fill takes name and expression pairs: F1 is "U1 * 2 + 1" and K is "=5".
                var table = E.Fill("F1", "U1 * 2 + 1", "K", "=5");
                table["F1"].Units = "V";
                table["F1"].StorageEnabled = true;
                string text = Path.GetTempFileName();
                string excel = Path.Combine(Path.GetTempPath(), "RTFormulas.xlsx");
                // The text file includes the publishing columns and the Excel file only the
                // formulas. For that reason units and storage are checked after the text load
                // only.
                Assert.True(RTFormulaLoaderSaver.SaveRTFormulasToFile(text, enumRTFormulasFlag.FormulasAndPublishing, out string error), error);
                Assert.True(RTFormulaLoaderSaver.SaveRTFormulasToExcelFile(excel, enumRTFormulasFlag.OnlyFormulas, out error), error);
                var lines = File.ReadAllLines(text);
                // The header row has 17 tab-separated columns, and the second line names the
                // mainframe section.
                Assert.Equal(17, lines[0].Split('\t').Length);
                Assert.Equal("Mainframe ID:SimGEN3i", lines[1]);

                // Refilling with "Other" means each load must replace the table content, not merge
                // into it.
                E.Fill("Other", "1");
                Assert.True(RTFormulaLoaderSaver.LoadRTFormulasFromFile(text, out error), error);
                Assert.Equal(new[] { "F1", "K" }, Names(table));
                Assert.Equal("V", table["F1"].Units);
                Assert.True(table["F1"].StorageEnabled);

                E.Fill("Other", "1");
                int lineCount = table.Count;
                Assert.True(RTFormulaLoaderSaver.LoadRTFormulasFromExcelFile(excel, out error), error);
                Assert.Equal(new[] { "F1", "K" }, Names(table));
                // Loading from Excel leaves the number of table lines unchanged.
                Assert.Equal(lineCount, table.Count);
                Assert.Equal("=5", table["K"].Expression);
            }
            finally
            {
                RTFormula.UnregisterCapabilitiesUpdater(locker);
            }
        }

        [Fact]
        public void Excel_ASheetStartingInColumnB_LoadsItsLastColumn()
        {
            var table = E.Fill("Old", "1");
            string excel = Path.Combine(Path.GetTempPath(), "RTFormulasColumnB.xlsx");
            var book = new libxl.XmlBook();
            libxl.Sheet sheet = book.addSheet("RTFormulas");
            string[][] rows = { new[] { "Line#", "Name", "Expression", "Unit" }, new[] { "Mainframe ID:SimGEN3i" }, new[] { "1", "F1", "U1 * 2", "V" } };
            for (int row = 0; row < rows.Length; row++)
                for (int col = 0; col < rows[row].Length; col++)
                    sheet.writeStr(row, col + 1, rows[row][col], book.addFormat());
            book.save(excel);

            Assert.True(RTFormulaLoaderSaver.LoadRTFormulasFromExcelFile(excel, out string error), error);
            Assert.Equal("V", table["F1"].Units);
        }

        [Fact]
        public void Load_KeepsTheLockedLinesAndDropsTheirCopiesFromTheFile()
        {
            var locker = new Locker();
            RTFormula.RegisterCapabilitiesUpdater(locker);
            try
            {
                var table = E.Fill("L1", "U2 * 7", "L2", "U3 * 8", "Old", "9");
                // In the file the locked L1 and L2 sit between N1 and N2. The result keeps the
                // table's locked lines first, does not duplicate the file's copies, and drops Old.
                string file = "Line#\tName\tExpression\r\nMainframe ID:SimGEN3i\r\n1\tN1\t11\r\n2\tL1\tU2 * 7\r\n3\tL2\tU3 * 8\r\n4\tN2\t12\r\n";
                Assert.True(Load(file));
                Assert.Equal(new[] { "L1", "L2", "N1", "N2" }, Names(table));
            }
            finally
            {
                RTFormula.UnregisterCapabilitiesUpdater(locker);
            }
        }

        /// <summary>
        /// The header decides the columns (any order, some missing: the missing publishing ones reset);
        /// a section of an unknown mainframe goes to the connected one.
        /// </summary>
        [Fact]
        public void Load_MapsTheHeaderColumnsAndLinksUnknownSections()
        {
            var locker = new Locker();
            RTFormula.RegisterCapabilitiesUpdater(locker);
            try
            {
                var table = E.Fill("Old", "1");
                // The columns come in a different order, and PublishToEtherCAT is absent so it
                // resets to false. Elsewhere is not a connected mainframe, so the line goes to the
                // connected one and replaces Old.
                Assert.True(Load("Line#\tExpression\tName\tStorage\tNumber formatting\r\nMainframe ID:Elsewhere\r\n1\t4\tQ1\ttrue\t0.00\r\n"));
                var q1 = table["Q1"];
                Assert.Equal("4", q1.Expression);
                Assert.True(q1.StorageEnabled);
                Assert.Equal("0.00", q1.NumberFormatting);
                Assert.False(q1.PublishToEtherCAT);
                Assert.Null(table["Old"]);

                // A boolean cell in upper case, as a spreadsheet writes it, is read as well.
                Assert.True(Load("Line#\tName\tExpression\tStorage\tNumber formatting\r\nMainframe ID:SimGEN3i\r\n1\tQ2\t5\tTRUE\t0.0\r\n"));
                Assert.True(table["Q2"].StorageEnabled);
                Assert.Equal("0.0", table["Q2"].NumberFormatting);
            }
            finally
            {
                RTFormula.UnregisterCapabilitiesUpdater(locker);
            }
        }

        /// <summary>
        /// Loads text from a UTF-8 stream into E.Manager and returns only the success flag,
        /// discarding the error text.
        /// </summary>
        bool Load(string text)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(text)))
                return RTFormulaLoaderSaver.LoadRTFormulasFromStream(E.Manager, stream, out _);
        }
    }
}
