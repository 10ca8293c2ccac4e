/*
 * Shows the recording name as an editable user name and number, and writes edits back to the
 * recording manager. On the first handle creation it gets the manager and the GroupAll group from
 * their factories, subscribes to name and acquisition-state changes, and fills the fields.
 * Disposal unsubscribes both. Events reach the UI thread through OnUI. ShowName sets m_Busy so
 * that filling the fields from code is not written back by WriteName. ShowState allows editing
 * only while the group is idle.
 */
namespace Perception.Controls.Aquisition_Control.Controls
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Perception.ILO.Engine;

    /// <summary>
    /// The name of the next recording: a user name and a sequence number, read from and written
    /// to the recording manager (SetUserNameAndNumber). They can be edited only while nothing
    /// acquires; while recording the panel shows the current recording's name. With the program
    /// set, an experiment (a workbench stored with a recording) can be loaded from here.
    /// </summary>
    public class ExperimentNameControl : TaskPanel
    {
        private readonly TextBox m_Name = new TextBox();
        private readonly NumericUpDown m_Number = new NumericUpDown();
        private readonly Button m_LoadExperiment = new Button();
        private RecordingManager m_RecordingManager;
        private CtrlGroup m_Group;
        private IProgram m_Program;
        /// <summary>
        /// True only while ShowName fills the fields, so the change events raised meanwhile are not
        /// written back to the manager.
        /// </summary>
        private bool m_Busy;

        public ExperimentNameControl()
        {
            Text = "Experiment name";
            // Numbers range from 1 to 999999; ShowName clamps every parsed number into this range.
            m_Number.Minimum = 1;
            m_Number.Maximum = 999999;
            m_Number.Width = 70;
            m_Number.Dock = DockStyle.Right;
            m_Name.Dock = DockStyle.Fill;
            m_LoadExperiment.Text = "...";
            m_LoadExperiment.Width = 28;
            m_LoadExperiment.Dock = DockStyle.Right;
            m_LoadExperiment.Enabled = false;
            m_LoadExperiment.Click += (s, e) => m_Program?.Experiment?.Load(FindForm());
            Panel row = new Panel { Dock = DockStyle.Top, Height = m_Name.PreferredHeight + 4, BackColor = Color.Transparent };
            row.Controls.Add(m_Name);
            row.Controls.Add(m_Number);
            row.Controls.Add(m_LoadExperiment);
            Content.Controls.Add(row);
            Height = 50;

            // Each edit is written at once. WriteName ignores edits until OnHandleCreated has
            // created the recording manager, so the constructor's own settings never reach it.
            m_Name.TextChanged += (s, e) => WriteName();
            m_Number.ValueChanged += (s, e) => WriteName();
        }

        /// <summary>
        /// The running program, through which experiments are loaded.
        /// </summary>
        public void SetIProgram(IProgram program)
        {
            m_Program = program;
            // The load key is enabled only when the program offers an experiment; a null program
            // disables it.
            m_LoadExperiment.Enabled = program?.Experiment != null;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Runs once. A re-created handle keeps the existing manager and subscriptions, and in
            // the designer no manager is created, so WriteName stays inert there.
            if (m_RecordingManager != null || DesignMode)
                return;
            m_RecordingManager = RecordingManagerFactory.Create();
            m_RecordingManager.CurrentRecordingNameChanged += RecordingManager_CurrentRecordingNameChanged;
            // GroupAll may be null; ShowState then treats acquisition as idle and editing stays
            // enabled.
            m_Group = CtrlAcquisitionSystemFactory.Create().Groups.GroupAll;
            if (m_Group != null)
                m_Group.AcquisitionStateChanged += Group_AcquisitionStateChanged;
            // The fields are filled from the current name and state here, because the events only
            // report later changes.
            ShowName(m_RecordingManager.CurrentRecordingName);
            ShowState();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_RecordingManager != null)
                    m_RecordingManager.CurrentRecordingNameChanged -= RecordingManager_CurrentRecordingNameChanged;
                if (m_Group != null)
                    m_Group.AcquisitionStateChanged -= Group_AcquisitionStateChanged;
                // With the manager cleared, WriteName ignores any field change that arrives after
                // disposal.
                m_RecordingManager = null;
                m_Group = null;
            }
            base.Dispose(disposing);
        }

        private void RecordingManager_CurrentRecordingNameChanged(object sender, string recordingName, string fullName)
        {
            // Only recordingName is used; fullName is ignored.
            OnUI(() => ShowName(recordingName));
        }

        private void Group_AcquisitionStateChanged(object sender, int running, int oneShot, int stopping, int paused, int idle)
        {
            OnUI(ShowState);
        }

        private void OnUI(Action action)
        {
            // Events after disposal or before the handle exists are dropped; OnHandleCreated does
            // its own first fill.
            if (IsDisposed || !IsHandleCreated)
                return;
            if (InvokeRequired)
                BeginInvoke(action);
            else
                action();
        }

        private void ShowState()
        {
            bool idle = m_Group == null || m_Group.AcquisitionIdle;
            // The name and the number always share one enabled state.
            m_Name.Enabled = m_Number.Enabled = idle;
        }

        /// <summary>
        /// Splits "Run=012" or "Run012" into the user name and the number (1 when none).
        /// </summary>
        private void ShowName(string recordingName)
        {
            // Trace for "Run=012.rec": the extension is dropped, and the scan back over trailing
            // digits stops at '='. "012" parses to 12, and the user part "Run=" is trimmed to
            // "Run". With no trailing digits, or too many to fit an int, TryParse fails, number is
            // 0 and the clamp raises it to 1. A null name gives an empty user and 1.
            string name = Path.GetFileNameWithoutExtension(recordingName ?? string.Empty);
            int end = name.Length;
            while (end > 0 && char.IsDigit(name[end - 1]))
                end--;
            int.TryParse(name.Substring(end), out int number);
            string user = name.Substring(0, end).TrimEnd('=');
            // finally clears the flag even if setting a field throws, so later user edits are
            // still written.
            m_Busy = true;
            try
            {
                m_Name.Text = user;
                m_Number.Value = Math.Max(m_Number.Minimum, Math.Min(m_Number.Maximum, number));
            }
            finally
            {
                m_Busy = false;
            }
        }

        private void WriteName()
        {
            // An empty or whitespace-only name is never written, so the manager keeps its previous
            // name; the text is trimmed before it is sent.
            if (m_Busy || m_RecordingManager == null || m_Name.Text.Trim().Length == 0)
                return;
            m_RecordingManager.SetUserNameAndNumber(m_Name.Text.Trim(), (int)m_Number.Value);
        }
    }
}
