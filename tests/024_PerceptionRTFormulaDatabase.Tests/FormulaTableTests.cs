/*
 * Checks the real-time formula table that the shared engine fixture fills for its mainframe. The
 * first test checks that the table is rebuilt from the engine's lines whenever the mainframes are
 * refreshed or reconnected, with matching mainframe events. The second covers how each written
 * line deploys or reports its error, including a cyclic dependency. The third checks that the
 * function catalogue refuses every function called without its arguments, and the last that
 * setting a scalar value rewrites a constant formula.
 */
using System.Collections.Generic;
using System.Linq;
using Perception.Common;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.Interfaces.RTFormulas;
using Perception.RTFormulaDatabase.Functions;
using Xunit;

namespace Perception.RTFormulaDatabase.Tests
{
    [Collection("Engine")]
    public class FormulaTableTests
    {
        /// <summary>
        /// Engine fixture of the xUnit "Engine" collection: every test class in that collection
        /// gets the same instance, and their tests run one after another, so each test refills the
        /// table through Fill before using it.
        /// </summary>
        readonly Engine E;

        public FormulaTableTests(Engine engine)
        {
            E = engine;
        }

        /// <summary>
        /// Single throws unless the line has exactly one error, so every use also asserts that the
        /// named line reports one problem and no more.
        /// </summary>
        static ErrorInfo Error(RTFormulas table, string name) => table[name].ErrorInfos.GetErrors().Single();

        [Fact]
        public void Table_FollowsTheMainframeAndIsFilledFromTheEngineLines()
        {
            var table = E.Fill("Speed", "U1 * 3");
            table["Speed"].Units = "rpm";
            var events = new List<string>();
            // Each event is logged as "added" or "removed" plus the mainframe name, so the final
            // assertion checks both their order and which mainframe they concern.
            RTFormulaMainFrameEvent added = mf => events.Add("added " + mf.Name);
            RTFormulaMainFrameEvent removed = mf => events.Add("removed " + mf.Name);
            E.Manager.MainFrameAdded += added;
            E.Manager.MainFrameRemoved += removed;
            try
            {
                // The program refreshes the mainframes: the tables are dropped and built again from the engine.
                UpdatePerformanceManager.FireBeginDeferUpdatesEvent(UpdatePerformanceManager.Action.STATE_CHANGED);
                // While updates are deferred the manager holds no formula tables at all; ending
                // the deferral rebuilds them.
                Assert.Empty(E.Manager.GetFormulas());
                UpdatePerformanceManager.FireEndDeferUpdatesEvent(UpdatePerformanceManager.Action.STATE_CHANGED);
                var rebuilt = E.Table;
                // The rebuilt table is a new object, yet it carries the expression and units set
                // before the refresh, because it is filled again from the engine's lines.
                Assert.NotSame(table, rebuilt);
                Assert.Equal("U1 * 3", rebuilt["Speed"].Expression);
                Assert.Equal("rpm", rebuilt["Speed"].Units);
                Assert.Same(rebuilt, E.Manager.GetRTFormulasFromMainframe(E.MainFrame));

                E.MainFrame.Disconnect();
                Assert.Empty(E.Manager.GetFormulas());
                E.Connect();
                Assert.Single(E.Manager.GetFormulas());
                // One removed/added pair comes from the state-change refresh and a second pair
                // from the disconnect and reconnect.
                Assert.Equal(new[] { "removed SimGEN3i", "added SimGEN3i", "removed SimGEN3i", "added SimGEN3i" }, events);
            }
            finally
            {
                // The handlers are removed in finally so that they do not stay on the shared
                // manager and log events during later tests.
                E.Manager.MainFrameAdded -= added;
                E.Manager.MainFrameRemoved -= removed;
            }
        }

        [Fact]
        public void WrittenLines_DeployOrReportWhatIsWrong()
        {
            // Fill takes name and expression pairs: F1 is valid, the next five lines each carry
            // one kind of fault, and C2 depends on C1.
            var table = E.Fill("F1", "-(U1 - 2) / 4 + @Sqrt(U2)", "Syntax", "1 + * 2", "Undefined", "Nope + 1",
                "Unknown", "@Nofunc(1)", "Count", "@Add(1)", "Unlicensed", "@DQ0Transformation(U1; U2; U3; 1)",
                "C1", "U1", "C2", "C1 * 2");
            var f1 = table["F1"];
            Assert.Empty(f1.ErrorInfos.GetErrors());
            Assert.Equal(CtrlRTFormulaDBResultType.RTFormulaDBResultType_InstantaneousFloatingPointValue, f1.ResultType);
            Assert.Contains("Recorder A", f1.TotalResourceUsage);
            // Deployment still succeeds while ParseError is set: the lines with errors do not stop
            // the valid ones from deploying.
            Assert.Equal(CtrlRTFormulaDBResult.ok, table.DeploymentStatus);
            Assert.True(table.ParseError);

            Assert.Equal(ErrorType.SyntaxError, Error(table, "Syntax").ErrorType);
            Assert.Equal(ErrorType.InvalidParameter, Error(table, "Undefined").ErrorType);
            Assert.Equal(ErrorType.UnknownFunction, Error(table, "Unknown").ErrorType);
            Assert.Equal(ErrorType.WrongArgument, Error(table, "Count").ErrorType);
            // An unlicensed function is reported as unknown, in the same way as a name that does
            // not exist; the catalogue test below finds DQ0Transformation missing.
            Assert.Equal(ErrorType.UnknownFunction, Error(table, "Unlicensed").ErrorType);

            // Closing the cycle: both formulas deploy, and the engine refuses them.
            table["C1"].Expression = "C2 + 1";
            // C1 now depends on C2, which depends on C1, so the table reports a cyclic dependency
            // and C1 gets an error saying so.
            Assert.Equal(CtrlRTFormulaDBResult.cyclicDependency, table.DeploymentStatus);
            Assert.Equal("Cyclic dependency found", Error(table, "C1").ErrorMessage);
        }

        [Fact]
        public void Catalogue_HoldsTheLicensedStandardFunctionsThatCheckTheirOperands()
        {
            var infos = RTFunctionInfos.Instance;
            Assert.True(infos.Count() > 60);
            Assert.True(infos.IsStandardPerceptionFunction(infos["cosine"]));
            // Unlicensed transformations are not in the catalogue, so looking them up returns
            // null.
            Assert.Null(infos["DQ0Transformation"]);
            Assert.Null(infos["SpaceVectorTransformation"]);

            // Each function called without its arguments is refused with an error on its line.
            var names = infos.Where(i => i.MinimumParameterCount > 0).Select(i => i.Name).ToList();
            var table = E.Fill();
            // The new lines are inserted starting at index 1, so function i sits at table[i + 1].
            table.Insert(1, names.Count);
            // Start and End bracket the whole batch, and the errors are checked only after
            // EndFormulaUpdate.
            table.StartFormulaUpdate();
            for (int i = 0; i < names.Count; i++)
            {
                table[i + 1].Name = "N" + i;
                table[i + 1].Expression = "@" + names[i] + "()";
            }
            table.EndFormulaUpdate();
            for (int i = 0; i < names.Count; i++)
                Assert.True(table[i + 1].ErrorInfos.ContainsError(), names[i]);
        }

        [Fact]
        public void SetScalarValue_ChangesAConstantFormula()
        {
            var table = E.Fill("K", "5", "F", "U1 * K");
            ((IFormulas)table).GetFormulaByName("K").SetScalarValue(7.5);
            Assert.Equal(7.5, double.Parse(table["K"].Expression));
            // F still uses K without errors after K's value changes.
            Assert.Empty(table["F"].ErrorInfos.GetErrors());
            Assert.Null(((IFormulas)table).GetFormulaByName("F", 1));
        }
    }
}
