/*
 * Fills export and picture file names from a recording. The name is the recording's file name
 * without folder or extension, and the folder is its directory, so D:\Tests\Run1.pnrf gives Run1
 * and D:\Tests. With no recording or no file name, both become empty.
 */
using System.IO;
using Perception.Core.FileSystem;
using Perception.ManagedExport.ExportFramework.Interfaces;
using RecordingInterface;

namespace Perception.ManagedExport.ExportFramework
{
    /// <summary>
    /// What an export or picture file name is built from: the recording's name and folder.
    /// </summary>
    public class FileNameBuildInfoFromRecording : IFileNameBuildInfo
    {
        private readonly IRecording m_Recording;

        public FileNameBuildInfoFromRecording(IRecording recording)
        {
            m_Recording = recording;
        }

        public string RecordingName { get { return m_Recording == null ? string.Empty : Path.GetFileNameWithoutExtension(m_Recording.Filename ?? string.Empty); } }

        public int TriggerNumber { get; set; }

        public string ReplacePlaceHolders(string formatted)
        {
            string folder = m_Recording == null ? string.Empty : (Path.GetDirectoryName(m_Recording.Filename ?? string.Empty) ?? string.Empty);
            return (formatted ?? string.Empty).Replace(PlaceHolders.RECORDING_NAME, RecordingName).Replace(PlaceHolders.RECORDING_STORAGE_LOCATION, folder);
        }
    }
}
