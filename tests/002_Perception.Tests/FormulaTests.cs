/*
 * Checks the formulas generated for switchgear tests and how they merge into the formula database.
 * The first group builds an HPHVSetup, calls CreateFormulas and checks the rows by name, text and
 * order. The merge tests fill the shared FormulaDB.Instance, run FormulaHelper.CreateFormulas_HPHV
 * through Host.Answer, which answers the dialog it raises, and then read the database back. Both
 * the database and FormulaHelper._RenameDuplicates are static state, which is why the class sits
 * in the "Sheet" collection, and why the remove-all test sets the flag back to true before it
 * ends.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Perception.FormulaDatabase;
using Xunit;

namespace Perception.Sheets.HPHV.Formulas.Tests
{
    /// <summary>
    /// Formula generation for the switchgear tests and its merge into the formula database.
    /// </summary>
    [Collection("Sheet")]
    public class FormulaTests
    {
        /// <summary>
        /// Builds an OCO test setup with fixed channel names for the current and travel signals;
        /// the tests expect these names back as the expressions of the I1 and Travel input
        /// formulas.
        /// </summary>
        private static HPHVSetup Oco(bool singlePhase, HPHV_SwitchingSequence sequence, HPHV_TimeControlMethod method)
        {
            var setup = new HPHVSetup();
            setup.CommonSetup.TestType = HPHV_MeasurementType.OCO;
            setup.CommonSetup.SinglePhase = singlePhase;
            setup.HPHVSwitchGearOCO.SwitchingSequence = sequence;
            setup.HPHVSwitchGearOCO.TimeControlMethod = method;
            setup.HPHVSwitchGearOCO.I1 = "SimGEN3i.Card_2.I1";
            setup.HPHVSwitchGearOCO.Travel = "SimGEN3i.Card_1.Sync";
            return setup;
        }

        /// <summary>
        /// Maps each named row to its expression and skips unnamed rows, such as the region markers
        /// and description lines; if a name occurs twice, the later row wins.
        /// </summary>
        private static Dictionary<string, string> Named(List<HPHVFormula> rows)
        {
            var named = new Dictionary<string, string>();
            foreach (HPHVFormula f in rows.Where(f => f.Name != string.Empty))
                named[f.Name] = f.Expression;
            return named;
        }

        [Fact]
        public void Oco_ThreePhaseTravel_GivesTheBlocksInOrder()
        {
            var rows = new List<HPHVFormula>();
            Oco(false, HPHV_SwitchingSequence.OCO, HPHV_TimeControlMethod.Travel).CreateFormulas(rows);
            Dictionary<string, string> named = Named(rows);

            // The generated list must have exactly one row before the region start and one row
            // after the region end.
            Assert.Equal("#region Switchgear Formulas", rows[1].Expression);
            Assert.Equal("#endregion Switchgear Formulas", rows[rows.Count - 2].Expression);
            Assert.Contains("three phase \"O-CO sequence\"", rows[2].Expression);
            Assert.Equal("SimGEN3i.Card_2.I1", named["I1"]);
            Assert.Equal("-44.53", named["CS_LevelOpen"]);
            Assert.Equal("1/Formula.Frequency", named["WaveLength"]);
            Assert.Contains("Formula.CS_LevelOpen", named["O1_CSTime"]);
            Assert.Equal("(Formula.O1_I1_Breaking + Formula.O1_I2_Breaking + Formula.O1_I3_Breaking) / 3", named["O1_I_Breaking_Avr"]);
            Assert.Equal("Formula.C_CCTime - Formula.C_ActionTime", named["C_ClosingTime"]);
            Assert.True(named.ContainsKey("O2_I3_ArcingTime"));
            Assert.True(named.ContainsKey("O2_Travel"));
            // The blocks must follow the switching sequence: first opening, then closing, then
            // second opening.
            Assert.True(rows.FindIndex(f => f.Name == "O1_CSTime") < rows.FindIndex(f => f.Name == "C_CCTime"));
            Assert.True(rows.FindIndex(f => f.Name == "C_CCTime") < rows.FindIndex(f => f.Name == "O2_CSTime"));
        }

        [Fact]
        public void Oc_SinglePhaseTrigger_LeavesOutSecondOpenOtherPhasesAndTravel()
        {
            var rows = new List<HPHVFormula>();
            Oco(true, HPHV_SwitchingSequence.OC, HPHV_TimeControlMethod.Trigger).CreateFormulas(rows);
            Dictionary<string, string> named = Named(rows);

            // With the Trigger method, the first opening time comes from the trigger on I1 and not
            // from a signal level, so CS_LevelOpen must not appear.
            Assert.Equal("@TriggerTime(Formula.I1; 1)", named["O1_TriggerTime"]);
            Assert.Equal("Formula.O1_TriggerTime + Formula.CS_OpeningTime", named["O1_CSTime"]);
            // A single-phase O-C test has no second opening, no phases 2 and 3 and no travel
            // formulas.
            Assert.DoesNotContain(named.Keys, n => n.StartsWith("O2_") || n.Contains("I2") || n == "CS_LevelOpen" || n == "O1_Travel");
            Assert.Equal("@IIF(Formula.C_CCTime; \"OC\"; \"O\")", named["TestType"]);
        }

        [Fact]
        public void Oc_OpenCloseSignalsTravel_UsesOnlyFormulasDefinedBefore()
        {
            var rows = new List<HPHVFormula>();
            Oco(false, HPHV_SwitchingSequence.OC, HPHV_TimeControlMethod.OpenCloseSignals).CreateFormulas(rows);
            // Names join the set only after their own row, so any Formula.X reference must name a
            // row above it. For example, O1_CSTime may use O1_TriggerTime only if that row comes
            // first. This lets the list be evaluated from top to bottom.
            var defined = new HashSet<string>();
            foreach (HPHVFormula f in rows)
            {
                foreach (Match used in Regex.Matches(f.Expression, @"Formula\.(\w+)"))
                    Assert.True(defined.Contains(used.Groups[1].Value), f.Name + " uses Formula." + used.Groups[1].Value + ", defined nowhere before it");
                if (f.Name != string.Empty)
                    defined.Add(f.Name);
            }
            Assert.Contains("C_Travel", defined);
        }

        [Fact]
        public void Oc_OpeningTimeTypedInTheEntryForm_IsTheConstantOfTheFormulas()
        {
            HPHVSetup setup = Oco(true, HPHV_SwitchingSequence.OC, HPHV_TimeControlMethod.Trigger);
            // Round trip through the entry form: SetSetup loads the setup, the text goes into the
            // form's private numOpeningTime1 box, and GetSetup writes it back. The test formats
            // 41.5 with the same ToString on both sides, so it holds under any culture.
            using (var form = new ShortCircuitOC())
            {
                form.SetSetup(setup.HPHVSwitchGearOCO);
                Host.Field<Perception.Controls.NumericTextBox>(form, "numOpeningTime1").Text = (41.5).ToString();
                form.GetSetup(setup.HPHVSwitchGearOCO);
            }
            var rows = new List<HPHVFormula>();
            setup.CreateFormulas(rows);
            HPHVFormula openingTime = rows.Single(f => f.Name == "CS_OpeningTime");
            // The constant is the typed text followed by " m", while its units are "s".
            Assert.Equal((41.5).ToString() + " m", openingTime.Expression);
            Assert.Equal("s", openingTime.Units);
        }

        [Fact]
        public void NoLoad_ThreePhase_TakesTheShortestPhaseTimes()
        {
            // A no-load test takes its inputs from the Ucs channels instead of the current and
            // travel inputs.
            var setup = new HPHVSetup();
            setup.CommonSetup.TestType = HPHV_MeasurementType.NoLoad;
            setup.CommonSetup.SinglePhase = false;
            setup.HPHVSwitchGearNoLoad.SwitchingSequence = HPHV_SwitchingSequence.OCO;
            setup.HPHVSwitchGearNoLoad.TimeControlMethod = HPHV_TimeControlMethod.Trigger;
            setup.HPHVSwitchGearNoLoad.Ucs2 = "SimGEN3i.Card_1.U2";
            var rows = new List<HPHVFormula>();
            setup.CreateFormulas(rows);
            Dictionary<string, string> named = Named(rows);

            Assert.Equal("SimGEN3i.Card_1.U2", named["Ucs2"]);
            Assert.Equal("@TriggerTime(Formula.Ucs1; 3)", named["O2_ActionTime"]);
            // For three phases, the overall opening time is the smallest of the three per-phase
            // times.
            Assert.Equal("@MinNum(Formula.O1_OpeningTime1; Formula.O1_OpeningTime2; Formula.O1_OpeningTime3 )", named["O1_OpeningTime"]);
            Assert.Equal("@STLNoLoadClose(Formula.Ucs3; Formula.C_ActionTime; Formula.O2_ActionTime)", named["C_CCTime3"]);
            Assert.Equal("Formula.C_ClosingTime", named["ClosingTime"]);
        }

        /// <summary>
        /// Replaces the database contents with rows written as "name|expression"; "|" gives a row
        /// with an empty name and expression. The collection is indexed from 1, so rows are
        /// inserted at 1 and filled through i + 1.
        /// </summary>
        private static void Fill(Perception.FormulaDatabase.Formulas formulas, params string[] rows)
        {
            formulas.Clear();
            formulas.Insert(1, rows.Length);
            for (int i = 0; i < rows.Length; i++)
            {
                string[] parts = rows[i].Split('|');
                formulas[i + 1].Name = parts[0];
                formulas[i + 1].Expression = parts[1];
                formulas[i + 1].Units = string.Empty;
            }
        }

        /// <summary>
        /// Reads the database back in the same "name|expression" form that Fill takes.
        /// </summary>
        private static List<string> Rows(Perception.FormulaDatabase.Formulas formulas)
        {
            return formulas.Select(f => f.Name + "|" + f.Expression).ToList();
        }

        [Fact]
        public void Merge_KeepsUserFormulasAroundTheBlockAndRenamesDuplicates()
        {
            HPHVSetup setup = Oco(true, HPHV_SwitchingSequence.OC, HPHV_TimeControlMethod.Trigger);
            Perception.FormulaDatabase.Formulas formulas = FormulaDB.Instance.Formulas;
            // A generation before: user formulas above and below the region; the top one is named like a
            // generated formula, and its next name is taken below.
            Fill(formulas, "StartTime|2", "Double|Formula.StartTime * Formula.StartTime_1", "|", "|#region Switchgear Formulas", "I1|old",
                 "|#endregion Switchgear Formulas", "|", "StartTime_1|5");
            string error = null;
            bool ok = false;
            // Host.Answer runs the call, answers its dialog with OK and returns the texts of the
            // messages shown. Exactly one is expected, reporting the renamed Formula[1].
            List<string> shown = Host.Answer(() => ok = FormulaHelper.CreateFormulas_HPHV(setup, FormulaDB.Instance, out error), DialogResult.OK);

            Assert.True(ok, error);
            Assert.Single(shown);
            Assert.Contains("Formula[1]: StartTime", shown[0]);
            List<string> rows = Rows(formulas);
            Assert.Equal("StartTime_2|2", rows[0]);
            Assert.Equal("Double|Formula.StartTime_2 * Formula.StartTime_1", rows[1]);
            // The old empty separator row before the region is replaced by the notice line; user
            // formulas stay above it and at the bottom.
            Assert.Equal("|*** Automatic formulas are created below this line, you can add your own formulas above this line or at the bottom ***", rows[2]);
            Assert.Equal("StartTime_1|5", rows[rows.Count - 1]);
            // The old region is replaced, not added to: one region start remains, and I1 now holds
            // the setup's channel.
            Assert.Equal(1, rows.Count(r => r == "|#region Switchgear Formulas"));
            Assert.Equal("I1|SimGEN3i.Card_2.I1", rows.Single(r => r.StartsWith("I1|")));

            // A sheet of only two user formulas keeps them above the block.
            Fill(formulas, "Mine|1", "Other|2");
            // Without name clashes no message is shown, and the user rows stay first.
            Assert.Empty(Host.Answer(() => ok = FormulaHelper.CreateFormulas_HPHV(setup, FormulaDB.Instance, out error), DialogResult.OK));
            Assert.True(ok, error);
            Assert.Equal(new[] { "Mine|1", "Other|2" }, Rows(formulas).Take(2));
        }

        [Fact]
        public void Merge_Cancelled_LeavesTheDatabase_RemoveAll_DropsUserFormulas()
        {
            HPHVSetup setup = Oco(true, HPHV_SwitchingSequence.OC, HPHV_TimeControlMethod.Trigger);
            Perception.FormulaDatabase.Formulas formulas = FormulaDB.Instance.Formulas;
            Fill(formulas, "Frequency|60", "Mine|1", "Other|2");
            string error = null;
            bool ok = true;
            // Cancelling the dialog must return false and leave every row as it was.
            Host.Answer(() => ok = FormulaHelper.CreateFormulas_HPHV(setup, FormulaDB.Instance, out error), DialogResult.Cancel);
            Assert.False(ok);
            Assert.Equal(new[] { "Frequency|60", "Mine|1", "Other|2" }, Rows(formulas));

            // This overload sets up the dialog before answering; choosing radioRemoveAll drops the
            // user formulas, including Frequency, which clashes with a generated name.
            Host.Answer(() => ok = FormulaHelper.CreateFormulas_HPHV(setup, FormulaDB.Instance, out error),
                dialog => Host.Field<RadioButton>(dialog, "radioRemoveAll").Checked = true, DialogResult.OK);
            Assert.True(ok, error);
            Assert.DoesNotContain(Rows(formulas), r => r.StartsWith("Mine|") || r == "Frequency|60");
            // Remove-all also clears the static rename flag. It is set back so that later tests in
            // the collection see renaming again.
            Assert.False(FormulaHelper._RenameDuplicates);
            FormulaHelper._RenameDuplicates = true;
        }

        [Fact]
        public void ResourceNames_FollowTheTest()
        {
            HPHVSetup setup = Oco(false, HPHV_SwitchingSequence.OCO, HPHV_TimeControlMethod.Travel);
            // Resource names come from the test type, the phase count and the time control method.
            // Here the user keys with index 2 end in "2", while the user table with index 1 gets
            // no suffix.
            Assert.Equal("OCOThreePhaseOpenClose2", ResourceHelper.GetResourceName(setup, ResourceType.Userkeys, 2));
            Assert.Equal("OCOThreePhaseTravel", ResourceHelper.GetResourceName(setup, ResourceType.UserTable));
            setup.HPHVSwitchGearOCO.SwitchingSequence = HPHV_SwitchingSequence.OC;
            setup.HPHVSwitchGearOCO.TimeControlMethod = HPHV_TimeControlMethod.Trigger;
            setup.CommonSetup.SinglePhase = true;
            Assert.Equal("OCSinglePhaseTrigger", ResourceHelper.GetResourceName(setup, ResourceType.UserTable, 1));
            setup.CommonSetup.TestType = HPHV_MeasurementType.NoLoad;
            setup.HPHVSwitchGearNoLoad.TimeControlMethod = HPHV_TimeControlMethod.OpenCloseSignals;
            // For a no-load test the user keys and the user table differ: only the table name adds
            // "SinglePhase".
            Assert.Equal("NoLoadOpenClose", ResourceHelper.GetResourceName(setup, ResourceType.Userkeys));
            Assert.Equal("NoLoadOpenCloseSinglePhase", ResourceHelper.GetResourceName(setup, ResourceType.UserTable));
            setup.CommonSetup.TestType = HPHV_MeasurementType.SymmetricalPowerFactor;
            // A test type with no resources of this kind gives an empty name.
            Assert.Equal(string.Empty, ResourceHelper.GetResourceName(setup, ResourceType.UserTable));
        }
    }
}
