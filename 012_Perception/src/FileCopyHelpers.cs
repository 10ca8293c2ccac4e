using System;
using System.IO;
using Perception.ILO.Engine;

namespace Perception
{
    /// <summary>
    /// Paths for the file copy, move and folder name builders: the active archive (storage)
    /// location, a recording's folder and full file names.
    /// </summary>
    internal static class FileCopyHelpers
    {
        /// <summary>The recording manager's storage location; empty when there is none.</summary>
        public static string GetActiveArchiveLocation()
        {
            RecordingManager manager = RecordingSupport.Manager ?? RecordingManagerFactory.Create();
            return manager?.RemoteStorageLocation ?? string.Empty;
        }

        /// <summary>
        /// Replaces a recording's file name with its folder; false (unchanged) when the name has no
        /// folder.
        /// </summary>
        public static bool GetRecordingPath(ref string recording)
        {
            if (string.IsNullOrEmpty(recording)) return false;
            string folder = Path.GetDirectoryName(recording);
            if (string.IsNullOrEmpty(folder)) return false;
            recording = folder;
            return true;
        }

        /// <summary>Makes the path a full path; it stays unchanged when it is no valid path.</summary>
        public static void GetWindowsFullName(ref string path)
        {
            if (string.IsNullOrEmpty(path)) return;
            try
            {
                path = Path.GetFullPath(path);
            }
            catch (Exception e) when (e is ArgumentException || e is NotSupportedException || e is PathTooLongException)
            {
            }
        }
    }
}
