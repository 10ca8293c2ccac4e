namespace Perception.Common
{
    using System.IO;
    using Perception.ILO.Engine;
    using RecordingInterface;

    /// <summary>
    /// The active recording (the one the recording manager has open under the name "Active") and
    /// the names derived from it.
    /// </summary>
    public static class RecordingHelper
    {
        public static IRecording GetActiveRecording()
        {
            RmOpenRecording active = RecordingManagerFactory.Create().OpenRecordings.ActiveRecording;
            return active == null ? null : active.RecordingInterface as IRecording;
        }

        /// <summary>
        /// The active recording's file name without its extension; empty without one.
        /// </summary>
        public static string GetExportRecordingName()
        {
            IRecording recording = GetActiveRecording();
            return recording == null || string.IsNullOrEmpty(recording.Filename) ? string.Empty : Path.GetFileNameWithoutExtension(recording.Filename);
        }

        /// <summary>
        /// The folder of the active recording; without one, the folder new recordings go to.
        /// </summary>
        public static string GetRecordingStorageLocation()
        {
            IRecording recording = GetActiveRecording();
            if (recording != null && !string.IsNullOrEmpty(recording.Filename))
            {
                return Path.GetDirectoryName(recording.Filename);
            }
            return RecordingManagerFactory.Create().RemoteStorageLocation;
        }
    }
}
