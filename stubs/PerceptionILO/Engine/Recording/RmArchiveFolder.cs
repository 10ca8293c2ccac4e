// Stand-in for the acquisition engine (Perception.ILO): an archive folder of recordings on a mainframe; it raises RecordingAdded for each new recording in it.

namespace Perception.ILO.Engine
{
    public class RmArchiveFolder
    {
        public delegate void RecordingAddedDelegate(object sender, RmRecording recording);

        public event RecordingAddedDelegate RecordingAdded;

        internal RmArchiveFolder(string name, string path, RmArchiveFolderType type)
        {
            Name = name;
            Path = path;
            FolderType = type;
        }

        public string Name { get; }
        internal string Path { get; }
        public RmArchiveFolderType FolderType { get; }

        internal void Add(RmRecording recording) => RecordingAdded?.Invoke(this, recording);
    }
}
