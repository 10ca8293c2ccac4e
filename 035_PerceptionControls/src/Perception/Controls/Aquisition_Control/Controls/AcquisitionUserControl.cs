/*
 * Shows four acquisition keys in a TaskPanel, and each click is passed to the attached group
 * (Pause, Run, Stop, ManualTrigger); a click does nothing while no group is set. UpdateKeys
 * recomputes which keys are enabled from the group's AcquisitionIdle and StorageActive. That
 * happens when Group changes, when SuspendUpdate is cleared, and when the group raises its
 * acquisition-state or storage events. Those events are posted to the UI thread once the handle
 * exists. Setting Group detaches the old group's handlers before attaching the new ones, and
 * disposal sets Group to null so the group's events no longer reference this control.
 */
namespace Perception.Controls.Aquisition_Control.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Perception.ILO.Engine;

    /// <summary>
    /// The acquisition keys of a group: Preview (acquire without storing), Record, Stop and
    /// Trigger, each enabled as the group's state allows and following its state changes.
    /// While SuspendUpdate is set the keys are not refreshed.
    /// </summary>
    public class AcquisitionUserControl : TaskPanel
    {
        /// <summary>
        /// Labelled "Preview" below; its click calls Pause on the group.
        /// </summary>
        private readonly Button m_Pause = new Button();
        private readonly Button m_Run = new Button();
        private readonly Button m_Stop = new Button();
        private readonly Button m_Trigger = new Button();
        /// <summary>
        /// Null when no group is attached; the click handlers and UpdateKeys all check for this.
        /// </summary>
        private CtrlGroup m_Group;
        private bool m_SuspendUpdate;

        public AcquisitionUserControl()
        {
            Text = "Acquisition";
            // Four equal columns of 25 percent, one for each key, filled in the order the keys are
            // added below.
            TableLayoutPanel keys = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 4, RowCount = 1, BackColor = Color.Transparent };
            for (int i = 0; i < 4; i++)
                keys.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
            AddKey(keys, m_Pause, "Preview", (s, e) => m_Group?.Pause());
            AddKey(keys, m_Run, "Record", (s, e) => m_Group?.Run());
            AddKey(keys, m_Stop, "Stop", (s, e) => m_Group?.Stop());
            AddKey(keys, m_Trigger, "Trigger", (s, e) => m_Group?.ManualTrigger());
            Content.Controls.Add(keys);
            Height = 70;
            // No group is set yet, so this disables all four keys.
            UpdateKeys();
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CtrlGroup Group
        {
            get { return m_Group; }
            set
            {
                // Assigning the same group again returns here, so its handlers are never
                // subscribed twice.
                if (m_Group == value)
                    return;
                if (m_Group != null)
                {
                    m_Group.AcquisitionStateChanged -= Group_AcquisitionStateChanged;
                    m_Group.StorageActiveChanged -= Group_StorageActiveChanged;
                }
                m_Group = value;
                if (m_Group != null)
                {
                    m_Group.AcquisitionStateChanged += Group_AcquisitionStateChanged;
                    m_Group.StorageActiveChanged += Group_StorageActiveChanged;
                }
                UpdateKeys();
            }
        }

        public bool SuspendUpdate
        {
            get { return m_SuspendUpdate; }
            set
            {
                // UpdateKeys does nothing while the flag is set, so clearing it catches up on any
                // state changes skipped meanwhile; setting it to true refreshes nothing.
                m_SuspendUpdate = value;
                if (!value)
                    UpdateKeys();
            }
        }

        public Font FontPauseButton { get { return m_Pause.Font; } set { m_Pause.Font = value; } }
        public Font FontRunButton { get { return m_Run.Font; } set { m_Run.Font = value; } }
        public Font FontStopButton { get { return m_Stop.Font; } set { m_Stop.Font = value; } }
        public Font FontTriggerButton { get { return m_Trigger.Font; } set { m_Trigger.Font = value; } }

        protected override void Dispose(bool disposing)
        {
            // Going through the Group setter unsubscribes this control from the group's events.
            if (disposing)
                Group = null;
            base.Dispose(disposing);
        }

        private static void AddKey(TableLayoutPanel keys, Button key, string text, EventHandler click)
        {
            key.Text = text;
            key.Dock = DockStyle.Fill;
            key.Click += click;
            keys.Controls.Add(key);
        }

        private void Group_AcquisitionStateChanged(object sender, int running, int oneShot, int stopping, int paused, int idle)
        {
            UpdateKeysOnUI();
        }

        private void Group_StorageActiveChanged(object sender, bool newVal)
        {
            UpdateKeysOnUI();
        }

        private void UpdateKeysOnUI()
        {
            // An event raised on another thread is posted to the UI thread. Without a handle there
            // is nothing to post to, so the keys are updated directly on the calling thread.
            if (IsHandleCreated && InvokeRequired)
                BeginInvoke(new Action(UpdateKeys));
            else
                UpdateKeys();
        }

        private void UpdateKeys()
        {
            if (m_SuspendUpdate)
                return;
            bool hasGroup = m_Group != null;
            // A missing group counts as idle, but the hasGroup terms below still disable every key
            // in that case.
            bool idle = !hasGroup || m_Group.AcquisitionIdle;
            bool storing = hasGroup && m_Group.StorageActive;
            // Worked cases: idle and not storing enables Preview and Record only. Acquiring
            // without storing enables Record, Stop and Trigger. Storing enables Preview, Stop and
            // Trigger, with Record off.
            m_Pause.Enabled = hasGroup && (idle || storing);
            m_Run.Enabled = hasGroup && !storing;
            m_Stop.Enabled = hasGroup && !idle;
            m_Trigger.Enabled = hasGroup && !idle;
        }
    }
}
