// Stand-in for the acquisition engine (Perception.ILO): the copy jobs that fetch recordings from archive folders to the PC; each finished copy raises CopyFinished.

namespace Perception.ILO.Engine
{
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
}
