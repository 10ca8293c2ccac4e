/*
 * Exercises three shared parts of the formula database. First, the FormulaDB singleton's one-based
 * formula list, with insert, delete, renumbering and LinesChanged events. Second, ErrorInfos
 * copying, merging and status checks that exclude one error type. Third, the DataSourceStatistics
 * singleton's CSV dump. Both singletons are shared across tests, so each test clears or resets
 * them before use.
 */
using System.IO;
using System.Linq;
using Perception.FormulaDatabase.Support;
using Xunit;

namespace Perception.FormulaDatabase.Tests
{
    public class FormulaDatabaseTests
    {
        /// <summary>The post-processing list edited as 021 does: markers, a region inserted between them, lines deleted.</summary>
        [Fact]
        public void Formulas_InsertAndDeleteRenumberTheOneBasedLines()
        {
            var formulas = FormulaDB.Instance.Formulas;
            int changes = 0;
            formulas.LinesChanged += (s, e) => changes++;
            // While events are suppressed, nothing fires. The count is still 0 after
            // SupressEvents(false), so suppressed changes are not replayed afterwards.
            formulas.SupressEvents(true);
            formulas.Clear();
            formulas.Insert(1, 2);
            formulas[1].Expression = "#region start";
            formulas[2].Expression = "#region end";
            formulas.Insert(2, 3);
            for (int i = 2; i <= 4; i++)
                formulas[i].Name = "F" + i;
            formulas.SupressEvents(false);
            Assert.Equal(0, changes);

            Assert.Equal(5, formulas.Count);
            Assert.Equal("#region end", formulas[5].Expression);
            Assert.Equal(Enumerable.Range(1, 5), formulas.Select(f => f.LineNumber));
            // Indexing is one-based, and an index outside 1..Count returns null instead of
            // throwing.
            Assert.Null(formulas[0]);
            Assert.Null(formulas[6]);

            formulas.Delete(2, 2);
            Assert.Equal(new[] { "", "F4", "" }, formulas.Select(f => f.Name));
            Assert.Equal(2, formulas[2].LineNumber);
            Assert.True(changes > 0);
        }

        [Fact]
        public void ErrorInfos_MergeOnceAndExcludeOneType()
        {
            var a = new ErrorInfos();
            var b = new ErrorInfos();
            int fired = 0;
            a.ErrorInfosChanged += () => fired++;
            b.SetErrorNoEvent(ErrorStatus.Error, ErrorType.DetectCyclic, "cycle");
            b.SetErrorNoEvent(ErrorStatus.WARNING, ErrorType.FUNCTION_PARAMETER_ADJUSTED, "adjusted");
            // The copy with NoEvent fires nothing. SetErrors then fires exactly once, even though
            // it sets the same errors again.
            a.SetErrorsNoEvent(b, true);
            a.SetErrors(b);
            Assert.Equal(1, fired);
            Assert.True(a.IsEqual(b.GetErrors()));
            Assert.True(a.ContainsError());
            Assert.True(a.ContainsWarning());
            // The test expects false because the only Error-level entry is DetectCyclic, which is
            // excluded, and the warning is below Error. After the Fatal entry is added the result
            // is true, so Fatal counts as at least Error.
            Assert.False(a.ContainsErrorStatusExclude(ErrorStatus.Error, ErrorType.DetectCyclic));

            a.SetErrorNoEvent(ErrorStatus.Fatal, ErrorType.WrongArgument, "count");
            Assert.True(a.ContainsErrorStatusExclude(ErrorStatus.Error, ErrorType.DetectCyclic));
            // Clearing the Fatal entry restores false, and the fired count stays at 1, so
            // ClearErrors raised no event here.
            a.ClearErrors(ErrorStatus.Fatal, ErrorType.WrongArgument);
            Assert.False(a.ContainsErrorStatusExclude(ErrorStatus.Error, ErrorType.DetectCyclic));
            Assert.Equal(1, fired);
        }

        [Fact]
        public void DataSourceStatistics_DumpsTheFileSinceReset()
        {
            // The path contains a space and quotes. The dump wraps the field in quotes and doubles
            // each inner quote, CSV style.
            DataSourceStatistics.Instance.Reset("C:\\data\\run \"1\".pvwb");
            var writer = new StringWriter();
            DataSourceStatistics.Instance.Dump(writer);
            var lines = writer.ToString().Split(new[] { writer.NewLine }, System.StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal("File,Started,Seconds", lines[0]);
            Assert.StartsWith("\"C:\\data\\run \"\"1\"\".pvwb\",", lines[1]);
        }
    }
}
