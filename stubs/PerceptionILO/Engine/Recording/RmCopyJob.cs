// Stand-in for the acquisition engine (Perception.ILO): one copy (or move) of a recording file from an archive folder to a folder on the PC.
using System;
using System.IO;

namespace Perception.ILO.Engine
{
    public class RmCopyJob
    {
        readonly bool m_Move;

        internal RmCopyJob(string fileName, RmArchiveFolder source, string destination, bool background, bool move, string recordingName)
        {
            SourceName = fileName;
            SourceLocation = source?.Name;
            SourcePath = source?.Path;
            DestinationLocation = destination;
            Background = background;
            m_Move = move;
            RecordingName = recordingName;
        }

        public string SourceName { get; }
        public string SourceLocation { get; }
        internal string SourcePath { get; }
        public string DestinationLocation { get; }
        public bool Background { get; }
        public string RecordingName { get; }
        public bool Succeeded { get; private set; }

        internal void Run()
        {
            try
            {
                string source = System.IO.Path.Combine(SourcePath ?? string.Empty, SourceName);
                Directory.CreateDirectory(DestinationLocation);
                string target = System.IO.Path.Combine(DestinationLocation, SourceName);
                if (m_Move)
                    File.Move(source, target);
                else
                    File.Copy(source, target, true);
                Succeeded = true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                Succeeded = false;
            }
        }
    }
}
