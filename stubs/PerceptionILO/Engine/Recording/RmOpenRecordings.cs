// Stand-in for the acquisition engine (Perception.ILO): the recordings open in the recording manager, each under
// a reference name. A recording of this engine opens directly; any other file goes to the registered loader
// that answers highest to CanLoadRecording.
using System;
using System.IO;
using System.Linq;
using Perception.ILO.Engine.Recording;

namespace Perception.ILO.Engine
{
    public class RmOpenRecordings : EngineCollection<RmOpenRecording>
    {
        public delegate void RecordingOpenedDelegate(object sender, string Name, string ReferenceName);
        public delegate void RecordingClosedDelegate(object sender, string Name, string ReferenceName);

        public event RecordingOpenedDelegate RecordingOpened;
        public event RecordingClosedDelegate RecordingClosed;

        readonly RecordingManager m_Manager;

        internal RmOpenRecordings(RecordingManager manager)
        {
            m_Manager = manager;
        }

        /// <summary>The recording open under the reference name "Active", null when there is none.</summary>
        public RmOpenRecording ActiveRecording =>
            this.FirstOrDefault(r => string.Equals(r.ReferenceName, RecordingManager.ActiveReference, StringComparison.OrdinalIgnoreCase));

        /// <summary>The open recording of that file, null when it is not open.</summary>
        public RmOpenRecording GetItemByPath(string FullPath) =>
            this.FirstOrDefault(r => string.Equals(Path.GetFullPath(r.FullPath), Path.GetFullPath(FullPath), StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Opens a recording file under a reference name; what was open under that name is closed first. Throws
        /// FileNotFoundException for a missing file and InvalidDataException for a file no loader reads.
        /// </summary>
        public void OpenRecording(string FullPath, string ReferenceName, out RmOpenRecording OpenRecording)
        {
            var open = this.FirstOrDefault(r => string.Equals(r.ReferenceName, ReferenceName, StringComparison.OrdinalIgnoreCase));
            if (open != null && string.Equals(open.FullPath, FullPath, StringComparison.OrdinalIgnoreCase))
            {
                OpenRecording = open;
                return;
            }
            if (!File.Exists(FullPath))
                throw new FileNotFoundException("The recording does not exist.", FullPath);
            object recording = (object)EngineRecording.TryOpen(FullPath) ?? m_Manager.FileLoaders.Load(FullPath);
            if (recording == null)
                throw new InvalidDataException("No recording loader reads " + FullPath);
            if (open != null)
                CloseRecording(open.FullPath, open.ReferenceName);
            OpenRecording = new RmOpenRecording(FullPath, ReferenceName, (RecordingInterface.IRecording)recording);
            AddOpen(OpenRecording);
        }

        /// <summary>Closes the recording of that file opened under the reference name.</summary>
        public void CloseRecording(string FullPath, string ReferenceName)
        {
            var open = this.FirstOrDefault(r => string.Equals(r.FullPath, FullPath, StringComparison.OrdinalIgnoreCase)
                && string.Equals(r.ReferenceName, ReferenceName, StringComparison.OrdinalIgnoreCase));
            if (open == null || !Remove(open))
                return;
            open.Withdraw();
            RecordingClosed?.Invoke(this, open.FullPath, open.ReferenceName);
        }

        /// <summary>Makes a recording the engine starts writing the active one.</summary>
        internal void OpenActive(EngineRecording recording)
        {
            var active = ActiveRecording;
            if (active != null)
                CloseRecording(active.FullPath, active.ReferenceName);
            AddOpen(new RmOpenRecording(recording.FullPath, RecordingManager.ActiveReference, recording));
        }

        void AddOpen(RmOpenRecording open)
        {
            Add(open);
            open.Publish();
            RecordingOpened?.Invoke(this, open.FullPath, open.ReferenceName);
        }

        internal void CloseAll()
        {
            foreach (var open in ToList())
                CloseRecording(open.FullPath, open.ReferenceName);
        }
    }
}
