using Perception.ILO.Engine;
using System;

namespace Perception.RTFormulaDatabase
{
    /// <summary>
    /// This class is used to track the acquisition state, to be able to generate the idle signal 
    /// </summary>
    public class RTFDBAcquisitionStateTracker : IAcquisitionState
    {
        /// <summary>
        /// Assigned once in the constructor. Every handler reads its Idle flag as the third
        /// condition for going idle.
        /// </summary>
        private IRTFormulaDBWrapper m_wrapper = null;
        private CtrlGroup m_grpAll = null;
        private AcquisitionState m_acqState = AcquisitionState.Uninitialized;

        #region Constructor
        /// <summary>
        /// If no acquisition system or group-all is available, nothing is hooked and CurrentState
        /// stays None.
        /// </summary>
        public RTFDBAcquisitionStateTracker(IRTFormulaDBWrapper wrapper)
        {
            m_wrapper = wrapper;
            CtrlAcquisitionSystem acqSystem = CtrlAcquisitionSystemFactory.Create();
            if (acqSystem != null)
            {
                m_grpAll = acqSystem.Groups.GroupAll;
            }

            if (m_grpAll != null)
            {
                // Both handlers are attached before the initial idle check, so a change that
                // happens during the check still gets handled.
                m_grpAll.AcquisitionStateChanged += new CtrlGroup.AcquisitionStateChangedDelegate(OnAcquisitionStateChanged);
                m_grpAll.StorageActiveChanged += OnStorageActiveChangedEx;

                // Check whether the system is already idle
                if( m_grpAll.AcquisitionIdle && !m_grpAll.StorageActive && m_wrapper.Idle )
                    CurrentState = AcquisitionState.Idle;
                else 
                    CurrentState = AcquisitionState.NotIdle;
            }
        }

        #endregion Constructor

        #region OnStorageActiveChanged
        /// <summary>
        /// Idle needs all three conditions: storage inactive, acquisition idle and the wrapper
        /// idle. This path checks the other two after storage turns off.
        /// </summary>
        private void OnStorageActiveChangedEx(object sender, System.Boolean newVal)
        {
            // Do nothing when data logging does not become idle
            if (newVal)
                return;

            // Unhook may run on another thread, so the field is read once into a local.
            CtrlGroup grp = m_grpAll; // Use this local copy for threading
            if (grp == null)
                return;

            if (!grp.AcquisitionIdle)
                return;

            if( !m_wrapper.Idle)
                return;

            CurrentState = AcquisitionState.Idle;

        }

        #endregion OnStorageActiveChanged

        #region OnAcquisitionStateChanged
        /// <summary>
        /// Handles acquisition state changes of the group
        /// </summary>
        private void OnAcquisitionStateChanged(object sender, System.Int32 Running, System.Int32 OneShot, System.Int32 Stopping, System.Int32 Paused, System.Int32 Idle)
        {
            // Only the Idle count may be non-zero. Any running, one-shot, stopping or paused
            // member keeps the state unchanged.
            if ((Running + OneShot + Stopping + Paused) > 0)
                return;

            CtrlGroup grp = m_grpAll; // Use this local copy for threading
            if (grp == null)
                return;

            if (grp.StorageActive)
                return;
            
            if (!m_wrapper.Idle)
                return;

            CurrentState = AcquisitionState.Idle;   
        }
        #endregion OnAcquisitionStateChanged

        #region Unhook
        /// <summary>
        /// Detaches both handlers so that no further Idle transitions are raised after the first
        /// one.
        /// </summary>
        private void Unhook()
        {
            CtrlGroup grp = m_grpAll;
            if (grp != null)
            {
                grp.AcquisitionStateChanged -= OnAcquisitionStateChanged;
                grp.StorageActiveChanged -= OnStorageActiveChangedEx;
            }
        }
        #endregion Unhook

        #region Public Events
        /// <summary>
        /// This event will be fired when the state changes
        /// </summary>
        public event AcquisitionStateChangedDelegate AcquisitionStateChanged;
        #endregion

        /// <summary>
        /// accessor to see the current state
        /// </summary>
        public AcquisitionState CurrentState
        {
            get { return m_acqState; }
            // Setting Idle always unhooks, even when the state is already Idle. After that no
            // handler can set the state again, so Idle is terminal for this instance.
            private set
            {
                if (value == AcquisitionState.Idle)
                {
                    Unhook();
                }

                // Listeners are only notified on a real change, so repeated Idle assignments fire
                // the event at most once.
                if (m_acqState != value)
                {
                    m_acqState = value;

                    AcquisitionStateChanged?.Invoke(m_acqState);        // fire the event to registered listeners
                }
            }
        }

    }
}
