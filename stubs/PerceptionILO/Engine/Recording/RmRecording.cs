// Stand-in for the acquisition engine (Perception.ILO): a recording in a mainframe archive folder.
using System.IO;

namespace Perception.ILO.Engine
{
    public class RmRecording
    {
        readonly RmArchiveFolder m_Folder;

        internal RmRecording(RmArchiveFolder folder, string name)
        {
            m_Folder = folder;
            Name = name;
        }

        public string Name { get; }

        public RmArchiveFolder GetArchiveFolder() => m_Folder;

        public void Delete() => File.Delete(System.IO.Path.Combine(m_Folder.Path, Name));
    }
}
