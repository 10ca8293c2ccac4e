using System;
using System.Windows.Forms;
using Perception.Win32;

namespace Perception
{
    /// <summary>
    /// Wrapper for the active recording and its storages.
    /// </summary>
    internal class ActiveExperimentInfo : IDisposable
    {
         // States that the 'CanSave' property can be in.
        enum CanSaveState
        {
            /// <summary>
            /// Unknown means the IExperiment query has not been made yet; it must stay zero so a
            /// new instance starts out unknown.
            /// </summary>
            Unknown = 0,
            False   = 1,
            True    = 2, 
        }

        private RecordingInterface.IRecording m_Recording = null;
        private NSS.INSSStorage m_StoreRoot = null;
        private NSS.INSSStorage m_StoreSystem = null;

        /// <summary>
        /// Cached value of a recording's CanSave state, so the cast to IExperiment is only needed
        /// while the state is still unknown.
        /// </summary>
        CanSaveState m_CanSave = CanSaveState.Unknown;

        /// <summary>
        /// Constructor gets storages from recording interface.
        /// </summary>
        /// <param name="Recording">The recording.</param>
        public ActiveExperimentInfo(RecordingInterface.IRecording Recording)
        {
            // A plain recording leaves both storages null, so IsValidInfo stays false and CanSave
            // falls back to the experiment check.
            m_Recording = Recording;
            if (Recording is RecordingInterface.IExperiment)
            {
                // The storages arrive as untyped objects; an object that is not an INSSStorage
                // becomes null instead of throwing.
                Object storeRoot, storeSystem;
                ((RecordingInterface.IExperiment)m_Recording).GetStorages(out storeRoot, out storeSystem);
                m_StoreRoot = storeRoot as NSS.INSSStorage;
                m_StoreSystem = storeSystem as NSS.INSSStorage;
            }
        }

        /// <summary>
        /// Constructor provides storages.
        /// </summary>
        /// <param name="Recording">The recording.</param>
        /// <param name="StoreRoot">The store root.</param>
        /// <param name="StoreSystem">The store system.</param>
        public ActiveExperimentInfo(RecordingInterface.IRecording Recording, NSS.INSSStorage StoreRoot, NSS.INSSStorage StoreSystem)
        {
            m_Recording = Recording;
            m_StoreRoot = StoreRoot;
            m_StoreSystem = StoreSystem;
            // With storages supplied, CanSave is fixed here from IsValidInfo and the recording's
            // own CanSave is never queried.
            m_CanSave = IsValidInfo ? CanSaveState.True : CanSaveState.False;
        }

        #region operations

        /// <summary>
        /// Is this a valid experiment info
        /// </summary>
        public bool IsValidInfo
        {
            // All three references are required; Dispose clears them, so this is also false after
            // disposal.
            get { return (null != m_Recording) && (null != m_StoreRoot) && (null != m_StoreSystem); }
        }

        /// <summary>
        /// Does the experiment have data to save? Does cast to IExperiment while the state is unknown.
        /// </summary>
        public bool CanSave
        {
            get
            {
                // Determine the state by casting to IExperiment.
                if (CanSaveState.Unknown == m_CanSave)
                {
                    // For a non-experiment the state stays Unknown, so this check runs again on
                    // every call and returns false each time.
                    if (Recording is RecordingInterface.IExperiment)
                    {
                        // Once resolved, the answer is cached and later changes to the
                        // experiment's CanSave are not seen.
                        m_CanSave = ((RecordingInterface.IExperiment)Recording).CanSave ? CanSaveState.True : CanSaveState.False;
                    }
                }
                // Cache the result so this cast only needs to happen once.
                return CanSaveState.True == m_CanSave;
            }
        }

        #region properties
        /// <summary>
        /// Recording in Experimental Workbook window - can be a recording or an experiment.
        /// All experiments are recordings, but most recordings are not experiments.
        /// </summary>
        public RecordingInterface.IRecording Recording
        {
            get { return m_Recording; }
        }

        /// <summary>
        /// NSS storage of the experiment (or file).
        /// </summary>
        public NSS.INSSStorage StoreRoot
        {
            get { return m_StoreRoot; }
        }

        /// <summary>
        /// The 'System' NSS storage of the experiment.
        /// </summary>
        public NSS.INSSStorage StoreSystem
        {
            get { return m_StoreSystem; }
        }

        #endregion

        #endregion

        #region IDisposable

        /// <summary>
        /// Flushes the storages and releases the references to the recording and its storages.
        /// </summary>
        public void Dispose()
        {
            // Flush the system storage.
            try { if (null != m_StoreSystem) m_StoreSystem.Flush(); }
            catch (Exception toIgnore) { percLib32.PERC_ASSERT_FAILURE_EXCEPTION(toIgnore); }

            // Flush the root storage.
            try { if (null != m_StoreRoot) m_StoreRoot.Flush(); }
            catch (Exception toIgnore) { percLib32.PERC_ASSERT_FAILURE_EXCEPTION(toIgnore); }

            // The references are cleared only after both flushes, so a flush failure still
            // releases them. Each flush has its own try block, so a failure on the system storage
            // does not skip the root.
            m_Recording = null;
            m_StoreSystem = null;
            m_StoreRoot = null;

            // Collection is deferred to idle time so the released references can be collected
            // without blocking the caller.
            Common.GCSupport.CollectOnIdle();
        }

        #endregion
    }
}
