/*
 * Saves a copy of the active recording to a file and reports progress through IPerceptionProgress.
 * One constructor picks the description from the chosen recording section; the other takes an
 * advanced dialog that later configures the save. Save creates the target folder and fetches the
 * active recording. It then builds a native-format saver with flags from settings, lets the dialog
 * adjust it, saves, and writes the workbench into the same file name. The saver field is set only
 * for the duration of Save, so Completion and Abort have an effect only while a save is running.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Perception.Properties;
using Perception.Interfaces;
using System.Drawing;

namespace Perception
{
    class CopyRecording : IPerceptionProgress
    {
        #region Members

        /// <summary>
        /// Text returned by Description. Set once in a constructor and never changed afterwards.
        /// </summary>
        private string m_strDescription = string.Empty;
        private string m_strStatusDescription = string.Empty;
        /// <summary>
        /// Saver for the save in progress. Null before and after Save, which Completion and Abort
        /// check before using it.
        /// </summary>
        private RecordingLoaders.SaveRecording m_SaveRecording;
        private RecordingSection m_RecordingSection;
        private string m_strFileName = string.Empty;
        /// <summary>
        /// Optional; when set, Save lets it adjust the saver before saving.
        /// </summary>
        private Dialogs.SaveCopyAsAdvanced m_SaveCopyAsAdvancedDialog;

        #endregion

        #region Constructor
        /// <summary>
        /// Stores the section and file name, and picks the description by section. A section
        /// outside the four handled cases leaves the description empty.
        /// </summary>
        public CopyRecording(RecordingSection recordingSection, string strFileName)
        {
            m_RecordingSection = recordingSection;
            m_strFileName = strFileName;
            switch (recordingSection)
            {
                case RecordingSection.Full:
                    m_strDescription = Perception.Properties.Resources.IDS_COPYREC_FULL;
                    break;
                case RecordingSection.Selection:
                    m_strDescription = Perception.Properties.Resources.IDS_COPYREC_BETWEENCURSORS;
                    break;
                case RecordingSection.CurrentView:
                    m_strDescription = Perception.Properties.Resources.IDS_COPYREC_CURRENTVIEW;
                    break;
                case RecordingSection.CurrentSweep:
                    m_strDescription = Perception.Properties.Resources.IDS_COPYREC_CURRENTSWEEP;
                    break;
            }
            // The resource string is a format string that receives the file name as its first
            // argument.
            m_strStatusDescription = string.Format(Perception.Properties.Resources.IDS_COPYREC_STATUS, m_strFileName);
        }

        /// <summary>
        /// Used for the advanced copy: the section stays at its default, and the dialog supplies
        /// the save settings instead.
        /// </summary>
        public CopyRecording(string strFileName, Dialogs.SaveCopyAsAdvanced saveCopyAsAdvancedDialog)
        {
            m_strFileName = strFileName;
            m_SaveCopyAsAdvancedDialog = saveCopyAsAdvancedDialog;
            m_strDescription = Perception.Properties.Resources.IDS_COPYREC_DESCRIPTION;
            m_strStatusDescription = string.Format(Perception.Properties.Resources.IDS_COPYREC_STATUS, m_strFileName);
        }

        #endregion

        #region IPerceptionProgress Members

        /// <summary>
        /// Chooses the save flags: Sections when the SingleFileRecording setting is true, otherwise
        /// None. Any exception while reading the setting is swallowed and treated as not set.
        /// </summary>
        private static RecordingInterface.SaveRecordingFlags GetFlags()
        {
            try
            {
                if (Perception.Properties.Settings.Default.SingleFileRecording)
                {
                    return RecordingInterface.SaveRecordingFlags.Sections;
                }
            }
            catch
            {
            }
            return RecordingInterface.SaveRecordingFlags.None; //Normal, no changes
        }

        /// <summary>
        /// Creates the target directory if it is missing, then saves the active recording. It
        /// returns without saving when there is no active recording, even though the directory may
        /// already have been created.
        /// </summary>
        internal void Save()
        {
            string strDirectory = Path.GetDirectoryName(m_strFileName);
            if (!Directory.Exists(strDirectory))
            {
                Directory.CreateDirectory(strDirectory);
            }

            RecordingInterface.IRecording Recording = Common.RecordingHelper.GetActiveRecording();
            if (Recording == null)
                return;

            try
            {
                // A new saver is created for each call and kept in the field so that Completion
                // and Abort can reach it while Save runs.
                m_SaveRecording = new RecordingLoaders.SaveRecordingClass();
                m_SaveRecording.DataType = RecordingInterface.SaveDataType.Native;
                m_SaveRecording.Filename = this.m_strFileName;
                m_SaveRecording.Flags = GetFlags();

                // The dialog is applied after the default type, file name and flags are set, so it
                // can override them.
                if (m_SaveCopyAsAdvancedDialog != null)
                    m_SaveCopyAsAdvancedDialog.ConfigureSaveRecording(m_SaveRecording);

                m_SaveRecording.Save(Recording, null);
                // The workbench is written to the same file only after the recording save returns;
                // an exception from Save skips this step.
                Common.ProgramProvider.Program.Workbench.SaveInto(m_strFileName);
            }
            catch (Exception ex)
            {
                // Exceptions are reported through this call and not rethrown, so callers do not
                // learn whether the save failed.
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            // Cleared whether or not the save succeeded, which returns Completion to 0 and makes
            // Abort do nothing.
            m_SaveRecording = null;
        }

        public string Description
        {
            get { return m_strDescription; }
        }

        public string StatusDescription
        {
            get { return m_strStatusDescription; }
        }

        /// <summary>
        /// Progress as a whole number, computed as 100 × PercentComplete / PercentSaved. For
        /// example, PercentSaved 80 and PercentComplete 40 give 50. It is 0 when no save is running
        /// or when PercentSaved is not positive, which also prevents division by zero.
        /// </summary>
        public long Completion
        {
            get
            {
                RecordingInterface.SaveStatus Status;
                double PercentSaved, PercentComplete;
                int RemainingHours, RemainingMinutes;
                if (m_SaveRecording != null)
                {
                    m_SaveRecording.GetProgress(out Status, out PercentSaved, out PercentComplete, out RemainingHours, out RemainingMinutes);
                    if (PercentSaved > 0)
                        return (Int64)(100 * PercentComplete / PercentSaved);
                }
                return 0;
            }
        }

        /// <summary>
        /// Has no effect unless Save is currently running.
        /// </summary>
        public void Abort()
        {
            if (m_SaveRecording != null)
                m_SaveRecording.Abort();
        }

        public System.Drawing.Image Image
        {
            get { return Resources.Toolbar_icon15_CopyRecording; }
        }
        #endregion
    }
}
