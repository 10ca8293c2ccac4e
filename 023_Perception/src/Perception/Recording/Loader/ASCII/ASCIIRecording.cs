/*
 * Opens a recording file as a DataRecording with one group, "Group1", holding one ASCIIRecorder,
 * and titles it with the file name without its extension.
 */
using Perception.Recording.Loader.Base;
using RecordingInterface;
using System.IO;
using System.Runtime.InteropServices;

namespace Perception.Recording.Loader.ASCII
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public class ASCIIRecording: DataRecording
    {
        private DataGroup m_Group;

        public ASCIIRecording(string strFile) : base(strFile)
        {
            // For a missing file the recording is left with no group and no recorder.
            if (!File.Exists(this.Filename))
                return;

            m_Group = AddGroup("Group1");
            LoadASCIIData(strFile);
        }

        private void LoadASCIIData(string strFullFilename)
        {
            ASCIIRecorder Recorder = new ASCIIRecorder("Recorder1", strFullFilename, m_Group);
            // Only a valid recorder is added and passes its header comment to the recording;
            // otherwise it is disposed.
            if (Recorder.Valid)
            {
                this.Comment = Recorder.Comment;
                m_Group.AddRecorder(Recorder);
            }
            else
            {
                Recorder.Dispose();
            }
        }

        public override string Title
        {
            get
            {
                return Path.GetFileNameWithoutExtension(this.Filename);
            }
        }
    }
}
