// Stand-in for the acquisition engine (Perception.ILO): the archive folders of recordings kept on mainframes and
// the copy jobs that fetch them to the PC. The simulated mainframes record to the PC, so their archives stay
// empty and no copy job starts by itself.
using System;
using System.Collections.Generic;
using System.IO;

namespace Perception.ILO.Engine
{
    public class RmArchiveFolders : EngineCollection<RmArchiveFolder>
    {
        internal RmArchiveFolders()
        {
        }
    }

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

    public class RmCopyJobs : EngineCollection<RmCopyJob>
    {
        public delegate void CopyFinishedDelegate(object sender, RmCopyJob CopyJob);

        public event CopyFinishedDelegate CopyFinished;

        internal RmCopyJobs()
        {
        }

        /// <summary>Queues the copy of a recording file from an archive folder to a destination folder.</summary>
        public void AddCopyJob(string FileName, RmArchiveFolder Source, string Destination, bool Background, bool Move, string RecordingName)
        {
            Add(new RmCopyJob(FileName, Source, Destination, Background, Move, RecordingName));
        }

        /// <summary>Carries out the queued copies; each raises CopyFinished.</summary>
        public void StartCopy()
        {
            foreach (var job in ToList())
            {
                job.Run();
                Remove(job);
                CopyFinished?.Invoke(this, job);
            }
        }
    }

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
