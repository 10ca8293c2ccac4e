using RecordingInterface;

namespace Perception.Recording.Loader.Base
{
    /// <summary>
    /// A recording-loader plug-in: tells how well it reads a file (0: not at all) and makes a recording of it.
    /// The program registers each loader with the recording manager, which hands a file to the loader that
    /// answers highest.
    /// </summary>
    public abstract class DataRecordingLoader : IRecordingLoader
    {
        public abstract int CanLoadRecording(string Name);

        /// <summary>The file kind shown in the open dialog's filter.</summary>
        public abstract string Description { get; }

        /// <summary>The extensions without dot, separated by '|' (e.g. "uff|unv").</summary>
        public abstract string Extension { get; }

        public abstract IRecording LoadRecording(string Name);
    }
}
