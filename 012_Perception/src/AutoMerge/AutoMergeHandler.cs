/*
 * Collects the per-mainframe files of an active recording, copies them into a temporary folder and
 * merges them into one recording once the active recording is closed. Event handlers drive the
 * flow: a recording start stores its local start time by file name; mainframe archive folders
 * report new files, which are queued; closing the "active" reference moves the queue into
 * `_recordingsToMerge` and starts copy jobs; each finished copy updates its status, and once every
 * file is copied a `RecordingsMerger` runs. These handlers share the queue, the per-target
 * dictionary, the start-time table and the destination folder. `CopyJobsClass` must be assigned
 * before copy results are seen, and `CheckForMainframeFolders` must run before folder files are
 * queued.
 */
using Perception.Properties;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Perception.AutoMerge
{
    using System.ComponentModel;
    using Perception.Common;
    using Perception.Common.ExtensionMethods;
    using Perception.Controls;
    using Perception.Core.Diagnostics;
    using Perception.Core.Extensions;
    using Perception.Dialogs;
    using Perception.ILO.Engine;
    using Perception.ILO.Engine.Interfaces;
    using Perception.NavigatorTrees.Helpers;
    using Perception.PowerWizard.Data;

    class AutoMergeHandler : IDisposable
    {
        RecordingManager m_RecordingManager;
        RmOpenRecordings m_OpenRecordings;
        CtrlAcquisitionSystem m_AcqSystem;
        CtrlGroup m_GroupAll;
        IAcquisitionRecordingSetup m_RecSetup;
        /// <summary>
        /// Assigned only through the `CopyJobsClass` property, which moves the `CopyFinished`
        /// subscription along with the instance.
        /// </summary>
        CopyJobsClass m_CopyJobs;
        /// <summary>
        /// Raised by `FireAutoMergeStatusChanged` with the recording name, the status and the
        /// stored start-time string.
        /// </summary>
        public event EventHandler<AutoMergeStatusEventArgs> AutoMergeStatusChanged;

        /// <summary>
        /// The outer key is (mainframe, target recording file name) and the inner key is the copied
        /// file's name. The inner value holds the recording, its copy status and how many copies
        /// failed. Entries are added when the active recording closes. Lookups after a copy use the
        /// copy job's source location as the mainframe part. `MergeFinished` removes all entries
        /// for a target.
        /// </summary>
        private readonly ConcurrentDictionary<(string mainframe, string targetRecording), ConcurrentDictionary<string, (RmRecording recording, CopyStatus copyStatus, int failedCopyAttempts)>> _recordingsToMerge = new ConcurrentDictionary<(string, string), ConcurrentDictionary<string, (RmRecording, CopyStatus, int)>>();
        /// <summary>
        /// Files reported by mainframe archive folders while the active recording runs. The queue
        /// is drained into `_recordingsToMerge` when that recording closes, and emptied without
        /// copying when the user declines the pending merge.
        /// </summary>
        private readonly ConcurrentQueue<KeyValuePair<(string mainframe, string targetRecording), RmRecording>> _copyQueue = new ConcurrentQueue<KeyValuePair<(string, string), RmRecording>>();
        /// <summary>
        /// Set on the merge thread when the active recording closes; every generated merged, VWB
        /// and temp-folder path starts with it.
        /// </summary>
        private string _autoMergeDestinationFolder;
        private bool _disposedValue;

        /// <summary>
        /// Used to store the target time (filename) of auto-merged recordings for displaying with the status
        /// </summary>
        private readonly Dictionary<string, string> _recordingTimes = new Dictionary<string, string>();

        /// <summary>
        /// Either factory may return null, and the related subscriptions are then skipped. Archive
        /// folder `RecordingAdded` subscriptions are not made here; `CheckForMainframeFolders`
        /// makes them.
        /// </summary>
        public AutoMergeHandler()
        {
            m_RecordingManager = RecordingManagerFactory.Create();

            if (m_RecordingManager != null)
            {
                m_OpenRecordings = m_RecordingManager.OpenRecordings;
                // The open-recordings collection and the manager both route `RecordingClosed` to
                // the same handler.
                m_OpenRecordings.RecordingClosed += OpenRecordings_RecordingClosed;

                m_RecordingManager.RecordingClosed += OpenRecordings_RecordingClosed;
                m_RecordingManager.RecordingStarted += RecordingManager_RecordingStarted;
            }

            m_AcqSystem = CtrlAcquisitionSystemFactory.Create();

            if (m_AcqSystem != null)
            {
                m_AcqSystem.MainFrames.MainFrameConnected += MainFrames_MainFrameConnectionChanged;
                m_AcqSystem.MainFrames.MainFrameDisconnected += MainFrames_MainFrameConnectionChanged;

                // The recording setup may be missing, so the null-conditional keeps construction
                // going. When set, changes to `DiskLocation` re-run the folder check.
                m_RecSetup = m_AcqSystem.AcquisitionSetup?.RecordingSetup;

                if (m_RecSetup != null)
                    m_RecSetup.PropertyChanged += RecordingSetup_PropertyChanged;

                m_GroupAll = m_AcqSystem.Groups.GroupAll;

                if (m_GroupAll != null)
                {
                    m_GroupAll.StorageActiveChanged += GroupAll_StorageActiveChanged;
                }
            }
        }

        /// <summary>
        /// Undoes every subscription made by the constructor, `CheckForMainframeFolders` and the
        /// `CopyJobsClass` setter, then drops the references. `_disposedValue` makes later calls do
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    if (m_OpenRecordings != null)
                    {
                        m_OpenRecordings.RecordingClosed -= OpenRecordings_RecordingClosed;
                    }
                    m_OpenRecordings = null;

                    if (m_RecordingManager != null)
                    {
                        // Mirrors `CheckForMainframeFolders`, touching only mainframe-type
                        // folders.
                        foreach (RmArchiveFolder folder in m_RecordingManager.ArchiveFolders)
                        {
                            if (folder.FolderType == RmArchiveFolderType.rmFolderMainframe)
                            {
                                folder.RecordingAdded -= Folder_RecordingAdded;
                            }
                        }

                        m_RecordingManager.RecordingClosed -= OpenRecordings_RecordingClosed;
                        m_RecordingManager.RecordingStarted -= RecordingManager_RecordingStarted;
                    }
                    m_RecordingManager = null;

                    if (m_AcqSystem != null)
                    {
                        m_AcqSystem.MainFrames.MainFrameConnected -= MainFrames_MainFrameConnectionChanged;
                        m_AcqSystem.MainFrames.MainFrameDisconnected -= MainFrames_MainFrameConnectionChanged;
                    }
                    m_AcqSystem = null;

                    if (m_RecSetup != null)
                        m_RecSetup.PropertyChanged -= RecordingSetup_PropertyChanged;
                    m_RecSetup = null;

                    if (m_GroupAll != null)
                    {
                        m_GroupAll.StorageActiveChanged -= GroupAll_StorageActiveChanged;
                    }
                    m_GroupAll = null;

                    if (m_CopyJobs != null)
                    {
                        m_CopyJobs.CopyFinished -= CopyJobs_CopyFinished;
                    }
                    m_CopyJobs = null;
                }

                _disposedValue = true;
            }
        }

        /// <summary>
        /// This is an explicit interface implementation, so callers must go through an
        /// `IDisposable` reference.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The setter unsubscribes the old instance before subscribing the new one. Assigning the
        /// same instance again therefore leaves exactly one handler. Assigning null stops copy
        /// results from reaching this class.
        /// </summary>
        internal CopyJobsClass CopyJobsClass
        {
            get
            {
                return m_CopyJobs;
            }
            set
            {
                if (m_CopyJobs != null)
                {
                    m_CopyJobs.CopyFinished -= CopyJobs_CopyFinished;
                }

                m_CopyJobs = value;

                if (m_CopyJobs != null)
                {
                    m_CopyJobs.CopyFinished += CopyJobs_CopyFinished;
                }
            }
        }

        /// <summary>
        /// Returns false when there is no active recording. Otherwise it is true while that
        /// recording's file name still has a stored start time, that is, it started while
        /// auto-merge was possible and has not yet been merged or cancelled.
        /// </summary>
        internal bool AutoMergePending
        {
            get
            {
                var recording = RecordingHelper.GetActiveRecording();
                if (recording == null)
                    return false;

                return _recordingTimes.ContainsKey(Path.GetFileName(recording.Filename));
            }
        }

        #region Recording Event handlers

        private void GroupAll_StorageActiveChanged(object sender, bool newVal)
        {
            // Reacts only when storage turns off.
            if (!newVal)
            {
                // Check here to see if we need to close the recording ourselves, do this afer a 4 second delay to add in some buffer
                // time in case the user has extra data they want to record
                if (CanAutoMerge() && SettingExtensions.TryGetSetting(Properties.Settings.Default, "AutoMergeImmediately", false))
                {
                    var recording = RecordingHelper.GetActiveRecording();
                    if (recording != null)
                    {
                        // need to capture recording here because the a local variable will be empty by the time the closure is called
                        Task.Delay(4000).ContinueWith(_ =>
                        {
                            // The "Active" reference name is what `OpenRecordings_RecordingClosed`
                            // filters on, so this close starts the copy-and-merge chain.
                            m_OpenRecordings.CloseRecording(recording.Filename, "Active");
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Stores the start time only when auto-merge is currently possible. Recordings started
        /// otherwise never count as pending.
        /// </summary>
        private void RecordingManager_RecordingStarted(object sender, object Recording, object RootStorage, object SystemStorage)
        {
            if (!CanAutoMerge())
                return;

            // A null argument falls through to the return below. An argument of another type makes
            // the explicit cast throw.
            var recording = (RecordingInterface.IRecording)Recording;
            if (recording == null)
                return;

            var name = Path.GetFileName(recording.Filename);
            if (_recordingTimes.ContainsKey(name))
                _recordingTimes.Remove(name);

            // The recording gives UTC as year, day of year and second of day. For example, day 32
            // and second 3661 become January 1 plus 31 days, plus 1 h 1 min 1 s. `ToLocalTime`
            // treats the unspecified-kind value as UTC.
            recording.GetUTCTime(out int year, out int dayOfYear, out double secondOfDay);
            var startTime = new DateTime(year, 1, 1);
            startTime = startTime.AddDays(dayOfYear - 1);
            startTime = startTime.AddSeconds(secondOfDay);
            _recordingTimes[name] = startTime.ToLocalTime().ToString("s").Replace(":", ".");
        }

        private void OpenRecordings_RecordingClosed(object sender, string Name, string ReferenceName)
        {
            // Restricting to active because the auto merge is the only way to close the active recording,
            // whereas the user can manually close other recordings
            if (string.Compare(ReferenceName, "active", true) != 0)
                return;

            // Needs a stored start time for the closed file and at least one queued mainframe
            // file; otherwise nothing is merged.
            if (_recordingTimes.ContainsKey(Path.GetFileName(Name)) && _copyQueue.Any())
            {
                // The work runs on a separate background thread so the close handler returns at
                // once and the thread does not keep the process alive.
                var threadStarter = PerceptionThread.CreateUIThread(new ThreadStart(() =>
                {
                    // The destination is either the current storage setting or the user-selected
                    // storage, with an empty string as the default.
                    _autoMergeDestinationFolder = SettingExtensions.TryGetSetting(Properties.Settings.Default, "UseCurrentPerceptionStorage", false) ?
                        SettingExtensions.TryGetSetting(Properties.Settings.Default, "CurrentPerceptionStorage", "") :
                        SettingExtensions.TryGetSetting(Properties.Settings.Default, "UserSelectedStorage", "");

                    // Save these now so we capture the correct setpoints
                    var program = ProgramProvider.Program;
                    // Uses the same name rule that `HandleCopyFinished` uses later. The saved
                    // workbench is then found there by `File.Exists` and merged first.
                    var vwbFile = GetVwbFileName(Name);
                    if (!string.IsNullOrEmpty(vwbFile))
                        program.Workbench.SaveInto(vwbFile);
                    SetpointXMLFileWriter.SaveToNSSFile(vwbFile);

                    // The status carries the full closed name, and `FireAutoMergeStatusChanged`
                    // reduces it to a file name to find the start time.
                    FireAutoMergeStatusChanged(AutoMergeStatus.InProgress, Name);

                    var recordings = new List<KeyValuePair<(string mainframe, string targetRecording), RmRecording>>();

                    // Each queued file is registered under its (mainframe, target) key. A new key
                    // gets a fresh inner dictionary. A file already registered keeps its existing
                    // status and attempt count.
                    while (_copyQueue.TryDequeue(out var copyJob))
                    {
                        var newMainframeList = new ConcurrentDictionary<string, (RmRecording recording, CopyStatus copyStatus, int failedCopyAttempts)>
                        {
                            [copyJob.Value.Name] = (copyJob.Value, CopyStatus.Unprocessed, 0)
                        };
                        _recordingsToMerge.AddOrUpdate(copyJob.Key, newMainframeList, (recordingName, existingList) =>
                        {
                            // The method called for AddOrUpdate is called when we already have a mainframe key,
                            // this allows us to add more rows to an existing move job
                            // has added one more file that needs to be moved.
                            existingList.AddOrUpdate(copyJob.Value.Name,
                                (copyJob.Value, CopyStatus.Unprocessed, 0),
                                // Update method is called if the mainframe-recording-file key already exists in the dictionary
                                (fileName, existingRecording) =>
                                {
                                    return existingRecording;
                                });
                            return existingList;
                        });

                        recordings.Add(copyJob);
                    }

                    // Copies start only after every queued file is registered. A copy that
                    // finishes early then still sees the other files as Unprocessed and cannot
                    // declare the set complete.
                    foreach (var recording in recordings)
                    {
                        // The target recording is the active recording's file name chosen in
                        // `Folder_RecordingAdded`, and the file name is the name inside the
                        // mainframe archive folder.
                        StartCopy(recording.Key.mainframe, recording.Value.Name,
                            recording.Key.targetRecording, recording.Value.GetArchiveFolder());
                    }
                }), "Thread_StartAutoMerge");
                threadStarter.IsBackground = true;
                threadStarter.Priority = ThreadPriority.Normal;
                threadStarter.Start();
            }
        }

        private void MainFrames_MainFrameConnectionChanged(object sender, CtrlMainFrame MainFrame)
        {
            // Connecting or disconnecting a mainframe can change the set of archive folders, so
            // subscriptions are rebuilt.
            CheckForMainframeFolders();
        }

        #endregion // Recording Event handlers

        private void RecordingSetup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // `DiskLocation` decides whether `CanAutoMerge` holds, so folder subscriptions follow
            // it.
            if (e.PropertyName == "DiskLocation")
            {
                CheckForMainframeFolders();
            }
        }

        void CopyJobs_CopyFinished(object sender, RmCopyJob copyJob)
        {
            // only check background copies, also note that this will only be fired for single file copies
            if (!copyJob.Background)
                return;

            // The source location doubles as the mainframe part of the `_recordingsToMerge` key.
            HandleCopyFinished(copyJob.SourceName, copyJob.RecordingName,
                copyJob.SourceLocation, copyJob.DestinationLocation, true);

            // Use new method because it works when only one file is being copied and will check if the destination
            // is empty when copying single files of a recording
            CopyJobClass.CheckAndWarnMultiFile(copyJob);
        }

        /// <summary>
        /// Queues a newly added archive file only when it belongs to the active recording, either
        /// by the same name or by the same split-recording base name plus extension.
        /// </summary>
        void Folder_RecordingAdded(object sender, RmRecording recording)
        {
            if (recording == null)
                return;

            var archiveFolder = recording.GetArchiveFolder();
            if (archiveFolder == null)
                return;

            // With no active recording, `fileName` stays null and the name check below rejects the
            // file.
            var fileName = RecordingHelper.GetActiveRecording()?.Filename;
            fileName = Path.GetFileName(fileName);
            var recordingName = Path.GetFileNameWithoutExtension(recording.Name);

            // A hack to make sure we are only copying the recording that has been auto-merged
            // and not any that are being recorded in the background.
            // This is when a recording is closed, but a new recording is ended.
            //
            // There are some issues with the RecordingManager not making the temporary recordings SplitRecordings
            // and thus we need to manually detect whether this is a split recording temp file before trying
            // to find it's actual SplitRecording name
            recordingName = m_RecordingManager.GetSplitRecordingBaseName(recordingName);

            var extension = Path.GetExtension(recording.Name);
            if (fileName != recording.Name && fileName != recordingName + extension)
                return;

            // If the recording was split into multiple files then a directory will be created with a running number appended at the end.
            // Get the original mainframe directory name by removing the running number
            var folderNameLength = archiveFolder.Name?.LastIndexOf('_') ?? 0;
            if (folderNameLength < 0)
                folderNameLength = archiveFolder.Name.Length;
            var mainframeName = archiveFolder.Name?.Substring(0, folderNameLength);
            // The queued target name is the base name plus extension, or the file's own name when
            // the base name is empty.
            var splitFileName = string.IsNullOrEmpty(recordingName) ? recording.Name : recordingName + extension;
            _copyQueue.Enqueue(new KeyValuePair<(string, string), RmRecording>((mainframeName, splitFileName), recording));
            DiagnosticsLogger.LogInfo($"(AutoMerge) RecordingAdded: mainframe - {mainframeName}, file - {recording.Name}");
        }

        /// <summary>
        /// Detaches and disposes the merger that raised the event before reporting the status and
        /// running the cleanup in `MergeFinished`.
        /// </summary>
        private void RecordingsMerger_MergeFinished(object sender, AutoMergeProgressEventArgs e)
        {
            DiagnosticsLogger.LogInfo($"(AutoMerge) Merge finished for {e.RecordingName}, status = {e.MergeSucceeded}");

            if (sender is RecordingsMerger merger)
            {
                merger.MergeFinished -= RecordingsMerger_MergeFinished;
                DisposeExtensions.Dispose(merger);
            }

            FireAutoMergeStatusChanged(e.MergeSucceeded ? AutoMergeStatus.Finished : AutoMergeStatus.Failed, e.RecordingName);
            MergeFinished(e.RecordingName, e.MergeSucceeded);
        }

        /// <summary>
        /// Always unsubscribes first, so repeated calls never stack handlers. The handler is
        /// re-added only while auto-merge is possible, so switching it off stops queueing.
        /// </summary>
        internal void CheckForMainframeFolders()
        {
            bool canAutoMerge = CanAutoMerge();
            foreach (RmArchiveFolder folder in m_RecordingManager.ArchiveFolders)
            {
                if (folder.FolderType == RmArchiveFolderType.rmFolderMainframe)
                {
                    DiagnosticsLogger.LogInfo("(AutoMerge) Unsubscribe RecordingAdded: " + folder.Name);
                    folder.RecordingAdded -= Folder_RecordingAdded;
                    if (canAutoMerge)
                    {
                        DiagnosticsLogger.LogInfo("(AutoMerge) Subscribe RecordingAdded: " + folder.Name);
                        folder.RecordingAdded += Folder_RecordingAdded;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when a merge is pending, an active recording exists and the user
        /// answers Yes. The recording is then closed to start the merge. Answering No cancels the
        /// pending merge and returns false.
        /// </summary>
        internal bool BlockedOnPendingAutoMerge()
        {
            if (AutoMergePending)
            {
                var question = Resources.IDS_AUTOMERGE_RECORDING_ACTIVE;
                var caption = Resources.IDS_AUTOMERGE_CAPTION;
                var result = PerceptionMessageBox.Show(GlobalManager.Instance.Workbench.PrimaryWorkbook as Form, question, caption,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                // The active recording is read again after the dialog, because it may have changed
                // while the dialog was open.
                var recording = RecordingHelper.GetActiveRecording();
                if (recording == null)
                    return false;

                if (result == DialogResult.Yes)
                {
                    // The recording gets closed and that starts the auto-merge chain of events
                    m_OpenRecordings.CloseRecording(recording.Filename, "Active");

                    // Reject this recording activation attempt to let the closing process finish
                    return true;
                }
                else
                {
                    // Stop trying to auto merge
                    var name = Path.GetFileName(recording.Filename);
                    if (_recordingTimes.ContainsKey(name))
                        _recordingTimes.Remove(name);

                    while (_copyQueue.TryDequeue(out var _)) ;
                }
            }

            return false;
        }

        /// <summary>
        /// Both conditions must hold: the enabled setting (default false) and a disk location of
        /// mainframes or of mainframes and master. Any other location returns false even when the
        /// setting is on.
        /// </summary>
        private bool CanAutoMerge()
        {
            bool autoMergeEnabled = SettingExtensions.TryGetSetting(Properties.Settings.Default, "AutoMergeStorageEnabled", false);

            bool isSingleFileRecording = false;
            var diskLocation = m_AcqSystem.AcquisitionSetup.RecordingSetup.DiskLocation;
            if (diskLocation == CtrlDiskLocation.rdlMainframes ||
                diskLocation == CtrlDiskLocation.rdlMainframesAndMaster)
            {
                isSingleFileRecording = true;
            }

            return autoMergeEnabled && isSingleFileRecording;
        }

        /// <summary>
        /// Copies one mainframe file into the target's temp merge folder. It returns silently when
        /// the recording manager or its copy jobs are absent.
        /// </summary>
        private void StartCopy(string mainframe, string fileName, string recordingName, RmArchiveFolder archiveFolder)
        {
            if (RecordingSupport.Manager == null || RecordingSupport.Manager.CopyJobs == null) return;

            DiagnosticsLogger.LogInfo($"(AutoMerge) Start copy: file - {fileName}, recording - {recordingName}, source - {archiveFolder?.Name ?? "Null ArchiveFolder"}");

            var moveFolder = GetTempMergeFolder(recordingName);
            // With no source folder the file cannot be copied. It is marked Failed and reported as
            // finished without retry, so the overall result is decided as soon as the remaining
            // files finish.
            if (archiveFolder == null)
            {
                if (_recordingsToMerge.TryGetValue((mainframe, recordingName), out var mainframeList) &&
                    mainframeList.TryGetValue(fileName, out var recording))
                {
                    // `TryUpdate` replaces the entry only if it still equals the value just read,
                    // so a concurrent change wins.
                    mainframeList.TryUpdate(fileName, (recording.recording, CopyStatus.Failed, recording.failedCopyAttempts), recording);
                }
                // The destination is temp folder plus mainframe, the same layout used for the
                // merge input list.
                HandleCopyFinished(fileName, recordingName, mainframe, moveFolder + "\\" + mainframe, false);
                return;
            }

            // The copied file will be named split file name + active recording name combination
            // so copying 'pw=001.avc' when recording 'pw=002.avc' will be named pw=001_pw=002.avc
            // HandleCopyFinished will move the files out of the directories and into the merge directory with their
            // original name (this works because the filenames are unique enough within a single recording
            RecordingSupport.Manager.CopyJobs.AddCopyJob(fileName, archiveFolder, moveFolder, false, true, recordingName);
            RecordingSupport.Manager.CopyJobs.StartCopy();
        }

        /// <summary>
        /// Check if all copy jobs for this specific recording have finished
        /// </summary>
        /// <returns>Unprocessed while any file is still pending, Failed if any file failed to copy, otherwise Copied</returns>
        private CopyStatus CheckIfAllFilesCopied(string recordingName)
        {
            // We have to do it this way because we can only pass 4 params to a lamda function, but we need to check the mainframe and the
            // file together
            var mainframeFiles = _recordingsToMerge.Where(i => i.Key.targetRecording == recordingName).ToList();
            int totalIncompleteOperations = 0, totalFailedOperations = 0;

            if (mainframeFiles != null)
            {
                foreach (var mainframes in mainframeFiles)
                {
                    foreach (var file in mainframes.Value)
                    {
                        switch (file.Value.copyStatus)
                        {
                            case CopyStatus.Unprocessed:
                                totalIncompleteOperations++;
                                continue;
                            case CopyStatus.Failed:
                                totalFailedOperations++;
                                continue;
                            case CopyStatus.Copied:
                                continue;
                        };
                    }
                }
            }

            if (totalIncompleteOperations > 0)
            {
                return CopyStatus.Unprocessed;
            }
            else
            {
                if (totalFailedOperations > 0)
                {
                    return CopyStatus.Failed;
                }
                else
                {
                    return CopyStatus.Copied;
                }
            }
        }

        /// <summary>
        /// A copy counts as copied only if the file exists at destination plus source name,
        /// whatever the copy job reported. Afterwards the whole target is re-evaluated and may
        /// start the merge.
        /// </summary>
        private void HandleCopyFinished(string sourceName, string recordingName,
            string sourceLocation, string destinationLocation, bool retry)
        {
            // Record copy finished
            if (File.Exists(destinationLocation + "\\" + sourceName))
            {
                if (_recordingsToMerge.TryGetValue((sourceLocation, recordingName), out var mainframeList) &&
                    mainframeList.TryGetValue(sourceName, out var recording))
                {
                    mainframeList.TryUpdate(sourceName, (recording.recording, CopyStatus.Copied, recording.failedCopyAttempts), recording);
                }
            }
            else
            {
                // Without retry, as in the missing-folder path of `StartCopy`, the missing file is
                // not retried and is not marked here.
                if (retry)
                {
                    DiagnosticsLogger.LogInfo($"(AutoMerge) Copy job failed: {sourceName} from {sourceLocation}");

                    // If the copy job says it finished, but the file doesn't exist, then we need to try copying the files again
                    if (_recordingsToMerge.TryGetValue((sourceLocation, recordingName), out var mainframeList) &&
                        mainframeList.TryGetValue(sourceName, out var recording))
                    {
                        // During retries the status stays as it was and only the attempt count
                        // grows.
                        var failed = (recording.recording, recording.copyStatus, recording.failedCopyAttempts + 1);
                        // Attempt counts 0, 1 and 2 trigger a new copy and return before
                        // evaluation. The fourth failure, seen at count 3, marks the file Failed.
                        // That gives at most four copies per file.
                        if (recording.failedCopyAttempts < 3)
                        {
                            mainframeList.TryUpdate(sourceName, failed, recording);
                            StartCopy(sourceLocation, sourceName, recordingName, recording.recording.GetArchiveFolder());
                            return;
                        }
                        else
                        {
                            failed.copyStatus = CopyStatus.Failed;
                            mainframeList.TryUpdate(sourceName, failed, recording);
                        }
                    }
                }
            }

            // Unprocessed means other copies are still running, and nothing happens until a later
            // copy finishes.
            var status = CheckIfAllFilesCopied(recordingName);

            // all the copies are completed
            if (status == CopyStatus.Copied)
            {
                DiagnosticsLogger.LogInfo($"(AutoMerge) All files are copied: {recordingName}");

                // Has the form destination\name_time_Merged.ext. The `_recordingTimes` entry must
                // still exist here or the time part is empty.
                var targetFileName = GetMergedFileName(recordingName);

                var filesToMerge = new List<string>();

                // Save VWB of logger settings
                // Do this first so it appears as the first file in the Merge tool drop list
                var vwbFile = GetVwbFileName(recordingName);
                // Added only if the workbench save on the close thread produced the file.
                if (File.Exists(vwbFile))
                {
                    filesToMerge.Add(vwbFile);
                }

                foreach (var files in _recordingsToMerge.Where(i => i.Key.targetRecording == recordingName).ToList())
                {
                    var moveFolder = GetTempMergeFolder(files.Key.targetRecording);
                    foreach (var file in files.Value)
                    {
                        filesToMerge.Add(moveFolder + "\\" + files.Key.mainframe + "\\" + file.Key);
                    }
                }

                // The `SingleFileRecording` setting defaults to true.
                var merger = new RecordingsMerger
                {
                    SingleFile = SettingExtensions.TryGetSetting(Properties.Settings.Default, "SingleFileRecording", true),
                    RecordingName = recordingName,
                };
                merger.Merge(filesToMerge, targetFileName);

                merger.MergeFinished += RecordingsMerger_MergeFinished;
            }
            else
            {
                // One failed file fails the whole target. The failure is reported once, when no
                // file is left Unprocessed.
                if (status == CopyStatus.Failed)
                {
                    FireAutoMergeStatusChanged(AutoMergeStatus.Failed, recordingName);
                    MergeFinished(recordingName, false);
                }
            }
        }

        /// <summary>
        /// Shows the error on failure. On success, when the setting asks for it and the user
        /// confirms, it deletes every source recording of the target. In both cases it then clears
        /// the target's state and temporary files.
        /// </summary>
        private void MergeFinished(string recordingName, bool mergeSucceeded)
        {
            var primaryWorkbook = GlobalManager.Instance.Workbench.PrimaryWorkbook as Form;
            if (!mergeSucceeded)
            {
                var errorMessage = string.Format(Resources.IDS_AUTOMERGE_MERGE_FAILED, recordingName);
                var caption = string.Format(Resources.IDS_AUTOMERGE_CAPTION, recordingName);
                PerceptionMessageBox.Show(primaryWorkbook, errorMessage, caption,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // Conditional whether user wants to delete the files
                if (SettingExtensions.TryGetSetting(Properties.Settings.Default, "DeleteOriginalMergeFiles", false))
                {
                    var question = string.Format(Resources.IDS_AUTOMERGE_DELETE_CONSENT, recordingName, Environment.NewLine);
                    var caption = string.Format(Resources.IDS_AUTOMERGE_CAPTION, recordingName);
                    var result = PerceptionMessageBox.Show(primaryWorkbook, question, caption,
                        MessageBoxButtons.OKCancel, Perception.Common.PerceptionMessageBoxIcon.Information,
                        MessageBoxDefaultButton.Button1, 10);

                    if (result == DialogResult.OK)
                    {
                        foreach (var files in _recordingsToMerge.Where(i => i.Key.targetRecording == recordingName).ToList())
                        {
                            foreach (var file in files.Value)
                            {
                                // Deletes the original mainframe recordings, not the temp copies,
                                // which go with the folder below.
                                file.Value.recording.Delete();
                            }
                        }
                    }
                }
            }

            // Removing the entries lets the same target name be merged again from a clean state.
            foreach (var files in _recordingsToMerge.Where(i => i.Key.targetRecording == recordingName).ToList())
            {
                _recordingsToMerge.TryRemove(files.Key, out _);
            }

            // Delete temporary merge folder
            try { Directory.Delete(GetTempMergeFolder(recordingName), true); }
            catch { }

            // Delete temporary vwb files
            var vwbFile = GetVwbFileName(recordingName);
            try { File.Delete(vwbFile); }
            catch { }

            // Removed last because the path builders above need this entry. It also ends
            // `AutoMergePending` for this recording.
            _recordingTimes.Remove(recordingName);
        }

        /// <summary>
        /// Sends an empty date string when no start time is stored for the file name.
        /// </summary>
        private void FireAutoMergeStatusChanged(AutoMergeStatus status, string recording)
        {
            var dateStr = "";

            var name = Path.GetFileName(recording);
            if (_recordingTimes.ContainsKey(name))
                dateStr = _recordingTimes[name];

            AutoMergeStatusChanged?.Invoke(this, new AutoMergeStatusEventArgs(recording, status, dateStr));
        }

        #region File Name Generation

        /// <summary>
        /// For "pw=002.avc" with time T this gives destination\pw=002_T_Merged.avc. Without a
        /// stored time the missing value concatenates as empty, giving "pw=002__Merged.avc".
        /// </summary>
        private string GetMergedFileName(string recordingName)
        {
            var name = Path.GetFileNameWithoutExtension(recordingName);
            var extension = Path.GetExtension(recordingName);

            _recordingTimes.TryGetValue(Path.GetFileName(recordingName), out var dateStr);
            var outFileName = name + "_" + dateStr + "_Merged" + extension;

            return _autoMergeDestinationFolder + "\\" + outFileName;
        }

        /// <summary>
        /// Keeps the recording's extension, for example pw=002_T_VWB.avc. The close handler and
        /// `HandleCopyFinished` build the same name from different inputs because only the file
        /// name part is used.
        /// </summary>
        private string GetVwbFileName(string recordingName)
        {
            var name = Path.GetFileNameWithoutExtension(recordingName);
            var extension = Path.GetExtension(recordingName);

            _recordingTimes.TryGetValue(Path.GetFileName(recordingName), out var dateStr);
            var outFileName = name + "_" + dateStr + "_VWB" + extension;

            return _autoMergeDestinationFolder + "\\" + outFileName;
        }

        /// <summary>
        /// Builds destination\name_T_Merge. `StartCopy` adds a mainframe subfolder under it, and
        /// `MergeFinished` deletes it recursively.
        /// </summary>
        private string GetTempMergeFolder(string recordingName)
        {
            var name = Path.GetFileNameWithoutExtension(recordingName);

            _recordingTimes.TryGetValue(Path.GetFileName(recordingName), out var dateStr);
            var mergeFolder = name + "_" + dateStr + "_Merge";

            return _autoMergeDestinationFolder + "\\" + mergeFolder;
        }

        #endregion // File Name Generation
    }
}
