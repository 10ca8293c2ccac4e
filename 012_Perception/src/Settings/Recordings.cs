/*
 * Moves the recording and storage options between the settings store and the recordings page
 * control. Apply copies each control value into the store. It pushes auto-merge to the global
 * manager as soon as that flag changes. It refreshes storage flags once at the end if any of the
 * single-file, split, suspend, store-settings, rollover mode or rollover time options changed.
 * Default reloads every option from its declared default through GetPropDefault, without saving.
 * The control is created in CreateUserControl, which has to run before Apply or Default.
 */
namespace Perception.Settings
{
    using Perception.Settings.Controls;
    using Perception.Properties.Extensions;
    using System;
    using System.Windows.Forms;
    using Win32;

    /// <summary>
    /// Implementation of the Settings Page 
    /// </summary>
    internal class Recordings : ISettingsControl
    {
        /// <summary>
        /// The user control
        /// </summary>
        RecordingsControl m_RecordingsControl;

        public bool Apply()
        {
            // Only the options that affect storage flags set this; the storage-location and
            // merge-detail options below are saved without setting it, so they never trigger
            // UpdateStorageFlags.
            bool bChanged = false;

            // Written unconditionally because it plays no part in the change tracking.
            Properties.Settings.Default.ShowAdvancedRecordingActions = m_RecordingsControl.Setting_ShowAdvancedRecordingActions;

            // Each storage option is compared first, so bChanged records a real change and not a
            // rewrite of the same value.
            if(Properties.Settings.Default.SingleFileRecording != m_RecordingsControl.Setting_SingleFileRecording)
            {
                Properties.Settings.Default.SingleFileRecording = m_RecordingsControl.Setting_SingleFileRecording;
                bChanged = true;
            }

            if (Properties.Settings.Default.SplitRecording != m_RecordingsControl.Setting_SplitRecording)
            {
                Properties.Settings.Default.SplitRecording = m_RecordingsControl.Setting_SplitRecording;
                bChanged = true;
            }

            if (Properties.Settings.Default.SuspendStorageAtStart != m_RecordingsControl.Setting_SuspendAtStart)
            {
                Properties.Settings.Default.SuspendStorageAtStart = m_RecordingsControl.Setting_SuspendAtStart;
                bChanged = true;
            }

            if (Properties.Settings.Default.StoreSettings != m_RecordingsControl.Setting_StoreSettings)
            {
                Properties.Settings.Default.StoreSettings = m_RecordingsControl.Setting_StoreSettings;
                bChanged = true;
            }

            // Note that .UseContinuousRollover can only be change if .SplitRecording is enabled
            if (Properties.Settings.Default.UseContinuousRollover != m_RecordingsControl.Setting_UseContinuousRollover && m_RecordingsControl.Setting_SplitRecording)
            {
                // When split recording is off in the control, the stored rollover mode stays as it
                // was, whatever the control shows.
                Properties.Settings.Default.UseContinuousRollover = m_RecordingsControl.Setting_UseContinuousRollover;
                bChanged = true;
            }

            if (Properties.Settings.Default.RolloverInSeconds != m_RecordingsControl.Setting_RolloverInSeconds)
            {
                Properties.Settings.Default.RolloverInSeconds = m_RecordingsControl.Setting_RolloverInSeconds;
                bChanged = true;
            }

            if (Properties.Settings.Default.AutoMergeStorageEnabled != m_RecordingsControl.Setting_AutoMergeEnabled)
            {
                Properties.Settings.Default.AutoMergeStorageEnabled = m_RecordingsControl.Setting_AutoMergeEnabled;
                // Auto-merge is applied to the global manager right away instead of through
                // bChanged, and it does not count as a storage-flag change.
                GlobalManager.Instance.SetAutoMerge(Properties.Settings.Default.AutoMergeStorageEnabled);
            }

            if (Properties.Settings.Default.UseCurrentPerceptionStorage != m_RecordingsControl.Setting_UseCurrentStorageLocation)
            {
                Properties.Settings.Default.UseCurrentPerceptionStorage = m_RecordingsControl.Setting_UseCurrentStorageLocation;
            }

            if (Properties.Settings.Default.UseUserSelectedStorage != m_RecordingsControl.Setting_UseUserSelectedStorageLocation)
            {
                Properties.Settings.Default.UseUserSelectedStorage = m_RecordingsControl.Setting_UseUserSelectedStorageLocation;
            }

            if (Properties.Settings.Default.CurrentPerceptionStorage != m_RecordingsControl.Setting_CurrentPerceptionStorageLocation)
            {
                Properties.Settings.Default.CurrentPerceptionStorage = m_RecordingsControl.Setting_CurrentPerceptionStorageLocation;
            }

            if (Properties.Settings.Default.UserSelectedStorage != m_RecordingsControl.Setting_UserSelectedStorageLocation)
            {
                Properties.Settings.Default.UserSelectedStorage = m_RecordingsControl.Setting_UserSelectedStorageLocation;
            }

            if( Properties.Settings.Default.DeleteOriginalMergeFiles != m_RecordingsControl.Setting_DeleteAfterMerge )
            {
                Properties.Settings.Default.DeleteOriginalMergeFiles = m_RecordingsControl.Setting_DeleteAfterMerge;
            }

            if (Properties.Settings.Default.AutoMergeImmediately != m_RecordingsControl.Setting_AutoMergeImmediately)
            {
                Properties.Settings.Default.AutoMergeImmediately = m_RecordingsControl.Setting_AutoMergeImmediately;
            }

            if (Properties.Settings.Default.AutoMergeAfterRecordingClosed != m_RecordingsControl.Setting_AutoMergeAfterRecordingClosed)
            {
                Properties.Settings.Default.AutoMergeAfterRecordingClosed = m_RecordingsControl.Setting_AutoMergeAfterRecordingClosed;
            }

            // One refresh covers any number of changed options; for example, changing both
            // SplitRecording and RolloverInSeconds still calls UpdateStorageFlags once.
            if (bChanged)
            {
                GlobalManager.Instance.UpdateStorageFlags();
            }

            return true;
        }

        public void Default()
        {
            // Each fallback is used only when the setting name is not found in the store;
            // otherwise the declared default is used.
            m_RecordingsControl.Setting_ShowAdvancedRecordingActions = this.GetPropDefault("ShowAdvancedRecordingActions", false);
            m_RecordingsControl.Setting_SingleFileRecording = this.GetPropDefault("SingleFileRecording", true);
            m_RecordingsControl.Setting_SplitRecording = this.GetPropDefault("SplitRecording", false);
            m_RecordingsControl.Setting_SuspendAtStart = this.GetPropDefault("SuspendStorageAtStart", false);
            m_RecordingsControl.Setting_UseContinuousRollover = this.GetPropDefault("UseContinuousRollover", false);
            // A rollover of 10 seconds is used only when RolloverInSeconds is not a known setting.
            m_RecordingsControl.Setting_RolloverInSeconds = this.GetPropDefault("RolloverInSeconds", 10);
            m_RecordingsControl.Setting_StoreSettings = this.GetPropDefault("StoreSettings", false);
            m_RecordingsControl.Setting_AutoMergeEnabled = this.GetPropDefault("AutoMergeStorageEnabled", false);

            m_RecordingsControl.Setting_UseCurrentStorageLocation = this.GetPropDefault("UseCurrentPerceptionStorage", true);
            m_RecordingsControl.Setting_UseUserSelectedStorageLocation = this.GetPropDefault("UseUserSelectedStorage", false);
            m_RecordingsControl.Setting_CurrentPerceptionStorageLocation = this.GetPropDefault("CurrentPerceptionStorage", @"C:\Instrument Recordings");
            m_RecordingsControl.Setting_UserSelectedStorageLocation = this.GetPropDefault("UserSelectedStorage", @"C:\Instrument Recordings");

            m_RecordingsControl.Setting_DeleteAfterMerge        = this.GetPropDefault("DeleteOriginalMergeFiles", false);
            m_RecordingsControl.Setting_AutoMergeImmediately    = this.GetPropDefault("AutoMergeImmediately", false);
            m_RecordingsControl.Setting_AutoMergeAfterRecordingClosed = this.GetPropDefault("AutoMergeAfterRecordingClosed", true);
        }

        /// <summary>
        /// Looks up the setting by name and converts its declared DefaultValue to the setting's own
        /// type before casting to T. For example, an int setting whose default is held as the text
        /// "10" gives 10. The cast throws if T differs from the setting's type, and a default that
        /// can't be converted makes Convert.ChangeType throw; nothing here catches either.
        /// </summary>
        private T GetPropDefault<T>(string name, T defaultValue)
        {
            var prop = Properties.Settings.Default.Properties[name];
            if (prop != null)
            {
                return (T)Convert.ChangeType(prop.DefaultValue, prop.PropertyType);
            }
            return defaultValue;
        }

        public UserControl CreateUserControl()
        {
            // A new control is built when none exists or the previous one was disposed, so a
            // reopened page gets a live control.
            if (m_RecordingsControl == null || m_RecordingsControl.IsDisposed)
            {
                m_RecordingsControl = new RecordingsControl();
            }

            return m_RecordingsControl;
        }
    }
}
