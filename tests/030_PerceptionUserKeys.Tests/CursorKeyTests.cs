/*
 * Drives the cursor script actions, the cursor navigation settings and a user key button against a
 * test program built on one fixed eleven-sample wave with two triggers. Each test builds its own
 * program from s_Wave under its own source name, moves cursors by running actions through Run, and
 * then reads cursor times, layout state or the messages a RecordingContext collected. Actions that
 * need settings are built by Configured, which fills a SerializationInfo and calls the type's
 * serialization constructor, so a test sets exactly the values a restored script would carry. The
 * class is in the xUnit "Program" collection, so its tests do not run in parallel with the other
 * tests in that collection.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using DataSrcManager;
using Perception.Interfaces;
using Perception.UserKeys.Commands;
using Perception.UserKeys.Scripting;
using Perception.WavCalc;
using Perception.WavCalc.Tests;
using Xunit;

namespace Perception.UserKeys.Tests
{
    /// <summary>The cursor keys and cursor script actions on the active display (the display stand-in).</summary>
    [Collection("Program")]
    public class CursorKeyTests
    {
        // t = 0, 0.1, ...: peaks 5 (0.2) and 4 (0.6), valleys -3 (0.4) and -2 (0.8); triggers at 0.3 and 0.7.
        private static readonly double[] s_Wave = { 0, 2, 5, 1, -3, 0, 4, 1, -2, 0, 0 };

        /// <summary>
        /// Each call wraps s_Wave in a new SampleSource that starts at 0 with 0.1 spacing and has
        /// triggers at 0.3 and 0.7; every test passes a different name.
        /// </summary>
        private static TestProgram Program(string name) => new TestProgram(new SampleSource(name, 0, 0.1, s_Wave, 0.3, 0.7));

        /// <summary>
        /// Takes alternating key and value arguments and builds T the way deserialisation would. An
        /// odd count throws IndexOutOfRangeException when i + 1 passes the end, and every key must
        /// be a string. Values keep their given types, so numbers given as strings such as "0.25"
        /// reach the action as strings, while booleans and ints stay typed.
        /// </summary>
        internal static T Configured<T>(params object[] keysAndValues) where T : class
        {
            var info = new SerializationInfo(typeof(T), new FormatterConverter());
            for (int i = 0; i < keysAndValues.Length; i += 2)
                info.AddValue((string)keysAndValues[i], keysAndValues[i + 1]);
            // The (SerializationInfo, StreamingContext) constructor is searched among public and
            // non-public instance constructors, so it is found even when it is protected or
            // private; a type without such a constructor makes the call fail with
            // MissingMethodException.
            return (T)Activator.CreateInstance(typeof(T), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
                null, new object[] { info, new StreamingContext() }, null);
        }

        /// <summary>
        /// Uses a fresh RecordingContext unless the caller passes one whose Messages it wants to
        /// inspect afterwards.
        /// </summary>
        private static ScriptActionResult Run(IScriptAction action, RecordingContext context = null) => action.RunAction(context ?? new RecordingContext());

        [Fact]
        public void WaveformActions_MoveTheActiveCursorThroughWavCalc()
        {
            var program = Program("Keys.Test.Wave1");
            // Cursor 1 is read once and its time is checked after every action, so each action's
            // result shows on this same reference.
            var cursor = program.Cursor(1);

            // The absolute maximum 5 sits at t = 0.2 and the absolute minimum -3 at 0.4; from 0.4
            // the next local maximum is 4 at 0.6, and from 0.6 the previous local minimum is back
            // at 0.4.
            Assert.Equal(ScriptActionResult.Success, Run(new GoToAbsMaxScriptAction()));
            Assert.Equal(0.2, cursor.time, 9);
            Assert.Equal(ScriptActionResult.Success, Run(new GoToAbsMinScriptAction()));
            Assert.Equal(0.4, cursor.time, 9);
            Assert.Equal(ScriptActionResult.Success, Run(new GoToNextLocalMaxScriptAction()));
            Assert.Equal(0.6, cursor.time, 9);
            Assert.Equal(ScriptActionResult.Success, Run(new GoToPrevLocalMinScriptAction()));
            Assert.Equal(0.4, cursor.time, 9);
            // From 0.4 the first upward crossing of 3 lies between 0 at t = 0.5 and 4 at t = 0.6,
            // and linear interpolation gives 0.5 + (3 - 0) / (4 - 0) * 0.1 = 0.575.
            Assert.Equal(ScriptActionResult.Success, Run(Configured<GoToNextLevelCrossingScriptAction>("LevelCrossingLevel", "3", "LevelCrossingType", CrossingType.CROSSINGTYPE_POSITIVE_UP)));
            Assert.Equal(0.575, cursor.time, 9);
            // Searching back from 0.575 for a downward crossing of 3, the nearest one lies between
            // 5 at 0.2 and 1 at 0.3: 0.2 + (5 - 3) / (5 - 1) * 0.1 = 0.25.
            Assert.Equal(ScriptActionResult.Success, Run(Configured<GoToPrevLevelCrossingScriptAction>("LevelCrossingLevel", "3", "LevelCrossingType", CrossingType.CROSSINGTYPE_NEGATIVE_DOWN)));
            Assert.Equal(0.25, cursor.time, 9);

            // Nothing left to find: the user is told, the cursor stays.
            cursor.time = 0.95;
            // A separate context is kept so that its single message can be compared with the text
            // NavigationKeyActionInfo gives for NoNextLocalMaximum.
            var context = new RecordingContext();
            Assert.Equal(ScriptActionResult.Error, Run(new GoToNextLocalMaxScriptAction(), context));
            Assert.Equal(NavigationKeyActionInfo.ActionResult2String(NavigationKeyActionResultType.NoNextLocalMaximum), Assert.Single(context.Messages));
            Assert.Equal(0.95, cursor.time, 9);
        }

        [Fact]
        public void CursorActions_StepGoToSetSwapAndTriggers()
        {
            var program = Program("Keys.Test.Wave2");
            // Cursor 1 starts as the active cursor, so the step and go-to actions below move only
            // it, while cursor 2 stays at 0.9 until the swap.
            program.Cursor(1).time = 0.1;
            program.Cursor(2).time = 0.9;

            // Step sizes are given as strings: 0.1 + 0.25 = 0.35, then 0.35 - 0.05 = 0.3.
            Assert.Equal(ScriptActionResult.Success, Run(Configured<StepForwardScriptAction>("StepSize", "0.25")));
            Assert.Equal(0.35, program.Cursor(1).time, 9);
            Assert.Equal(ScriptActionResult.Success, Run(Configured<StepBackwardScriptAction>("StepSize", "0.05")));
            Assert.Equal(0.3, program.Cursor(1).time, 9);
            // The position is set directly to 0.45; CenterDisplayAtCursor is false here, so only
            // the cursor time is checked.
            Assert.Equal(ScriptActionResult.Success, Run(Configured<GotoSpecifiedPositionScriptAction>("XPosition", "0.45", "CenterDisplayAtCursor", false)));
            Assert.Equal(0.45, program.Cursor(1).time, 9);

            // The swap exchanges the two times, leaving cursor 1 at 0.9 and cursor 2 at 0.45.
            Assert.Equal(ScriptActionResult.Success, Run(new SwapCursorsScriptAction()));
            Assert.Equal((0.9, 0.45), (program.Cursor(1).time, program.Cursor(2).time));
            // SelectedCursor is an int index; once ActiveIndex is 2, the next action treats cursor
            // 1 as the inactive one.
            Assert.Equal(ScriptActionResult.Success, Run(Configured<SetActiveCursorScriptAction>("SelectedCursor", 2)));
            Assert.Equal(2, program.Layout.Cursors.ActiveIndex);
            // The inactive cursor 1 moves from 0.9 to the active cursor's 0.45.
            Assert.Equal(ScriptActionResult.Success, Run(new SetInactiveCursorScriptAction()));
            Assert.Equal(0.45, program.Cursor(1).time, 9);

            // Triggers come from the display stand-in; past the last one the display's code is reported.
            program.Cursor(2).time = 0;
            // From time 0, the active cursor 2 reaches 0.3 on the first run and 0.7 on the second,
            // one trigger per run.
            Assert.Equal(ScriptActionResult.Success, Run(new GoToNextTriggerScriptAction()));
            Assert.Equal(0.3, program.Cursor(2).time, 9);
            Assert.Equal(ScriptActionResult.Success, Run(new GoToNextTriggerScriptAction()));
            Assert.Equal(0.7, program.Cursor(2).time, 9);
            var context = new RecordingContext();
            Assert.Equal(ScriptActionResult.Error, Run(new GoToNextTriggerScriptAction(), context));
            Assert.Equal(NavigationKeyActionInfo.ActionResult2String(NavigationKeyActionResultType.NoNextTrigger), Assert.Single(context.Messages));
        }

        [Fact]
        public void SlopeBetweenCursors_DrawsTheLineInPanePositionsAndTogglesOff()
        {
            var program = Program("Keys.Test.Wave3");
            program.Cursor(1).time = 0.2;   // 5, the maximum
            program.Cursor(2).time = 0.4;   // -3, the minimum
            // The first run shows the slope line between the two cursor points, and a second run
            // on the same layout hides it again.
            Assert.Equal(ScriptActionResult.Success, Run(new SlopeBetweenCursorsScriptAction()));
            var slope = program.Layout.SlopeCursors;
            Assert.True(slope.Visible);
            // The maximum maps to the top of the pane (0 %), the minimum to its bottom (100 %); the line is a quarter longer at each end.
            object line = slope[1];
            // Y1 and X1 are read by reflection from non-public instance fields, so renaming those
            // fields breaks this test at run time, not at compile time.
            double y1 = (double)line.GetType().GetField("Y1", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(line);
            double x1 = (double)line.GetType().GetField("X1", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(line);
            // Because the line extends past cursor 1 toward earlier time and above the top of the
            // pane, X1 falls below 0.2 and Y1 below 0; the assertion message prints both values on
            // failure.
            Assert.True(x1 < 0.2 && y1 < 0, $"{x1} {y1}");

            Assert.Equal(ScriptActionResult.Success, Run(new SlopeBetweenCursorsScriptAction()));
            Assert.False(slope.Visible);
        }

        [Fact]
        public void CursorNavigation_ExecutesKeysWithItsSettings_AndKeepsThemInXml()
        {
            var program = Program("Keys.Test.Wave4");
            // The settings are set as properties here rather than through a script action; the
            // Step mode moves the cursor by StepSize, which is given as a string.
            var navigation = new CursorNavigation { NavigationAction = navigationSearchAction.Step, StepSize = "0.2" };
            program.Cursor(1).time = 0;
            NavigationKeyActionResultType result;
            // SearchRight from 0 with a step of 0.2 returns true and moves cursor 1 to 0.2.
            Assert.True(navigation.ExecuteNavigationKey(navigationKey.SearchRight, out result));
            Assert.Equal(0.2, program.Cursor(1).time, 9);

            // An unparseable level makes the key return false and report IncorrectLevelValue
            // through the out parameter; no exception reaches the test.
            navigation.NavigationAction = navigationSearchAction.FindLevelCrossing;
            navigation.LevelCrossingLevel = "not a level";
            Assert.False(navigation.ExecuteNavigationKey(navigationKey.SearchRight, out result));
            Assert.Equal(NavigationKeyActionResultType.IncorrectLevelValue, result);

            navigation.LevelCrossingType = CrossingType.CROSSINGTYPE_NEGATIVE_DOWN;
            navigation.Xposition = "1.5";
            navigation.CenterDisplayOnCursor = true;
            // The settings are written into a bare element and read into a new instance; every
            // value, including the invalid level string, comes back unchanged.
            var doc = new XmlDocument();
            var node = doc.AppendChild(doc.CreateElement("CursorNavigation"));
            Assert.True(navigation.SaveToXml(doc, node));
            var loaded = new CursorNavigation();
            Assert.True(loaded.LoadFromXml(node));
            Assert.Equal((navigationSearchAction.FindLevelCrossing, CrossingType.CROSSINGTYPE_NEGATIVE_DOWN, "not a level", "0.2", "1.5", true),
                (loaded.NavigationAction, loaded.LevelCrossingType, loaded.LevelCrossingLevel, loaded.StepSize, loaded.Xposition, loaded.CenterDisplayOnCursor));
            // BackToDefaults restores the step size of a freshly built instance and sets the
            // crossing type to POSITIVE_AND_NEGATIVE.
            loaded.BackToDefaults();
            Assert.Equal(new CursorNavigation().StepSize, loaded.StepSize);
            Assert.Equal(CrossingType.CROSSINGTYPE_POSITIVE_AND_NEGATIVE, loaded.LevelCrossingType);
        }

        [Fact]
        public void GoToTrigger_WithoutDialogShowsTheSweepOfThatTrigger()
        {
            var program = Program("Keys.Test.Wave5");
            // In sweep review mode, going to a trigger selects that trigger's sweep, so trigger
            // "2" gives SweepID 2.
            program.Display.ReviewType = TimeView.ReviewModeType.ReviewSweeps;
            var action = Configured<GoToTriggerScriptAction>("UseDialog", false, "TriggerNumber", "2");
            Assert.Equal(ScriptActionResult.Success, Run(action));
            Assert.Equal(2, program.Layout.SweepID);
            var context = new RecordingContext();
            // Trigger 9 is beyond the two triggers the source has, so the action does not succeed
            // and leaves exactly one message.
            Assert.NotEqual(ScriptActionResult.Success, Run(Configured<GoToTriggerScriptAction>("UseDialog", false, "TriggerNumber", "9"), context));
            Assert.Single(context.Messages);
        }

        [Fact]
        public void GoToTrigger_ConfigurationShowsAndKeepsTheCenteringChoice()
        {
            var action = Configured<GoToTriggerScriptAction>("UseDialog", false, "TriggerNumber", "2", "CenterDisplayAtCursor", true);
            bool? shown = null;
            // Configure shows a modal dialog; that dialog's message loop keeps this WinForms timer
            // ticking every 50 ms, and the tick handler acts in place of the user.
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // The last open modal form is taken as the dialog. Ticks that come before it
                    // opens, or after it has been handled once, return early, so shown records
                    // only the first state seen.
                    System.Windows.Forms.Form dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().LastOrDefault(f => f.Modal);
                    if (dialog == null || shown.HasValue)
                        return;
                    // Find searches child controls recursively, and Single throws if the checkbox
                    // name is missing or appears twice. Setting DialogResult closes the modal
                    // form, which makes Configure return OK.
                    var center = (System.Windows.Forms.CheckBox)dialog.Controls.Find("chkCenterDisplayOnCursor", true).Single();
                    shown = center.Checked;
                    center.Checked = false;
                    dialog.DialogResult = System.Windows.Forms.DialogResult.OK;
                };
                timer.Start();
                Assert.Equal(System.Windows.Forms.DialogResult.OK, action.Configure(null));
            }
            // The dialog opened with the box ticked, matching the configured true, and
            // GetObjectData then writes back the cleared value.
            Assert.True(shown);
            var info = new SerializationInfo(typeof(GoToTriggerScriptAction), new FormatterConverter());
            action.GetObjectData(info, new StreamingContext());
            Assert.False(info.GetBoolean("CenterDisplayAtCursor"));
        }

        [Fact]
        public void UserKey_ClickedRunsItsAction()
        {
            var program = Program("Keys.Test.Wave6");
            program.Cursor(1).time = 0.1;
            // The key holds a Step action of 0.3, which the control runs when clicked: 0.1 + 0.3 =
            // 0.4.
            var key = new UserKey { Text = "Step" };
            key.ScriptAction = Configured<StepForwardScriptAction>("StepSize", "0.3");
            using (var control = new Usercontrols.UserKeyControl { UserKey = key })
            {
                control.PerformClick();
                Assert.Equal(0.4, program.Cursor(1).time, 9);
                // In setup mode a click leaves the cursor at 0.4, so the action does not run.
                control.SetupMode = true;
                control.PerformClick();
                Assert.Equal(0.4, program.Cursor(1).time, 9);
            }
        }
    }
}
