/*
 * Runs the three action lists that ActionListManager holds and edits them through
 * ActionListSetupDialog, using one shared instance that tracks an AutomationProcessState. The
 * static Handle and Start methods pick a list and call Setup or Run. Setup copies the list into
 * the dialog and back under the list's lock. Run snapshots the actions under that lock, runs them
 * one by one with an AutomationScriptContext, and logs each result to the trace and the progress
 * window. The state is OFF or WAITING from the recording list's switch via UpdateState, BUSY
 * during a run and ERROR after a failed one; each change raises ProcessingStateChanged.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Perception.Common;
using Perception.Interfaces;
using Perception.Processing.UI;

namespace Perception.Processing
{
    /// <summary>
    /// Runs the automation's action lists (recording automated processing, display processing, file
    /// post-processing), opens their setup dialogs and reports its state and progress.
    /// </summary>
    public class AutomationProcess
    {
        private static AutomationProcess s_Instance;
        private static readonly object s_Lock = new object();
        private AutomationProcessState m_State = AutomationProcessState.OFF;
        /// <summary>
        /// Created on demand by ShowProgress and Report and replaced once disposed; it collects
        /// progress lines even while hidden.
        /// </summary>
        private AutomationProgressForm m_ProgressForm;

        public static AutomationProcess Instance
        {
            get
            {
                lock (s_Lock)
                {
                    return s_Instance ?? (s_Instance = new AutomationProcess());
                }
            }
        }

        public static void DisposeInstance()
        {
            lock (s_Lock)
            {
                // Closes the progress window and drops the instance, so the next Instance read
                // builds a new one that starts again from the recording list's switch.
                if (s_Instance != null && s_Instance.m_ProgressForm != null && !s_Instance.m_ProgressForm.IsDisposed)
                    s_Instance.m_ProgressForm.Dispose();
                s_Instance = null;
            }
        }

        private AutomationProcess()
        {
            // Starts from OFF and moves to WAITING at once when the recording list is enabled; no
            // handler can be attached yet to see that change.
            UpdateState();
        }

        /// <summary>The program, handed in by the primary workbook.</summary>
        public IProgram ProgramInterface { get; set; }

        public event EventHandler ProcessingStateChanged;

        public AutomationProcessState State { get { return m_State; } }

        /// <summary>True while the progress window shows.</summary>
        public bool ProgressVisible { get { return m_ProgressForm != null && !m_ProgressForm.IsDisposed && m_ProgressForm.Visible; } }

        /// <summary>Shows or hides the progress window.</summary>
        public void ShowProgress(bool show, IWin32Window owner)
        {
            if (show)
            {
                // A disposed form is replaced by a fresh, empty one, so its earlier lines are
                // gone.
                if (m_ProgressForm == null || m_ProgressForm.IsDisposed) m_ProgressForm = new AutomationProgressForm();
                if (!m_ProgressForm.Visible) m_ProgressForm.Show(owner);
            }
            else if (m_ProgressForm != null && !m_ProgressForm.IsDisposed)
            {
                // Hiding keeps the form and its lines for the next show.
                m_ProgressForm.Hide();
            }
        }

        /// <summary>The progress lines written so far (the progress window's list).</summary>
        public string[] ProgressLines
        {
            get { return m_ProgressForm == null || m_ProgressForm.IsDisposed ? new string[0] : m_ProgressForm.Lines; }
        }

        private void Report(string line)
        {
            Trace.TraceInformation("Automation: " + line);
            // The window is created but not shown, so lines written during a run without a visible
            // window are there when ShowProgress opens it.
            if (m_ProgressForm == null || m_ProgressForm.IsDisposed) m_ProgressForm = new AutomationProgressForm();
            m_ProgressForm.AddLine(line);
        }

        private void SetState(AutomationProcessState state)
        {
            // Setting the same state again raises no event.
            if (m_State == state) return;
            m_State = state;
            ProcessingStateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>OFF or WAITING after the recording list's switch, unless a run is busy.</summary>
        internal void UpdateState()
        {
            // A running list keeps BUSY; Run sets the final state itself.
            if (m_State == AutomationProcessState.BUSY) return;
            bool enabled = ActionListManager.Instance.RecordingAutomatedProcessingActions.Enabled;
            if (!enabled) SetState(AutomationProcessState.OFF);
            else if (m_State != AutomationProcessState.ERROR) SetState(AutomationProcessState.WAITING);
        }

        public static bool IsRecordingAutomatedProcessingEnabled()
        {
            ActionList list = ActionListManager.Instance.RecordingAutomatedProcessingActions;
            using (new ActionListLock(list)) return list.Enabled;
        }

        public static RecordingStartMoment RecordingAutomatedProcessingStartMoment()
        {
            ActionList list = ActionListManager.Instance.RecordingAutomatedProcessingActions;
            using (new ActionListLock(list)) return list.StartMoment;
        }

        /// <summary>Runs the recording automated processing now (the data automation calls it at its moment).</summary>
        public static ScriptActionResult StartRecordingAutomatedProcessing(IWin32Window owner)
        {
            return Instance.Run(ActionListManager.Instance.RecordingAutomatedProcessingActions, owner, "Recording automated processing");
        }

        /// <summary>Runs the display processing list on the active display.</summary>
        public static ScriptActionResult HandleProcessDisplay(TimeDisplayLib.ITimeDisplay display, IWin32Window owner)
        {
            return Instance.Run(ActionListManager.Instance.DisplayProcessingActions, owner, "Display processing");
        }

        /// <summary>Sets up the display processing list.</summary>
        public static DialogResult HandleDisplayPostProcessingSetup(TimeDisplayLib.ITimeDisplay display, IWin32Window owner)
        {
            return Setup(ActionListManager.Instance.DisplayProcessingActions, owner, "Display processing", false, null);
        }

        /// <summary>Sets up the file post-processing list.</summary>
        public static DialogResult HandleFilePostProcessingSetup(IWin32Window owner)
        {
            return Setup(ActionListManager.Instance.FilePostProcessingActions, owner, "File post-processing", false, null);
        }

        /// <summary>
        /// Sets up the recording automated processing. A stored preset (the DataAutomation_Settings
        /// setting) names the start moment to offer first.
        /// </summary>
        public static DialogResult HandleRecordingAutomatedProcessingSetup(string settings, IWin32Window owner)
        {
            RecordingStartMoment preset;
            // Case is ignored and a null setting counts as empty, which parses to no preset; the
            // dialog then shows the list's stored moment.
            bool hasPreset = Enum.TryParse(settings ?? string.Empty, true, out preset);
            return Setup(ActionListManager.Instance.RecordingAutomatedProcessingActions, owner, "Recording automated processing", true,
                hasPreset ? (RecordingStartMoment?)preset : null);
        }

        private static DialogResult Setup(ActionList list, IWin32Window owner, string title, bool withMoment, RecordingStartMoment? preset)
        {
            using (ActionListSetupDialog dialog = new ActionListSetupDialog(title, withMoment))
            {
                // The lock is held only while copying into and out of the dialog, not while the
                // user edits, so a run can take its snapshot meanwhile.
                using (new ActionListLock(list)) dialog.Load(list, preset);
                DialogResult result = dialog.ShowDialog(owner);
                if (result == DialogResult.OK)
                {
                    using (new ActionListLock(list)) dialog.Store(list);
                    // Refreshes the state, since the dialog may have switched the recording list
                    // on or off.
                    Instance.UpdateState();
                }
                return result;
            }
        }

        /// <summary>
        /// Runs the actions in order; an Error or Cancel goes to the user (or the log in silent
        /// mode), Stop ends the run. The state is BUSY meanwhile and ERROR after a failure.
        /// </summary>
        internal ScriptActionResult Run(ActionList list, IWin32Window owner, string name)
        {
            IScriptAction[] actions;
            // Runs on a copy of the actions, so a Store during the run does not change what this
            // run executes.
            using (new ActionListLock(list)) actions = list.Actions.ToArray();
            SetState(AutomationProcessState.BUSY);
            ScriptActionResult result = ScriptActionResult.Success;
            bool failed = false;
            Report(string.Format("{0}: {1} action(s)", name, actions.Length));
            AutomationScriptContext context = new AutomationScriptContext(owner);
            foreach (IScriptAction action in actions)
            {
                string text = (action as IScriptActionInfo)?.Text ?? action.GetType().Name;
                try
                {
                    // Error and Cancel do not stop the loop; the next action still runs.
                    result = action.RunAction(context);
                }
                catch (Exception e)
                {
                    Trace.TraceError("Automation action {0}: {1}", text, e);
                    // An exception from an action is logged and counted as Error.
                    result = ScriptActionResult.Error;
                }
                Report(string.Format("{0}: {1}", text, result));
                if (result != ScriptActionResult.Success) failed = true;
                if (result == ScriptActionResult.Stop) break;
            }
            SetState(failed ? AutomationProcessState.ERROR : AutomationProcessState.WAITING);
            // After a clean run UpdateState turns WAITING into OFF if the recording list has been
            // disabled meanwhile.
            if (!failed) UpdateState();
            // A failed run returns the last action's result, or Error if that last one succeeded.
            // Example: results Error then Success return Error; Success then Stop return Stop and
            // leave ERROR; an empty list returns Success.
            return failed ? (result == ScriptActionResult.Success ? ScriptActionResult.Error : result) : ScriptActionResult.Success;
        }

        /// <summary>The script context of an automation run.</summary>
        private sealed class AutomationScriptContext : IScriptContext
        {
            public AutomationScriptContext(IWin32Window owner) { OwnerWindow = owner; }

            public IWin32Window OwnerWindow { get; private set; }

            public ScriptActionResult NotifyUser(IScriptAction action, string message, ScriptActionResult actionResult)
            {
                Trace.TraceWarning("Automation: {0}", message);
                // In silent mode the message goes only to the trace, and the action's result comes
                // back unchanged.
                if (ProgramProvider.SilentMode) return actionResult;
                MessageBox.Show(OwnerWindow, message, (action as IScriptActionInfo)?.Text ?? string.Empty, MessageBoxButtons.OK,
                    actionResult == ScriptActionResult.Success ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
                return actionResult;
            }
        }
    }
}
