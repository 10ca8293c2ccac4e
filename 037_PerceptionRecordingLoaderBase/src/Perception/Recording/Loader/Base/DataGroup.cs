/*
 * Collects the recorders of one named group of a recording. Adding and reading both go through a
 * lock on the list, so recorders can be added on one thread while another reads them.
 */
using System.Collections.Generic;

namespace Perception.Recording.Loader.Base
{
    /// <summary>A group of recorders of a recording.</summary>
    public class DataGroup
    {
        private readonly List<DataRecorder> m_Recorders = new List<DataRecorder>();

        internal DataGroup(DataRecording Recording, string Name)
        {
            this.Recording = Recording;
            this.Name = Name;
        }

        public DataRecording Recording { get; private set; }

        public string Name { get; private set; }

        public void AddRecorder(DataRecorder Recorder)
        {
            lock (m_Recorders)
                m_Recorders.Add(Recorder);
        }

        internal List<DataRecorder> Recorders
        {
            get
            {
                // Returns a copy taken under the lock, so a caller can enumerate it while
                // recorders are still being added.
                lock (m_Recorders)
                    return new List<DataRecorder>(m_Recorders);
            }
        }
    }
}
