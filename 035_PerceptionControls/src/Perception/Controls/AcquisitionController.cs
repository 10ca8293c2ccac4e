/*
 * Subscribes once to the group's acquisition and storage events. On each event it recomputes a
 * single state from the recorder counts, the storage flag and the auto-control status.
 * AcquisitionStateChanged is raised only when that state differs from the stored one.
 */
namespace Perception.Controls
{
    using System;
    using Perception.Controls.Enums;
    using Perception.ILO.Engine;

    /// <summary>
    /// Follows the acquisition of all recorders (the engine's GroupAll) and reports it as one
    /// simple state. The engine counts previewing and paused recorders alike; a pause that
    /// follows a recording is told apart by remembering that recording.
    /// </summary>
    public class AcquisitionController
    {
        public delegate void AcquisitionStateChangedDelegate(SimpleAcquisitionState newState);

        private static readonly object s_Lock = new object();
        private static AcquisitionController s_Instance;

        private readonly CtrlGroup m_Group;
        private SimpleAcquisitionState m_State = SimpleAcquisitionState.NotAcquiring;

        public event AcquisitionStateChangedDelegate AcquisitionStateChanged;

        private AcquisitionController(CtrlGroup group)
        {
            m_Group = group;
            // With a null group nothing is subscribed, so the state stays NotAcquiring and the
            // event never fires.
            if (m_Group != null)
            {
                m_Group.AcquisitionStateChanged += Group_AcquisitionStateChanged;
                m_Group.StorageActiveChanged += Group_StorageActiveChanged;
                // The first evaluation has no recording before it, so a pause present at creation
                // reads as Previewing.
                m_State = Evaluate(SimpleAcquisitionState.NotAcquiring);
            }
        }

        public static AcquisitionController Instance
        {
            get
            {
                lock (s_Lock)
                {
                    if (s_Instance == null)
                        s_Instance = new AcquisitionController(CtrlAcquisitionSystemFactory.Create().Groups.GroupAll);
                    return s_Instance;
                }
            }
        }

        public SimpleAcquisitionState GetAcquisitionState()
        {
            return m_State;
        }

        private void Group_AcquisitionStateChanged(object sender, int running, int oneShot, int stopping, int paused, int idle)
        {
            Update();
        }

        private void Group_StorageActiveChanged(object sender, bool newVal)
        {
            Update();
        }

        private void Update()
        {
            SimpleAcquisitionState state;
            // Evaluating and storing under the lock keeps two engine events from reporting the
            // same change twice. The event is raised after the lock is released, on whatever
            // thread the engine event came from.
            lock (s_Lock)
            {
                state = Evaluate(m_State);
                if (state == m_State)
                    return;
                m_State = state;
            }
            AcquisitionStateChanged?.Invoke(state);
        }

        private SimpleAcquisitionState Evaluate(SimpleAcquisitionState previous)
        {
            GroupAcquisitionState counts = m_Group.GetGroupAcquisitionState();
            // Stopping recorders count as acquiring; idle ones are not counted.
            if (counts.iRun + counts.iOneShot + counts.iPause + counts.iStop == 0)
                return SimpleAcquisitionState.NotAcquiring;
            if (m_Group.StorageActive && counts.iRun + counts.iOneShot > 0)
            {
                m_Group.GetAcquisitionAutoControlStatus(out bool autoControlled, out _, out _, out _);
                return autoControlled ? SimpleAcquisitionState.Recording : SimpleAcquisitionState.RecordingManual;
            }
            // Example: with previous Recording, counts of iRun 0 and iPause 2 give Paused, which
            // persists while the pause lasts. The same counts after Previewing give Previewing.
            bool wasRecording = previous == SimpleAcquisitionState.Recording || previous == SimpleAcquisitionState.RecordingManual || previous == SimpleAcquisitionState.Paused;
            return counts.iPause > 0 && wasRecording ? SimpleAcquisitionState.Paused : SimpleAcquisitionState.Previewing;
        }
    }
}
