/*
 * Keeps one merge state and one start time per recording name in a dictionary, and shows them in a
 * details window. s_Lock guards both the lazy creation of the single instance and every access to
 * the dictionary, so updates may come from any thread. ShowOrActivateDetails keeps the window it
 * gets back, so that a later call or CloseDialog can reach it.
 */
namespace Perception.Controls.VoiceMarkRecorder
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Perception.AutoMerge;

    /// <summary>
    /// Keeps the automatic-merge state of each recording (by name) and shows it in a details
    /// window.
    /// </summary>
    public class AutoMergeStatusProvider
    {
        private static readonly object s_Lock = new object();
        private static AutoMergeStatusProvider s_Instance;

        /// <summary>
        /// Names are compared ignoring case, so "Run1" and "run1" share one entry and the later
        /// update replaces the earlier one.
        /// </summary>
        private readonly Dictionary<string, KeyValuePair<AutoMergeStatus, string>> m_Recordings = new Dictionary<string, KeyValuePair<AutoMergeStatus, string>>(StringComparer.OrdinalIgnoreCase);
        private InformationDetailsForm m_Details;

        public static AutoMergeStatusProvider Instance
        {
            get
            {
                lock (s_Lock)
                {
                    if (s_Instance == null)
                        s_Instance = new AutoMergeStatusProvider();
                    return s_Instance;
                }
            }
        }

        public void UpdateRecordingStatus(string name, AutoMergeStatus status, string startTime)
        {
            lock (s_Lock)
                m_Recordings[name ?? string.Empty] = new KeyValuePair<AutoMergeStatus, string>(status, startTime ?? string.Empty);
        }

        /// <summary>
        /// True while a merge is in progress.
        /// </summary>
        public bool GetMergeStatus()
        {
            lock (s_Lock)
                return m_Recordings.Values.Any(s => s.Key == AutoMergeStatus.InProgress);
        }

        public void ShowOrActivateDetails(IWin32Window owner)
        {
            m_Details = InformationDetailsForm.ShowOrActivate(m_Details, "Automatic merge", Details, owner as Control);
        }

        public void CloseDialog()
        {
            if (m_Details != null && !m_Details.IsDisposed)
                m_Details.Close();
            m_Details = null;
        }

        private IList<KeyValuePair<string, string>> Details()
        {
            lock (s_Lock)
                return m_Recordings.Select(r => new KeyValuePair<string, string>(r.Key, r.Value.Key + (r.Value.Value.Length > 0 ? " (" + r.Value.Value + ")" : string.Empty))).ToList();
        }
    }
}
