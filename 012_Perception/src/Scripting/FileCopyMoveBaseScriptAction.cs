/*
 * Runs a scripted file copy or move. It builds the source path from a configured file-name builder
 * and the active recording, expands a pattern containing "*" to the matching files of one folder,
 * and resolves the destination either from a folder builder or from a folder browser. It then
 * hands the transfer list to a job that a subclass supplies. Holding SHIFT or ALT at run time
 * opens a folder in Explorer instead of transferring anything. When waiting is configured, every
 * destination file is checked afterwards, and the result is reported in a dialog or a
 * notification. The builders and the wait and timeout settings persist through ISerializable and
 * are edited through Configure.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Common;
using Perception.Interfaces;
using RecordingInterface;
using Perception.Win32;
using Perception.Properties;
using System.Collections.Generic;

namespace Perception.Scripting
{
    /// <summary>
    /// Subclasses supply the configuration dialog, the transfer job, the initial source format, the
    /// folder-browser text and a per-recording check, and they set m_isCopyAction to choose between
    /// copy and move wording.
    /// </summary>
    public abstract class FileCopyMoveBaseScriptAction : IScriptAction, ISerializable, IScriptActionInfo, IConfigurable, IDisposable
    {

        #region Serialization and constructors

        /// <summary>
        /// Serialization keys. The two builder keys are prefixed with the short class name through
        /// CombineWithClassname, while the four scalar keys are stored unprefixed.
        /// </summary>
        private const string FIELDNAME_BUILDER = "FileNameBuilder";
        private const string FIELDNAME_FOLDER_BUILDER = "FolderNameBuilder";
        private const string FIELD_WAIT = "Wait";
        private const string FIELD_USETIMEOUT = "UseTimeout";
        private const string FIELD_TIMEOUT = "Timeout";
        private const string FIELD_SKIP_MOVE_WARNING = "SkipMoveWarning";

        /// <summary>
        /// Set by the first Dispose so that later calls return at once.
        /// </summary>
        private bool m_bDisposed;

        protected CopyFileNameBuilder m_copyFileNameBuilder;
        /// <summary>
        /// Job from the latest run, kept so that the next run or Dispose can dispose it.
        /// </summary>
        private FileAsyncCopyMoveBase m_fileAsyncCopyMove;
        protected FolderNameBuilder m_folderNameBuilder;
        private bool m_bUseTimeout;
        private bool m_bWait = true;
        /// <summary>
        /// Shown divided by 1000 in the timeout message, so with integer division both 1000 and
        /// 1500 read as 1.
        /// </summary>
        private int m_nTimeout = 1000; 
        /// <summary>
        /// True selects copy wording in the error, notification and success dialog, and false
        /// selects move wording.
        /// </summary>
        protected bool m_isCopyAction = true;
        /// <summary>
        /// Round-tripped through serialization and the configuration dialog.
        /// </summary>
        protected bool m_bSkipMoveWarning;

        /// <summary>
        /// The builders stay null here and are created in Configure or during deserialization.
        /// </summary>
        public FileCopyMoveBaseScriptAction()
        {
            m_bWait = true;
            m_bUseTimeout = false;
            m_bSkipMoveWarning = false;
        }

        public FileCopyMoveBaseScriptAction(SerializationInfo info, StreamingContext context)
        {
            // DoSerialization can call the abstract InitialFormattedFileName, so derived overrides
            // run before the derived constructor body and must not depend on state that body sets.
            DoSerialization(info, context);
        }

        public void DoSerialization(SerializationInfo info, StreamingContext context)
        {
            // Each read passes the current field as the third argument, and a builder that is
            // still null afterwards is replaced by a default one.
            m_copyFileNameBuilder = Tools.GetValue(info, CombineWithClassname(FIELDNAME_BUILDER), m_copyFileNameBuilder);
            if (m_copyFileNameBuilder == null)
            {
                InitCopyFileNameBuilder();
            }
            m_folderNameBuilder = Tools.GetValue(info, CombineWithClassname(FIELDNAME_FOLDER_BUILDER), m_folderNameBuilder);
            if (m_folderNameBuilder == null)
            {
                InitFolderNameBuilder();
            }
            // Scalar settings use unprefixed keys, so they are read the same way whatever the
            // concrete class is.
            m_bWait = Tools.GetValue(info, FIELD_WAIT, m_bWait);
            m_bUseTimeout = Tools.GetValue(info, FIELD_USETIMEOUT, m_bUseTimeout);
            m_nTimeout = Tools.GetValue(info, FIELD_TIMEOUT, m_nTimeout);
            m_bSkipMoveWarning = Tools.GetValue(info, FIELD_SKIP_MOVE_WARNING, m_bSkipMoveWarning);
        }

        /// <summary>
        /// Strips the namespace from the runtime type name. For example,
        /// "Perception.Scripting.FileCopyScriptAction" with "FileNameBuilder" gives
        /// "FileCopyScriptAction.FileNameBuilder"; a name with no '.' gives LastIndexOf -1, so
        /// Remove(0, 0) keeps it whole.
        /// </summary>
        private string CombineWithClassname(string item)
        {
            var classname = GetType().ToString();
            var lastIndexOfPoint = classname.LastIndexOf('.');
            return classname.Remove(0, lastIndexOfPoint + 1) + "." + item;
        }

        #endregion

        #region IUserKeyItem Members

        /// <summary>
        /// A failed run goes to HandleError with Cancel as the proposed result, and the user's
        /// answer from NotifyUser can replace it.
        /// </summary>
        public ScriptActionResult RunAction(IScriptContext context)
        {
            string message;
            if (!ExecuteAction(context.OwnerWindow, out message))
            {
                return HandleError(context, message, ScriptActionResult.Cancel);
            }
            return ScriptActionResult.Success;
        }

        private ScriptActionResult HandleError(IScriptContext context, string message, ScriptActionResult actionResult)
        {
            // With a context, the result comes from NotifyUser; without one, an assertion is
            // raised and the proposed result is returned unchanged.
            if (context != null)
                actionResult = context.NotifyUser(this, message, actionResult);
            else
                percLib32.PERC_ASSERT(false, message, percLib32.PercSeverity.PERC_SEVERITY_ERROR);

            return actionResult;
        }

        /// <summary>
        /// Starts explorer.exe with the folder path as its argument. It is also called by the
        /// success dialog's buttons.
        /// </summary>
        internal static void OpenFolder(string folderPath)
        {
            var psInfo = new ProcessStartInfo();
            psInfo.FileName = "explorer.exe";
            psInfo.Arguments = folderPath;
            Process.Start(psInfo);
        }

        /// <summary>
        /// Returns true when a held modifier key has taken over the run, with bResult as the run's
        /// outcome, and false when neither key is down. SHIFT is tested first, so SHIFT+ALT acts as
        /// SHIFT. The 0x8000 bit of GetKeyState means the key is down.
        /// </summary>
        private bool CheckSpecialKey(IWin32Window owner, IRecording itfActiveRecording, out string cError, out bool bResult)
        {
            bResult = true;
            if (Convert.ToBoolean(User32.GetKeyState(VK.SHIFT) & 0x8000))
            {
                // SHIFT
                var buildedItem = FolderNameBuilder.Build(m_folderNameBuilder, itfActiveRecording);

                // SHIFT opens the configured destination folder as built for the active recording.
                if (Directory.Exists(buildedItem))
                {
                    OpenFolder(buildedItem);
                    cError = string.Empty;
                }
                else
                {
                    cError = string.Format(Resources.userkey_filecopy_CanNotOpenFolder, buildedItem);
                    bResult = false;
                }
                return true;
            }


            if (Convert.ToBoolean(User32.GetKeyState(VK.MENU) & 0x8000))
            {
                // ALT
                var buildedItem = CopyFileNameBuilder.Build(m_copyFileNameBuilder, itfActiveRecording);

                // ALT opens the folder that contains the built source path. For "C:\rec\*.wav",
                // GetDirectoryName gives "C:\rec", so a wildcard name still works.
                if (string.IsNullOrEmpty(buildedItem))
                {
                    cError = Resources.Userkey_fileMoveCopy_No_Folder_Found;
                    bResult = false;
                    return true;
                }

                // The built path is passed by reference and may be rewritten before its folder
                // part is taken.
                FileCopyHelpers.GetWindowsFullName(ref buildedItem);

                var folderPath = buildedItem;
                try
                {
                    folderPath = Path.GetDirectoryName(buildedItem);
                }
                catch
                {
                    cError = Resources.Userkey_fileMoveCopy_No_Folder_Found;
                    bResult = false;
                    return true;
                }

                if (Directory.Exists(folderPath))
                {
                    OpenFolder(folderPath);
                    cError = string.Empty;
                    return true;
                }

                cError = string.Format(Resources.Userkey_fileMoveCopy_CanNotOpenFolder, folderPath);
                bResult = false;
                return true;
            }
            // Neither key is held, so the caller goes on with the normal transfer.
            cError = string.Empty;
            return false;
        }

        /// <summary>
        /// Runs only when there is an active recording. It may replace the file list through the
        /// ref parameter, and a false result with an empty cError ends the run as a success with
        /// nothing transferred.
        /// </summary>
        protected abstract bool CheckIfActionActiveRecordingIsOK(IWin32Window owner, IRecording itfActiveRecording, ref string[] aSourceFiles, out string cError);

        /// <summary>
        /// A "*" may appear only in the file-name part, because the directory part must exist as
        /// written. For example, "C:\rec\*.wav" searches "C:\rec" for "*.wav" in that folder only.
        /// A path without "*" becomes a one-element list. A search exception, an empty match or any
        /// listed file that is missing returns false.
        /// </summary>
        private bool GetSourceFileNames(string SourceFileNames, out string[] aSourceFiles, out string cError)
        {
            cError = string.Empty;
            aSourceFiles = null;

            if (SourceFileNames.Contains("*"))
            {
                try
                {
                    string directoryofilesname = Path.GetDirectoryName(SourceFileNames);
                    string OptionalWildcardinfilesname = Path.GetFileName(SourceFileNames);
                    aSourceFiles = Directory.GetFiles(directoryofilesname, OptionalWildcardinfilesname, SearchOption.TopDirectoryOnly);
                }
                catch
                {
                    // Wildcard failures quote the builder's Preview, not the expanded path.
                    cError = string.Format(Resources.Userkey_fileMoveCopy_N0_Files_Found_According, m_copyFileNameBuilder.Preview);
                    return false;
                }
            }
            else
            {
                aSourceFiles = new[] { SourceFileNames };
            }

            if (aSourceFiles == null)
            {
                cError = string.Format(Resources.Userkey_fileMoveCopy_N0_Files_Found_According, m_copyFileNameBuilder.Preview);
                return false;
            }
            if (aSourceFiles.Length < 1)
            {
                cError = string.Format(Resources.Userkey_fileMoveCopy_N0_Files_Found_According, m_copyFileNameBuilder.Preview);
                return false;
            }
            // Every file must exist, so one missing file stops the whole run before anything is
            // transferred.
            for (int x = 0; x < aSourceFiles.Length; x++)
            {
                if (!File.Exists(aSourceFiles[x]))
                {
                    cError = string.Format(Resources.Userkey_fileMoveCopy_N0_Files_Found_According, aSourceFiles[x]);
                    return false;
                }
            }
            return true;
        }

        protected abstract string GetDialogDescription(string SourceFileNames);

        /// <summary>
        /// Without an owner window no dialog can be shown, so the run fails. DestinationFolder
        /// changes only when the user confirms with OK, and cancelling fails the run.
        /// </summary>
        private bool GetDestinationFolder(IWin32Window owner, string SourceFileNames, ref string DestinationFolder, out string cError)
        {
            if (owner == null)
            {
                cError = Resources.Userkey_fileMoveCopy_DestinatonFolderNotDefined;
                return false;
            }
            using (var fbdlg = new FolderBrowserDialog())
            {
                fbdlg.Description = GetDialogDescription(SourceFileNames);
                if (fbdlg.ShowDialog(owner) == DialogResult.OK)
                {
                    cError = string.Empty;
                    DestinationFolder = fbdlg.SelectedPath;
                    return true;
                }
            }

            cError = Resources.Userkey_fileMoveCopy_DestinatonFolderNotDefined;
            return false;
        }

        /// <summary>
        /// Steps run in this order: modifier keys, source expansion, the subclass check,
        /// destination lookup and validation, building the transfer list, replacing the previous
        /// job, starting the new one and, when waiting, verifying the results.
        /// </summary>
        private bool ExecuteAction(IWin32Window owner, out string cError)
        {
            IRecording itfActiveRecording = RecordingHelper.GetActiveRecording();

            bool bResult = true;
            if (CheckSpecialKey(owner, itfActiveRecording, out cError, out bResult))
            {
                return bResult;
            }

            var SourceFileNames = CopyFileNameBuilder.Build(m_copyFileNameBuilder, itfActiveRecording);

            string[] aSourceFiles;
            if (!GetSourceFileNames(SourceFileNames, out aSourceFiles, out cError))
            {
                return false;
            }

            // Taken from the first source before the subclass hook can change the list, and used
            // only by the success dialog.
            var origionPath = System.IO.Path.GetDirectoryName(aSourceFiles[0]);
            if (itfActiveRecording != null)
            {
                // it's possible to click the buttons in the wizard when recorded Values differ from manager
                // check if altered ActiveRecording is OK
                bool isOk = CheckIfActionActiveRecordingIsOK(owner, itfActiveRecording, ref aSourceFiles, out cError);
                if (!isOk)
                {
                    return string.IsNullOrEmpty(cError);
                }
            }


            // Counted after the hook, because the hook may have replaced the array.
            int nFileCount = aSourceFiles.Length;
            var DestinationFolder = FolderNameBuilder.Build(m_folderNameBuilder, itfActiveRecording);
            // The folder browser appears only when the folder builder yields an empty name. Both a
            // built name and a chosen one must then pass ValidFolderName.
            if (string.IsNullOrEmpty(DestinationFolder))
                if (!GetDestinationFolder(owner, SourceFileNames, ref DestinationFolder, out cError))
                {
                    return false;
                }

            if (!FolderNameBuilder.ValidFolderName(DestinationFolder))
            {
                cError = string.Format(Resources.Userkey_fileMoveCopy_InvalidFoldername + ": '{0}'", DestinationFolder);
                return false;
            }

            // Each destination is the chosen folder plus the source's file name. For example,
            // "C:\rec\a.wav" with "D:\out" gives "D:\out\a.wav".
            var aTransfer = new FileTransferInformation[nFileCount];
            for (int n = 0; n < nFileCount; n++)
            {
                // Make path to new destination file
                var itemName = Path.GetFileName(aSourceFiles[n]);
                var destinationFile = Path.Combine(DestinationFolder, itemName);

                aTransfer[n] = new FileTransferInformation(aSourceFiles[n], destinationFile);
            }
            // The previous job is disposed before a new one is made. If it is still busy, an
            // assertion is raised but disposal still goes ahead.
            if (m_fileAsyncCopyMove != null)
            {
                if (m_fileAsyncCopyMove.ThreadBusy)
                {
                    percLib32.PERC_ASSERT(false, "fileAsyncCopy is still busy", percLib32.PercSeverity.PERC_SEVERITY_ERROR);
                }
                m_fileAsyncCopyMove.Dispose();
                m_fileAsyncCopyMove = null;
            }

            m_fileAsyncCopyMove = GetCopyMoveJob(aTransfer, owner);

            // A false return is reported with the timeout message at the end of the method.
            var bStarted = m_fileAsyncCopyMove.StartAsync(m_bWait, m_bUseTimeout, m_nTimeout);
            if (bStarted)
            {
                // Without waiting, the run reports success as soon as the job has started, and no
                // files are checked.
                if (m_bWait)
                {
                    // A destination file that exists counts as transferred. Missing names are
                    // joined as "'a.wav', 'b.wav'".
                    var cFilesMissing = "";
                    List<string> FilesCopied = new List<string>();
                    int nFilesMissing = 0;
                    for (int n = 0; n < aTransfer.Length; n++)
                    {
                        var itemName = Path.GetFileName(aTransfer[n].Destination);
                        if (!File.Exists(aTransfer[n].Destination))
                        {
                            nFilesMissing++;
                            if (string.IsNullOrEmpty(cFilesMissing))
                                cFilesMissing = string.Format("'{0}'", itemName);
                            else
                                cFilesMissing = cFilesMissing + string.Format(", '{0}'", itemName);
                        }
                        else
                        {
                            FilesCopied.Add(itemName);
                        }
                    }

                    // Any missing file fails the run, and the message lists every missing name.
                    if (nFilesMissing == 1)
                    {
                        if (m_isCopyAction)
                            cError = string.Format(Resources.Userkey_fileMoveCopy_filenotcopied, cFilesMissing);
                        else
                            cError = string.Format(Resources.Userkey_fileMoveCopy_filesnotmoved, cFilesMissing);

                        return false;
                    }
                    else if (nFilesMissing > 1)
                    {
                        if (m_isCopyAction)
                            cError = string.Format(Resources.Userkey_fileMoveCopy_filenotcopied, cFilesMissing);
                        else
                            cError = string.Format(Resources.Userkey_fileMoveCopy_filesnotmoved, cFilesMissing);
                        return false;
                    }

                    if (FilesCopied.Count > 0)
                    {
                        // With an owner window, a dialog lists the transferred names. Without one,
                        // a notification joins them into a single message.
                        if (owner != null)
                        {
                            using (var dlg = new FileCopyMoveSuccessfullDialog(Text, m_isCopyAction, origionPath, DestinationFolder))
                            {
                                dlg.lstFileNames.Items.Clear();
                                for (int n = 0; n < FilesCopied.Count; n++)
                                {
                                    dlg.lstFileNames.Items.Add(FilesCopied[n]);
                                }

                                dlg.ShowDialog(owner);
                            }
                        }
                        else
                        {
                            var cFilesCopied = "'" + FilesCopied[0] + "'";
                            for (int n = 1; n < FilesCopied.Count; n++)
                            {
                                cFilesCopied = cFilesCopied + ", '" + FilesCopied[n] + "'";
                            }
                            var cActionDone = m_isCopyAction ? Resources.Userkey_filecopy_Copied : Resources.Userkey_filecopy_Moved;
                            var cMessage = string.Format(Resources.Userkey_fileMoveCopy_successful, cFilesCopied, cActionDone, DestinationFolder);
                            NotificationManager.NotifyUser(NotificationType.InformationBox, false, cActionDone, cMessage, cMessage);
                        }
                    }
                }

                cError = string.Empty;
                return true;
            }

            // Integer division gives whole seconds, so 2500 ms shows as 2.
            cError = string.Format(Resources.Userkey_fileMoveCopy_TimeoutExeeded, m_nTimeout / 1000);
            return false;
        }

        /// <summary>
        /// Keys must match those read in DoSerialization. A null info writes nothing.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) return;

            info.AddValue(CombineWithClassname(FIELDNAME_BUILDER), m_copyFileNameBuilder);
            info.AddValue(CombineWithClassname(FIELDNAME_FOLDER_BUILDER), m_folderNameBuilder);
            info.AddValue(FIELD_WAIT, m_bWait);
            info.AddValue(FIELD_USETIMEOUT, m_bUseTimeout);
            info.AddValue(FIELD_TIMEOUT, m_nTimeout);
            info.AddValue(FIELD_SKIP_MOVE_WARNING, m_bSkipMoveWarning);
        }
        #endregion

        public string Category
        {
            get { return Resources.Userkey_fileMoveCopy_Category; }
        }

        public abstract string Text { get; }

        public abstract string HelpText { get; }

        public abstract Image Image { get; }

        /// <summary>
        /// Format for a newly created source builder. It is also called during deserialization when
        /// no builder was stored.
        /// </summary>
        protected abstract string InitialFormattedFileName();

        private void InitCopyFileNameBuilder()
        {
            m_copyFileNameBuilder = new CopyFileNameBuilder();
            // The source builder's format is stored through its FormattedFolderName property.
            m_copyFileNameBuilder.FormattedFolderName = InitialFormattedFileName();
        }

        private void InitFolderNameBuilder()
        {
            m_folderNameBuilder = new FolderNameBuilder();
            m_folderNameBuilder.FormattedFolderName = string.Empty;
        }

        /// <summary>
        /// The returned job is owned by this class and is disposed on the next run or in Dispose.
        /// </summary>
        internal abstract FileAsyncCopyMoveBase GetCopyMoveJob(FileTransferInformation[] transferInfo, IWin32Window ownerWindow);

        /// <summary>
        /// The dialog edits clones, so cancelling leaves the stored settings untouched. On OK,
        /// UpDateBuiders runs and clones of the dialog's builders replace the stored ones. The
        /// method returns OK whatever the dialog returned.
        /// </summary>
        public DialogResult Configure(IWin32Window owner)
        {
            IRecording itfActiveRecording = RecordingHelper.GetActiveRecording();
            if (m_copyFileNameBuilder == null)
            {
                InitCopyFileNameBuilder();
            }
            if (m_folderNameBuilder == null)
            {
                InitFolderNameBuilder();
            }

            CopyFileNameBuilder builder = m_copyFileNameBuilder.Clone();
            FolderNameBuilder folderBuilder = m_folderNameBuilder.Clone();
            // The active recording is set only on the clones used for preview.
            builder.PreviewRecording = itfActiveRecording;
            folderBuilder.PreviewRecording = itfActiveRecording;

            using (var dlg = GetConfigurationDialog(Text, builder, folderBuilder))
            {
                dlg.Timeout = m_nTimeout;
                dlg.WaitWithTimeout = m_bUseTimeout;
                dlg.WaitForCompletion = m_bWait;
                dlg.SkipMoveWarning = m_bSkipMoveWarning;

                if (dlg.ShowDialog(owner) == DialogResult.OK)
                {
                    dlg.UpDateBuiders();
                    m_copyFileNameBuilder = dlg.Builder.Clone();
                    m_folderNameBuilder = dlg.FolderBuilder.Clone();
                    m_nTimeout = dlg.Timeout;
                    m_bUseTimeout = dlg.WaitWithTimeout;
                    m_bWait = dlg.WaitForCompletion;
                    m_bSkipMoveWarning = dlg.SkipMoveWarning;
                }

            }
            return DialogResult.OK;
        }

        protected abstract FileCopyScriptActionConfigurationDialog GetConfigurationDialog(string title, CopyFileNameBuilder builder, FolderNameBuilder folderBuilder);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the current job once, and a second call returns at the m_bDisposed check.
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {
            if (m_bDisposed) return;
            if (m_fileAsyncCopyMove != null)
            {
                m_fileAsyncCopyMove.Dispose();
                m_fileAsyncCopyMove = null;
            }
            m_bDisposed = true;
        }
    }
}
