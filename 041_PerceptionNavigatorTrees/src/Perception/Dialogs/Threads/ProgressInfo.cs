namespace Perception.Dialogs.Threads
{
    /// <summary>
    /// What a worker tells the progress wait dialog that shows while it works: the message the dialog
    /// shows (it may change while the dialog is open), and whether the user cancelled.
    /// </summary>
    public class ProgressInfo
    {
        private readonly object m_Lock = new object();
        private string m_Message = string.Empty;
        private bool m_Cancel;

        /// <summary>
        /// Creates the information with its first cancel state.
        /// </summary>
        public ProgressInfo(bool cancel)
        {
            m_Cancel = cancel;
        }

        /// <summary>
        /// The message the dialog shows; the dialog picks up changes while it is open.
        /// </summary>
        public string Message
        {
            get { lock (m_Lock) return m_Message; }
            set { lock (m_Lock) m_Message = value ?? string.Empty; }
        }

        /// <summary>
        /// Set when the user pressed the dialog's Cancel button.
        /// </summary>
        public bool Cancel
        {
            get { lock (m_Lock) return m_Cancel; }
            set { lock (m_Lock) m_Cancel = value; }
        }
    }
}
