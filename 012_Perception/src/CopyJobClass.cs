using System.Diagnostics;
using System.IO;
using System.Linq;
using Perception.ILO.Engine;

namespace Perception
{
    /// <summary>
    /// Checks on finished copy jobs.
    /// </summary>
    internal static class CopyJobClass
    {
        /// <summary>
        /// After a copy of one file of a recording: warns (log) when the copy failed or its
        /// destination folder holds no file; false then.
        /// </summary>
        public static bool CheckAndWarnMultiFile(RmCopyJob copyJob)
        {
            if (copyJob == null) return false;
            string destination = copyJob.DestinationLocation;
            bool hasFiles = !string.IsNullOrEmpty(destination) && Directory.Exists(destination)
                && Directory.EnumerateFiles(destination, "*", SearchOption.AllDirectories).Any();
            if (copyJob.Succeeded && hasFiles) return true;
            Trace.TraceWarning("Copy of '{0}' (recording '{1}') from '{2}' left '{3}' empty", copyJob.SourceName, copyJob.RecordingName, copyJob.SourceLocation, destination);
            return false;
        }
    }
}
