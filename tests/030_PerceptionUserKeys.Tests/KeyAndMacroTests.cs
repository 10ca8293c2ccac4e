/*
 * Exercises the user key manager singleton, its script manager, the pool values manager and the
 * script actions built on them. Because UserKeyManager.Instance and the pool entries are shared,
 * each test creates its own groups, scripts and prefixed pool values, and most remove them before
 * returning. The first test also unsubscribes the event handler it added. The constructor turns on
 * silent mode before every test, so message boxes answer without a user. Macros run here are
 * refused by the licence check, and several tests count the messages that this refusal leaves in a
 * RecordingContext.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using DataSrcManager;
using Perception.Common;
using Perception.Interfaces;
using Perception.RPC_Callback;
using Perception.UserKeys.Scripting;
using Perception.UserKeys.Scripts;
using Perception.UserVariables;
using PerceptionCommon;
using Xunit;

namespace Perception.UserKeys.Tests
{
    /// <summary>Key groups, macros behind the licence check, pool variables, conditions and their persistence.</summary>
    [Collection("Program")]
    public class KeyAndMacroTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so silent mode is set again before each one.
        /// </summary>
        public KeyAndMacroTests()
        {
            ProgramProvider.SilentMode = true;
        }

        /// <summary>
        /// Always the same singleton, so state left behind by one test is seen by the next.
        /// </summary>
        private static UserKeyManager Manager => UserKeyManager.Instance;

        [Fact]
        public void KeyGroup_AddInsertMoveRemoveDuplicate_WithUniqueNamesAndEvents()
        {
            var added = new List<IUserKeyGroup>();
            // The list's Add method is the handler, so the list collects every group the event
            // announces.
            Manager.UserKeyGroupAdded += added.Add;
            IUserKeyGroup group = Manager.CreateNewUserKeyGroup("Group A", "A1", Manager.ScriptManager);
            // Adding the same group a second time raises the event only once, so the list holds
            // just this group.
            Manager.AddUserKeyGroup(group);
            Manager.AddUserKeyGroup(group);
            Assert.Same(group, Assert.Single(added));

            var events = new List<string>();
            group.UserKeyAdded += k => events.Add("added " + k.Text);
            group.UserKeyMoved += k => events.Add("moved " + k.Text);
            group.UserKeyRemoved += k => events.Add("removed " + k.Text);
            // Creating a key does not add it to the group; only AddUserKey and InsertUserKey do,
            // each raising one added event.
            IUserKey a = group.CreateNewUserKey(), b = group.CreateNewUserKey(), c = group.CreateNewUserKey();
            a.Text = "Run_007"; b.Text = "B"; c.Text = "C";
            group.AddUserKey(a);
            group.AddUserKey(b);
            // C is inserted at index 0 and then moved to index 9, past the end, which places it
            // last and raises one moved event.
            group.InsertUserKey(c, 0);
            group.MoveUserKey(c, 9);
            Assert.Equal(new[] { "Run_007", "B", "C" }, group.UserKeys.Select(k => k.Text));

            a.ScriptAction = new StepForwardScriptAction();
            // Duplicating increments the trailing number and keeps its width, so Run_007 becomes
            // Run_008. The copy gets its own StepForwardScriptAction of the same type rather than
            // a shared reference.
            IUserKey copy = group.DuplicateUserKey(a);
            Assert.Equal("Run_008", copy.Text);
            Assert.IsType<StepForwardScriptAction>(copy.ScriptAction);
            Assert.NotSame(a.ScriptAction, copy.ScriptAction);

            // Removing B a second time raises no second removed event, as the event list shows.
            group.RemoveUserKey(b);
            group.RemoveUserKey(b);
            Assert.Equal(new[] { "added Run_007", "added B", "added C", "moved C", "removed B" }, events);
            // The group and the handler are removed from the singleton so that later tests start
            // from the same state.
            Manager.RemoveUserKeyGroup(group);
            Assert.DoesNotContain(group, Manager.UserKeyGroups);
            Manager.UserKeyGroupAdded -= added.Add;
        }

        [Fact]
        public void KeyGroup_SavedToTextAndReadBack()
        {
            IUserKeyGroup group = Manager.CreateNewUserKeyGroup("Saved", "S1", Manager.ScriptManager);
            IUserKey key = group.CreateNewUserKey();
            key.Text = "Max";
            key.TooltipText = "to the maximum";
            key.ScriptAction = new GoToAbsMaxScriptAction();
            group.AddUserKey(key);

            string xml, error;
            // On failure the error text becomes the assertion message. The saved string carries
            // the group name, each key's text and tooltip, and the type of each key's action, all
            // of which reading restores.
            Assert.True(Helper.SaveUserKeyGroupStr(group, out xml, out error), error);
            IUserKeyGroup loaded = Helper.ReadUserKeyGroupFromString(xml, out error);
            Assert.True(loaded != null, error);
            Assert.Equal("Saved", loaded.Name);
            IUserKey loadedKey = Assert.Single(loaded.UserKeys);
            Assert.Equal(("Max", "to the maximum"), (loadedKey.Text, loadedKey.TooltipText));
            Assert.IsType<GoToAbsMaxScriptAction>(loadedKey.ScriptAction);

            // Reading XML that is not a group returns null and sets a non-empty error.
            Assert.Null(Helper.ReadUserKeyGroupFromString("<not a group/>", out error));
            Assert.NotEmpty(error);
        }

        [Fact]
        public void Macro_IsRefusedWithoutTheLicenceOption_AndTheKeyContextPassesTheAnswerOn()
        {
            // A macro is itself an IScriptAction. Without the licence option, running it returns
            // Stop and leaves one message, which is the resource text formatted with a newline.
            IScript macro = new Script("Refused");
            macro.Add(new StepForwardScriptAction());
            var context = new RecordingContext();
            Assert.Equal(ScriptActionResult.Stop, ((IScriptAction)macro).RunAction(context));
            Assert.Equal(string.Format(Properties.Resources.IDS_SCRIPT_NOT_ALLOWED, System.Environment.NewLine), Assert.Single(context.Messages));

            // The key's context asks continue/stop; in silent mode the box answers OK, so an error goes on and a stop stops.
            IScriptContext keyContext = new UserKeyContext(null, macro);
            Assert.Equal(ScriptActionResult.Error, keyContext.NotifyUser(macro, "failed", ScriptActionResult.Error));
            Assert.Equal(ScriptActionResult.Stop, keyContext.NotifyUser(macro, "failed", ScriptActionResult.Stop));

            // The remote "Macros" topic refuses too.
            RPC_CallbackResult result = RPC_CallbackResult.Ok;
            RPC_GenericCallbackManager.Instance.ExecuteCommand("Macros", "", "Refused", ref result);
            Assert.Equal(RPC_CallbackResult.AccessDenied, result);
            // names starts non-empty to show that the request overwrites it with an empty string.
            string names = "x";
            RPC_GenericCallbackManager.Instance.ExecuteRequest("Macros", "", "", ref names, ref result);
            Assert.Equal(string.Empty, names);
        }

        [Fact]
        public void ScriptManager_OffersTheActions_RefusesRecursionAndKeepsNamesUnique()
        {
            IScriptManager manager = Manager.ScriptManager;
            // Only two types are checked, so the manager may offer further actions.
            var actions = manager.AvailableActions.Select(a => a.GetType()).ToList();
            Assert.Contains(typeof(GoToAbsMaxScriptAction), actions);
            Assert.Contains(typeof(DelayAction), actions);

            IScript a = new Script("Loop_A");
            IScript b = new Script("Loop_B");
            // A calls B and B calls A, forming a cycle.
            a.Add(b);
            b.Add(a);
            List<IScript> callStack;
            // The reported call stack runs from the starting script to the first repeat: Loop_A,
            // Loop_B, Loop_A. A script with no statements is not recursive.
            Assert.True(manager.IsRecursive(a, out callStack));
            Assert.Equal(new[] { "Loop_A", "Loop_B", "Loop_A" }, callStack.Select(s => s.Name));
            Assert.False(manager.IsRecursive(new Script("Flat"), out callStack));

            IScript first = new Script("Test_007");
            first.Add(new DelayAction());
            manager.AddScript(first);
            // Script copies are numbered the same way as keys, so Test_007 gives Test_008, and the
            // copy holds its own single DelayAction.
            IScript copy = manager.DuplicateScript(first);
            Assert.Equal("Test_008", copy.Name);
            Assert.IsType<DelayAction>(Assert.Single(copy.Statements));
            manager.RemoveScript(first);
        }

        [Fact]
        public void PoolValues_ArePublishedAsPoolSources_ResetRemovedAndSaved()
        {
            // Prefix is put in front of each name, so "speed" is published as the pool entry
            // "Test.speed".
            var pool = new PoolValuesManager { Prefix = "Test." };
            // A number with units becomes a NumericalDataSource entry and a string becomes a
            // StringDataSource entry.
            pool.SetValue("speed", 12.5, "m/s");
            pool.SetValue("start1", "text");
            pool.SetValue("start2", 2);
            // A new DataManagerClass still sees the entries the pool published.
            var entries = new DataManagerClass().PoolEntries;
            var speed = (NumericalDataSource)entries["Test.speed"].DataSource;
            Assert.Equal((12.5, "m/s"), (speed.Value, speed.Units));
            Assert.Equal("text", ((StringDataSource)entries["Test.start1"].DataSource).Value);

            // Resetting keeps the entry but clears it: the same speed source object now reads NaN
            // with empty units.
            pool.ReSetValue("speed");
            Assert.True(double.IsNaN(speed.Value));
            Assert.Equal(string.Empty, speed.Units);

            // The values are saved before the removal below, so the XML still holds both start
            // values.
            var doc = new XmlDocument();
            var node = doc.AppendChild(doc.CreateElement("Pool"));
            Assert.True(pool.SaveToXml(doc, node));

            // The wildcard removes start1 and start2 from the data manager, while speed stays.
            pool.Remove("start*");
            Assert.False(entries.EntryExists("Test.start1"));
            Assert.False(entries.EntryExists("Test.start2"));
            Assert.True(pool.Contains("speed"));

            // The new manager has no prefix, so it knows the loaded values by their full names
            // such as "Test.start2"; loading publishes start1 again with its text.
            var loaded = new PoolValuesManager();
            Assert.True(loaded.LoadFromXml(node));
            Assert.True(loaded.Contains("Test.start2"));
            Assert.Equal("text", ((StringDataSource)entries["Test.start1"].DataSource).Value);
            // Both managers are cleared, and after that the speed entry is gone from the data
            // manager.
            loaded.ClearAll();
            pool.ClearAll();
            Assert.False(entries.EntryExists("Test.speed"));
        }

        [Fact]
        public void PoolValues_WildcardRemoveMatchesTheNamesWithThePrefix()
        {
            var pool = new PoolValuesManager { Prefix = "Wild." };
            pool.SetValue("start1", 1);
            pool.SetValue("restart", 2);
            // start* matches start1 but not restart, so the pattern is compared from the beginning
            // of the name after the prefix.
            pool.Remove("start*");
            Assert.False(pool.Contains("start1"));
            Assert.True(pool.Contains("restart"));
            pool.ClearAll();
        }

        /// <summary>
        /// Comparisons are passed as ints and cast back. With n = 5 and s = "Hello": 5 &gt; 4 is
        /// true, 5 &lt;= 4 is false, 5 equals "5" is true, "Hello" starts with "He" is true, it
        /// contains "xyz" is false, and it does not equal "Hello" is false.
        /// </summary>
        [Theory]
        [InlineData("Cond.n", (int)ComparisionOperator.IsGreaterThan, "4", true)]
        [InlineData("Cond.n", (int)ComparisionOperator.IsLessThanOrEqualTo, "4", false)]
        [InlineData("Cond.n", (int)ComparisionOperator.Equals, "5", true)]
        [InlineData("Cond.s", (int)ComparisionOperator.StartsWith, "He", true)]
        [InlineData("Cond.s", (int)ComparisionOperator.Contains, "xyz", false)]
        [InlineData("Cond.s", (int)ComparisionOperator.DoesNotEqual, "Hello", false)]
        public void ConditionEvaluator_ComparesAPoolSourceWithAValue(string source, int comparison, string value, bool expected)
        {
            var pool = new PoolValuesManager { Prefix = "Cond." };
            pool.SetValue("n", 5);
            pool.SetValue("s", "Hello");
            // The source is given by its full prefixed name, and the comparison value is a string
            // even for numbers.
            Assert.Equal(expected, ConditionEvaluator.GetEvaluationResult(source, (ComparisionOperator)comparison, value));
            pool.ClearAll();
        }

        [Fact]
        public void WhileLoop_RunsItsMacroAtMostMaxLoopsTimes()
        {
            var pool = new PoolValuesManager { Prefix = "Loop." };
            pool.SetValue("go", 1);
            var body = new Script("While_Body");
            // The body is registered with the script manager because the loop looks it up by
            // TrueMacroName.
            Manager.ScriptManager.AddScript(body);
            // Nothing changes Loop.go, so the condition stays true and only MaxLoops = 3 ends the
            // loop.
            var loop = CursorKeyTests.Configured<WhileLoopScriptAction>("DataSourceName", "Loop.go", "Comparator", (int)ComparisionOperator.Equals,
                "CompareValue", "1", "TrueMacroName", "While_Body", "MaxLoops", 3);
            var context = new RecordingContext();
            // The refused body runs do not end the loop, and the loop itself still returns
            // Success.
            Assert.Equal(ScriptActionResult.Success, loop.RunAction(context));
            // Each run of the body is refused by the licence check and says so once.
            Assert.Equal(3, context.Messages.Count);

            // Naming a macro that the script manager does not know stops the loop with one message
            // that names it.
            var unknown = CursorKeyTests.Configured<WhileLoopScriptAction>("DataSourceName", "Loop.go", "TrueMacroName", "Nowhere");
            context = new RecordingContext();
            Assert.Equal(ScriptActionResult.Stop, unknown.RunAction(context));
            Assert.Equal(string.Format(Properties.Resources.IDS_ACTION_WHILE_NO_MAKRO2, "Nowhere"), Assert.Single(context.Messages));
            // The body script and the pool values are removed from the shared managers.
            Manager.ScriptManager.RemoveScript(body);
            pool.ClearAll();
        }

        [Fact]
        public void Conditional_PassesOnTheResultOfTheBranchItRuns()
        {
            var pool = new PoolValuesManager { Prefix = "If." };
            pool.SetValue("go", 1);
            // The true branch is given as a Script object rather than by macro name.
            var conditional = CursorKeyTests.Configured<ConditionalScriptAction>("DataSourceName", "If.go", "Comparator", (int)ComparisionOperator.Equals,
                "CompareValue", "1", "TrueScriptAction", new Script("If_Body"));
            var context = new RecordingContext();
            // The branch is refused by the licence check, which stops the script.
            Assert.Equal(ScriptActionResult.Stop, conditional.RunAction(context));
            // Only the licence refusal message appears; the conditional adds no message of its
            // own.
            Assert.Single(context.Messages);
            pool.ClearAll();
        }

        [Fact]
        public void Manager_LoadingAWorkspaceKeepsTheBuiltInGroupOnce()
        {
            // The built-in group is identified by UserKeyManager.PerceptionKeysGroupID, not by its
            // name.
            IUserKeyGroup builtIn = Manager.CreateNewUserKeyGroup("Perception keys", UserKeyManager.PerceptionKeysGroupID, Manager.ScriptManager);
            IUserKeyGroup own = Manager.CreateNewUserKeyGroup("Own", "Own1", Manager.ScriptManager);
            Manager.AddUserKeyGroup(builtIn);
            Manager.AddUserKeyGroup(own);

            var info = new SerializationInfo(typeof(UserKeyManagerSerializer), new FormatterConverter());
            // Both calls use one SerializationInfo. Loading it back does not add a second copy of
            // either group, and the built-in group stays the same instance.
            Manager.Serialize(info, new StreamingContext());
            Manager.DeSerialize(info, new StreamingContext());

            Assert.Same(builtIn, Assert.Single(Manager.UserKeyGroups, g => g.Identifier == UserKeyManager.PerceptionKeysGroupID));
            Assert.Single(Manager.UserKeyGroups, g => g.Identifier == "Own1");
            // Both groups are removed so the singleton returns to the groups it had before.
            Manager.RemoveUserKeyGroup(own);
            Manager.RemoveUserKeyGroup(builtIn);
        }

        [Fact]
        public void Manager_SavesPoolValuesAndCursorSettingsToXml()
        {
            Manager.CursorNavigation.StepSize = "0.5";
            var doc = new XmlDocument();
            var root = doc.AppendChild(doc.CreateElement("Root"));
            Assert.True(Manager.SaveToXml(doc, root));
            // The step size is changed after saving, so the load has to restore 0.5.
            Manager.CursorNavigation.StepSize = "1";
            Assert.True(Manager.LoadFromXml(root));
            Assert.Equal("0.5", Manager.CursorNavigation.StepSize);
            // Saving also writes a CursorValues element with a NumberReferences child under the
            // given root.
            Assert.NotNull(root.SelectSingleNode("CursorValues/NumberReferences"));
        }
    }
}
