/*
 * Copy variant of the scripted file action. It keeps copy wording, returns FileAsyncCopy jobs,
 * starts its source format at CopyFileNameBuilder.RECORDING_PATH, and accepts every active
 * recording without changing the file list.
 */
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Properties;

namespace Perception.Scripting
{
    public class FileCopyScriptAction : FileCopyMoveBaseScriptAction
    {
        public FileCopyScriptAction()
        {
            // The deserialization constructor does not set this flag and relies on the base field
            // initializer, which is also true.
            m_isCopyAction = true;
        }

        public FileCopyScriptAction(SerializationInfo info, StreamingContext context) :base(info,context)
        {
        }

        internal override FileAsyncCopyMoveBase GetCopyMoveJob(FileTransferInformation[] transferInfo, IWin32Window ownerWindow)
        {
            return new FileAsyncCopy(transferInfo, ownerWindow);
        }

        public override string Text
        {
            get { return Resources.Userkey_filecopy_Text; }
        }

        public override string HelpText
        {
            // The null-conditional reads cover builders that have not been created yet, and those
            // placeholders then format as empty text.
            get { return string.Format(Resources.Userkey_filecopy_HelpText, m_copyFileNameBuilder?.Preview, m_folderNameBuilder?.Preview); }
        }

        public override Image Image
        {
            get { return Resources.userkey_copy_32x32; }
        }

        protected override string GetDialogDescription(string SourceFileNames)
        {
            return string.Format(Resources.Userkey_filecopy_SelectDestination, SourceFileNames);
        }

        protected override string InitialFormattedFileName()
        {
            return CopyFileNameBuilder.RECORDING_PATH;
        }

        /// <summary>
        /// An empty error with true means the base class always goes on to the destination step.
        /// </summary>
        protected override bool CheckIfActionActiveRecordingIsOK(IWin32Window owner, RecordingInterface.IRecording itfActiveRecording, ref string[] aSourceFiles, out string cError)
        {
            cError = string.Empty;
            return true;
        }

        protected override FileCopyScriptActionConfigurationDialog GetConfigurationDialog(string title, CopyFileNameBuilder builder, FolderNameBuilder folderBuilder)
        {
            return new FileCopyScriptActionConfigurationDialog(title, true, builder, folderBuilder);
        }
    }
}
