/*
 * Lets the user collect recording files in a grid, mark one as the master (reference) recording,
 * and merge them all into one output file. The master is not stored in a field. It is whichever
 * grid row has the bold font, and GetMasterRecording, GetSlaveRecordings, the remove confirmation
 * and the default output name all read that font back. Pressing Merge first adjusts and checks the
 * output path, then MergeRecordings builds a PNRFMerge with the master first and keeps the
 * progress object that SaveInto returns. Progress notifications are batched under a lock and
 * replayed by UpdateProgress, which moves the bar and, once the Finished state is seen, releases
 * the merge and re-enables the buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using Perception.Common.ExtensionMethods;
using Perception.Core;
using Perception.Core.Diagnostics;
using Perception.Core.FileSystem;
using Perception.Core.Property;
using Perception.Common;
using Perception.DXperience;
using Perception.Win32;
using Perception.PNRF.Merge;
using Perception.Properties;
using Perception.PNRF_Merger;
using Perception.Core.Extensions;

namespace Perception
{
    internal class Merger : PerceptionForm
    {
        #region Data
        // Start of data
        private System.Windows.Forms.Label lblHeader;
        /// <summary>
        /// Created for each merge in MergeRecordings and disposed by CleanUpMerger; null when no
        /// merge is held.
        /// </summary>
        private PNRFMerge _merge;
        /// <summary>
        /// Progress of the current merge. Its property-changed handler is hooked in MergeRecordings
        /// and unhooked in CleanUpMerger, after which this is null.
        /// </summary>
        private IMergeProgress _progress;
        /// <summary>
        /// Replaced on every merge and cancelled by btnCancel_Click; it stays null until the first
        /// merge, hence the null-conditional call there.
        /// </summary>
        private CancellationTokenSource _token;
        /// <summary>
        /// Names of progress properties changed since the last UI flush; null means no flush is
        /// queued. Read and swapped only under _lock.
        /// </summary>
        private Dictionary<string, string> _props;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblExplanation;
        private System.Windows.Forms.Button btnAddFile;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Label lblTotalFileSize;
        private System.Windows.Forms.TextBox edtOutputFile;
        private System.Windows.Forms.Button btnMerge;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.ProgressBar prgMerge;
        private System.Windows.Forms.Label lblMergeStatus;
        private System.Windows.Forms.Label lblOutputFile;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridView dgvFiles;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.ContextMenuStrip cmsDataGridView;
        private System.Windows.Forms.ToolStripMenuItem tsmiReference;
        private System.Windows.Forms.ToolStripMenuItem tsmiRemove;
        /// <summary>
        /// Guards _props between OnProgressChanged, which adds names, and UpdateProgress, which
        /// takes the whole set.
        /// </summary>
        private object _lock = new object();
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvFileName;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvFileSize;
        private PictureBox pictureBox1;
        private TaskBarProgress taskbarProgress;
        private Font m_ftRegular;
        /// <summary>
        /// Bold marks the master row and regular marks every other row. Both are built from the
        /// grid's cell font in OnHandleCreated and disposed in Dispose.
        /// </summary>
        private Font m_ftBold;

        // End of data
        #endregion
        #region Construction and Destruction
        // Start of construction and destruction

        /// <summary>
        /// Construction
        /// </summary>
        public Merger()
        {
            InitializeComponent();

            //Special use of autocomplete to save file names only
            edtOutputFile.AutoCompleteSource = AutoCompleteSource.FileSystem;
            edtOutputFile.AutoCompleteMode = AutoCompleteMode.SuggestAppend;

            // The name column gets 80% of the grid width, e.g. 320 of a 400-pixel grid. Sorting is
            // turned off on both columns so rows stay in the order added, which is the order
            // slaves are merged in.
            dgvFileName.Width = (int)(dgvFiles.Width * .8);
            dgvFileName.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dgvFileName.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dgvFileName.SortMode = DataGridViewColumnSortMode.NotSortable;
            dgvFileSize.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgvFileSize.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgvFileSize.SortMode = DataGridViewColumnSortMode.NotSortable;

            dgvFiles.SelectionChanged += dgvFiles_SelectionChanged;
            // Runs the handler once by hand so the Remove button matches the empty initial
            // selection.
            dgvFiles_SelectionChanged(dgvFiles, EventArgs.Empty);

            dgvFiles.DoubleClick += dgvFiles_DoubleClick;

            // With no rows this shows a total of zero megabytes.
            UpdateTotalSize();

            btnCancel.Enabled = true;
            
            // Starts with Merge disabled, because no master is set yet.
            CheckMergeEnabled();
        }

        protected override void WndProc(ref Message m)
        {
            // WM_CONTEXTMENU reaches the form here; when the grid has focus the form shows its own
            // menu and the message is not passed on.
            if (m.Msg == (int)WinMessages.WM_CONTEXTMENU)
            {
                if (dgvFiles.Focused)
                {
                    ShowContextMenu(m.LParam);
                    return;
                }
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// pt is the lParam of WM_CONTEXTMENU: screen x in the low 16 bits and y in the high 16
        /// bits, or -1 when the menu was requested from the keyboard.
        /// </summary>
        public void ShowContextMenu(IntPtr pt)
        {
            Point p;
            if ((int)pt != -1)
            {
                // Example: lParam 0x00C80064 gives x = 100 and y = 200 in screen coordinates.
                p = new Point((int)pt & 0xFFFF, (int)pt >> 16);
            }
            else
            {
                // Keyboard case: the menu opens at the grid's top-left corner, converted from form
                // client coordinates to screen coordinates.
                p = dgvFiles.Location;
                p = PointToScreen(p);
            }

            // A point outside the grid's client area shows no menu.
            if (!(dgvFiles.RectangleToScreen(dgvFiles.ClientRectangle).Contains(p))) return;

            // Setting the reference needs exactly one row, matching the check in
            // dgvFiles_DoubleClick; removing works on any non-empty selection.
            tsmiReference.Enabled = dgvFiles.SelectedRows.Count == 1;
            tsmiRemove.Enabled = dgvFiles.SelectedRows.Count > 0;

            cmsDataGridView.Show(p);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // The fonts need the grid's default cell font, so they are built once the handle
            // exists; dgvFiles_DoubleClick and btnAddFile_Click assign them to rows.
            m_ftRegular = new Font(dgvFiles.DefaultCellStyle.Font, FontStyle.Regular);
            m_ftBold = new Font(dgvFiles.DefaultCellStyle.Font, FontStyle.Bold);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // A user close only hides the form so the instance and its settings can be reused.
            // Other close reasons, such as shutdown, go through the normal closing path. So does the
            // close of the modal window (Automation > Merge recordings): it hides the window, where
            // hiding it instead leaves its owner disabled under Mono.
            if (e.CloseReason == CloseReason.UserClosing && !Modal)
            {
                e.Cancel = true;
                Hide();
                return;
            }

            base.OnFormClosing(e);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible)
            {
                // Each showing starts with an empty bar and status, so an earlier merge result is
                // not left on screen.
                prgMerge.Value = prgMerge.Minimum;
                lblMergeStatus.Text = string.Empty;
            }
            else
            {
                // Hiding the form, including a user close, cancels any merge through its token.
                btnCancel_Click(btnCancel, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Makes the single selected row the master and, when the output name was derived from the
        /// previous master, renames it to follow the new one. It is called for a real double-click,
        /// the Reference menu item, the first added file and after the master is removed. With any
        /// selection other than one row it does nothing.
        /// </summary>
        private void dgvFiles_DoubleClick(object sender, EventArgs e)
        {
            if (dgvFiles.SelectedRows.Count != 1) return;

            DataGridViewRow selRow = dgvFiles.SelectedRows[0];

            string newMaster = selRow.Cells[0].Value.ToString();
            // oldMaster starts as the output text and is replaced below by the path of the
            // previously bold row, if any. It is therefore empty only when there was no master and
            // the output box is empty.
            string oldMaster = edtOutputFile.Text;

            foreach (DataGridViewRow gridRow in dgvFiles.Rows)
            {
                if (gridRow == selRow)
                {
                    gridRow.DefaultCellStyle.Font = m_ftBold;
                    continue;
                }

                if (gridRow.HasDefaultCellStyle)
                {
                    if (gridRow.DefaultCellStyle.Font.Bold) oldMaster = gridRow.Cells[0].Value.ToString();
                }

                // Every other row is set regular, so at most one row stays bold.
                gridRow.DefaultCellStyle.Font = m_ftRegular;
            }

            var sOldBaseFilename = Path.GetFileNameWithoutExtension(Path.GetFileName(oldMaster));
            var sOutputFilename = Path.GetFileName(edtOutputFile.Text);

            // Example: previous master C:\rec\A.pnrf and output D:\out\a_merged.pnrf match without
            // regard to case, so choosing B.pnrf turns the output into D:\out\B_Merged.pnrf. An
            // output name that does not follow this pattern is left alone.
            if (0 == string.Compare(Path.GetFileNameWithoutExtension(sOutputFilename), sOldBaseFilename + "_Merged", true))
            {
                var sNewOutput = Path.GetFileNameWithoutExtension(newMaster) + "_Merged" + Path.GetExtension(newMaster);
                edtOutputFile.Text = edtOutputFile.Text.Replace(sOutputFilename, sNewOutput);
            }

            // When nothing usable was there, a fresh output path is filled in: the recording
            // manager's remote storage location plus the new master's name with "_Merged"
            // appended.
            if (string.IsNullOrEmpty(oldMaster) || string.IsNullOrEmpty(edtOutputFile.Text))
            {
                var recordingFileName = Path.GetFileNameWithoutExtension(newMaster) + "_Merged" + Path.GetExtension(newMaster);
                string storageLocation = GlobalManager.Instance.RecordingManager.RemoteStorageLocation;
                string output = Path.Combine(storageLocation, recordingFileName);

                edtOutputFile.Text = output;
            }

            // Changing the master can make Merge available or unavailable, so the button state is
            // recomputed.
            CheckMergeEnabled();
        }

        private void dgvFiles_SelectionChanged(object sender, EventArgs e)
        {
            btnRemove.Enabled = dgvFiles.SelectedRows.Count > 0;
        }

        private void btnAddFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = null;
            try
            {
                dlg = new OpenFileDialog();
                dlg.Multiselect = true;
                dlg.Title = Merger_Resource.IDS_FILE_OPEN_TITLE;
                dlg.DefaultExt = Merger_Resource.IDS_FILE_OPEN_DEFAULT_EXTENSION;
                dlg.Filter = Merger_Resource.IDS_FILE_OPEN_FILTER;
                dlg.FileName = string.Empty;

                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    foreach (string fileName in dlg.FileNames)
                    {
                        var info = new FileInfo(fileName);
                        // Example: 5,242,880 bytes gives 5.0, shown with the "F" format, e.g.
                        // "5.00 MB" in a culture with two default decimals.
                        var sizeInMB = info.Length / 1048576.0;  // 1 MB = 1024 KB = 1024 x 1024 B
                        bool fExists = false;
                        foreach (DataGridViewRow row in dgvFiles.Rows)
                        {
                            // A file already listed, compared by path without regard to case, is
                            // skipped, so picking the same file twice adds one row.
                            if (0 == string.Compare(row.Cells[0].Value.ToString(), fileName, true))
                            {
                                fExists = true;
                                break;
                            }
                        }
                        if (!fExists)
                        {
                            dgvFiles.Rows.Add(fileName, sizeInMB.ToString("F") + " MB");
                            // Mono gives the added row a cell style without a font: the row starts regular.
                            dgvFiles.Rows[dgvFiles.Rows.Count - 1].DefaultCellStyle.Font = m_ftRegular;

                            // The first file added to an empty list goes through the double-click
                            // path, so it becomes the master when it is the single selected row.
                            if (dgvFiles.Rows.Count == 1) dgvFiles_DoubleClick(dgvFiles, EventArgs.Empty);                            
                        }
                    }

                    // Totals and Merge state are refreshed once after the whole batch, and only
                    // when the dialog was confirmed.
                    UpdateTotalSize();
                    CheckMergeEnabled();
                }
            }
            finally
            {
                if (dlg != null) dlg.Dispose();
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            // The Delete key and the context menu both route here, so an empty selection is
            // ignored.
            if (dgvFiles.SelectedRows.Count <= 0) return;

            bool fMasterRemoval = false;
            DataGridViewSelectedRowCollection oSelectedRows = dgvFiles.SelectedRows;
            foreach (DataGridViewRow row in oSelectedRows)
            {
                if (row.HasDefaultCellStyle)
                {
                    // Confirmation is asked only when the master is among the rows to be removed.
                    if (row.DefaultCellStyle.Font.Bold) fMasterRemoval = true;
                }
            }

            if (fMasterRemoval)
            {
                string sMasterWarning = Merger_Resource.IDS_CONFIRM_MASTER_REMOVE;

                // The message is formatted with the master's path as argument 0 and a line break
                // as argument 1.
                DialogResult result = PerceptionMessageBox.Show(string.Format(sMasterWarning, GetMasterRecording(), Environment.NewLine), Merger_Resource.IDS_CONFIRM_MASTER_REMOVE_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                if (result == DialogResult.No) return;
            }

            foreach(DataGridViewRow row in oSelectedRows)
            {
                dgvFiles.Rows.Remove(row);
            }

            UpdateTotalSize();
            CheckMergeEnabled();

            // The master row is gone, so the double-click path runs again to make the selected
            // row, if exactly one, the new master and rename the output.
            if (fMasterRemoval) dgvFiles_DoubleClick(dgvFiles, EventArgs.Empty);
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            SaveFileDialog dlg = null;

            try
            {
                dlg = new SaveFileDialog();
                dlg.FileName = edtOutputFile.Text;
                dlg.DefaultExt = Merger_Resource.IDS_FILE_SAVE_DEFAULT_EXTENSION;
                dlg.Filter = Merger_Resource.IDS_FILE_SAVE_FILTER;
                dlg.Title = Merger_Resource.IDS_FILE_SAVE_TITLE;
                // Overwrite and create prompts are off because IsDuplicateFile asks about an
                // existing file when Merge is pressed.
                dlg.CreatePrompt = false;
                dlg.OverwritePrompt = false;
                dlg.CheckPathExists = true;

                //Show the dialog and set the output file, if a file was selected
                var result = dlg.ShowDialog(this);
                // Cancelling leaves the output text as it was.
                if (result != DialogResult.OK) return;

                // The chosen path is adjusted and checked only when Merge is pressed.
                edtOutputFile.Text = dlg.FileName;
            }
            finally
            {
                if (dlg != null) dlg.Dispose();
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnMerge_Click(object sender, EventArgs e)
        {
            string strFileName = edtOutputFile.Text;
            // CheckValidPath may add the .pnrf extension or a default folder. The adjusted name is
            // written back because MergeRecordings reads the output path from the text box.
            if (!CheckValidPath(ref strFileName)) return;

            edtOutputFile.Text = strFileName;

            MergeRecordings();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            _token?.Cancel();
        }

        private void CleanUpMerger()
        {
            // Unhooking first stops further notifications from queueing updates before the merge
            // object is disposed.
            _progress.UnhookPropertyChanged(OnProgressChanged);
            _progress = null;
            _merge?.Dispose();
            _merge = null;
        }
 
        /// <summary>
        /// Runs from the callback queued by OnProgressChanged. It takes the pending set and clears
        /// _props under the lock, so a notification arriving meanwhile queues a new flush instead
        /// of being dropped.
        /// </summary>
        private void UpdateProgress()
        {
            Dictionary<string, string> props;
            lock (_lock)
            {
                props = _props;
                _props = null;
            }
            // A State change goes to OnStateChanged and every other name redraws the bar. Repeated
            // changes of one property were collapsed into one key, so they cost one redraw.
            foreach (var kvp in props)
            {
                if (kvp.Key == "State")
                {
                    OnStateChanged(_progress);
                }
                else
                    UpdateProgress(_progress);
            }
        }

        private void OnStateChanged(IMergeProgress progress)
        {
            // Cleanup runs only once the Finished flag is set, which unhooks the progress handler
            // and disposes the merge. After this, _progress is null, and
            // UpdateProgress(IMergeProgress) returns early on null.
            if (progress.State.HasFlag(ProgressState.Finished))
            {
                CleanUpMerger();

                // After any finish, with or without error, Merge becomes available again and
                // Cancel is disabled.
                btnMerge.Enabled = true;
                btnCancel.Enabled = false;
                if (progress.State.HasFlag(ProgressState.Error))
                {
                    //This is a temporary fix, where the error handling is not prepared for the case of progress.Total being zero
                    prgMerge.Value = prgMerge.Minimum;
                    taskbarProgress.UpdateFromProgress(prgMerge);
                    lblMergeStatus.Text = string.Empty;
                }
                else
                {
                    // A successful finish shows a full bar even if the last reported Processed
                    // value was below the total.
                    prgMerge.Value = prgMerge.Maximum;
                    taskbarProgress.UpdateFromProgress(prgMerge);
                    lblMergeStatus.Text = Merger_Resource.IDS_STATUS_MERGING_COMPLETE;
                }
            }
        }

        /// <summary>
        /// Records the changed property name and queues UpdateProgress only for the first change
        /// since the last flush. Example: three changes arriving before the queued call runs end up
        /// in one dictionary and cause one QueueOnUI call.
        /// </summary>
        private void OnProgressChanged(object sender, PropertyChangedEventArgs e)
        {
            lock (_lock)
            {
                var queue = _props == null;
                _props = _props ?? new Dictionary<string, string>();
                // Only the key matters; the value is never read.
                _props[e.PropertyName] = e.PropertyName;
                if (queue)
                {
                    this.QueueOnUI(UpdateProgress);
                }
            }
        }

        /// <summary>
        /// Sums each listed file's current length on disk rather than the sizes shown in the rows.
        /// Example: 1,572,864 + 524,288 bytes = 2,097,152 bytes, shown as "2.00 MB".
        /// </summary>
        private void UpdateTotalSize()
        {
            double totalSize = 0.0;
            foreach (DataGridViewRow row in dgvFiles.Rows)
            {
                var info = new FileInfo(row.Cells[0].Value.ToString());
                totalSize += info.Length;
            }

            totalSize = totalSize / 1048576.0; // 1 MB = 1024 KB = 1024 x 1024 B

            lblTotalFileSize.Text = totalSize.ToString("F") + " MB";
        }

        /// <summary>
        /// Returns the path of the first bold row, or an empty string when no row is bold, e.g. on
        /// an empty grid.
        /// </summary>
        private string GetMasterRecording()
        {
            foreach (DataGridViewRow row in dgvFiles.Rows)
            {
                if (row.HasDefaultCellStyle)
                {
                    if (row.DefaultCellStyle.Font.Bold) return row.Cells[0].Value.ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns every row that is not bold, in grid order. Rows without their own style count as
        /// slaves, since only a styled row can be bold.
        /// </summary>
        private List<string> GetSlaveRecordings()
        {
            var list = new List<string>();
            foreach (DataGridViewRow row in dgvFiles.Rows)
            {
                if (row.HasDefaultCellStyle)
                {
                    if (!row.DefaultCellStyle.Font.Bold) list.Add(row.Cells[0].Value.ToString());
                }
                else
                    list.Add(row.Cells[0].Value.ToString());
            }

            return list;
        }

        /// <summary>
        /// Runs the adjustments and checks in a fixed order: extension, default folder, folder
        /// existence, existing file, then write access. Example: "run1" becomes "run1.pnrf" and, if
        /// FileNameBuilder.CheckValidFolder rejects it, run1.pnrf under the Personal folder. A
        /// failing check returns false after a message, and btnMerge_Click then leaves the text box
        /// unchanged.
        /// </summary>
        private bool CheckValidPath(ref string strFileName)
        {
            strFileName = CheckExtension(strFileName);
            strFileName = CheckFolder(strFileName);

            if (!IsValidFolder(strFileName))
                return false;

            if (IsDuplicateFile(strFileName))
                return false;

            if (!CheckFileAccessible(strFileName))
                return false;

            return true;
        }

        /// <summary>
        /// Checks whether file with the same name already exists in the output folder
        /// </summary>
        /// <param name="strFileName">name of the file to be checked</param>
        /// <returns>True if already exists, otherwise returns false </returns>
        private bool IsDuplicateFile(string strFileName)
        {
            // Yes means the user accepts overwriting, so the file is reported as not a duplicate
            // and the merge may go on; No stops it.
            if (File.Exists(strFileName))
            {
                string sMessage = string.Format(Resources.MSG_File_Already_Exists, strFileName);
                string sText = this.Text;

                if (PerceptionMessageBox.Show(this, sMessage, sText, 
                        MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    return false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if the folder name specified by the user is valid folder on the machine. This function is to ensure
        /// that the path can be used without any problem in all the cases. However, it does not check if the user has 
        /// permissions to read, write or modify the specified path.
        /// </summary>
        /// <param name="strFileName">full qualified filename</param>
        /// <returns>True if that path is valid</returns>
        private bool IsValidFolder(string strFileName)
        {
            try
            {
                var fileInfo = new FileInfo(strFileName);
                // strFileName is reassigned so that a later failure shows the full path in the
                // error message.
                strFileName = fileInfo.FullName;
                if (!Directory.Exists(fileInfo.DirectoryName))
                {
                    // A missing folder is created only when the user agrees; declining stops the
                    // merge.
                    string sMessage = string.Format(Resources.IDS_PATH_NOT_EXIST_CREATE_CONTENT, fileInfo.DirectoryName);
                    string sText = this.Text + Resources.IDS_PATH_NOT_EXIST_CREATE_CAPTION;

                    if (PerceptionMessageBox.Show(this, sMessage, sText,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        Directory.CreateDirectory(fileInfo.DirectoryName);
                    else
                        return false;
                }
            }
            catch (Exception e)
            {
                // Any exception, such as illegal path characters or a failed CreateDirectory, is
                // reported and shown as an invalid path.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
                string sMessage = string.Format(Resources.IDS_PATH_OR_FILE_INVALID, strFileName);
                string sText = this.Text;
                PerceptionMessageBox.Show(this, sMessage, sText, PerceptionMessageBoxButtons.OK, PerceptionMessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks whether the specified folder name is valid., if valid, returns the folder name else returns the folder name
        /// with the default path
        /// </summary>
        /// <returns>Folder name of the file to be opened</returns>
        private static string CheckFolder(string strUpdatedFileName)
        {
            // A name rejected by FileNameBuilder.CheckValidFolder is placed under the user's
            // Personal (Documents) folder; Path.Combine returns its second argument unchanged when
            // that argument is rooted.
            if (!FileNameBuilder.CheckValidFolder(strUpdatedFileName))
            {
                strUpdatedFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), strUpdatedFileName);
            }

            return strUpdatedFileName;
        }

        /// <summary>
        /// Checks if the extension provided by the user is .pnrf if file doesnot contain extension, extension is set to .pnrf
        /// </summary>
        /// <param name="strFileName">name of the file to be opened</param>
        /// <returns></returns>
        private static string CheckExtension(string strFileName)
        {
            string strUpdatedFileName = strFileName;
            string strCurrentFileExtension = Path.GetExtension(strUpdatedFileName);
            string strExpectedFileExtension = ".pnrf";
            // The comparison ignores case, so "A.PNRF" is kept. Any other extension is extended
            // rather than replaced, so "data.txt" becomes "data.txt.pnrf".
            if (0 != string.Compare(strCurrentFileExtension, strExpectedFileExtension, true))
            {
                strUpdatedFileName = strUpdatedFileName + strExpectedFileExtension;
            }
            return strUpdatedFileName;
        }

        /// <summary>
        /// Merge is enabled only when a master exists and is still on disk, an output path is
        /// entered and at least two files are listed. Any failed condition leaves it disabled.
        /// </summary>
        private void CheckMergeEnabled()
        {
            btnMerge.Enabled = false;

            var master = GetMasterRecording();
            if (string.IsNullOrEmpty(master)) return;

            var info = new FileInfo(master);
            if (!info.Exists) return;

            if (string.IsNullOrEmpty(edtOutputFile.Text)) return;

            if (dgvFiles.RowCount <= 1) return;

            btnMerge.Enabled = true;
        }

        private void MergeRecordings()
        {
            var master = GetMasterRecording();
            var slaves = GetSlaveRecordings();

            prgMerge.Value = prgMerge.Minimum;
            lblMergeStatus.Text = Merger_Resource.IDS_STATUS_MERGING_BUSY;
            btnCancel.Enabled = true;
            btnMerge.Enabled = false;

            _merge = new PNRFMerge();
            // The master is added before the slaves, and the slaves follow in grid order.
            _merge.Add(master);

            foreach (var filename in slaves)
            {
                _merge.Add(filename);
            }
            // SingleFile is read once here, so changing it later does not reach this merge object.
            _merge.SingleFile = SingleFile;

            // Each merge gets a new token source, which btnCancel_Click and OnVisibleChanged
            // cancel.
            _token = new CancellationTokenSource();
            _progress = _merge.SaveInto(edtOutputFile.Text, _token.Token);
            // The handler is hooked after SaveInto returns; CleanUpMerger removes it when the
            // Finished state is seen.
            _progress.HookPropertyChanged(OnProgressChanged);
        }

        #region Private Methods
        /// <summary>
        /// Opens the target for writing and then deletes it, so a path that cannot be written fails
        /// here before the merge starts. A file that already existed and was accepted for overwrite
        /// in IsDuplicateFile is also deleted by this check.
        /// </summary>
        private bool CheckFileAccessible(string filename)
        {
            try
            {
                // Check to ensure that a path is not used by another application on windows               
                using (File.OpenWrite(filename))
                {
                }
                //Remove empty file
                File.Delete(filename);
            }
            catch(Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);

                String sMessage = String.Format(Resources.MSG_File_NotAccessible, filename);
                String sText = this.Text;
                PerceptionMessageBox.Show(this, sMessage, sText, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                return false;
            }
            return true;
        }

        private void tsmiReference_Click(object sender, EventArgs e)
        {
            dgvFiles_DoubleClick(dgvFiles, EventArgs.Empty);
        }

        private void tsmiRemove_Click(object sender, EventArgs e)
        {
            this.btnRemove.PerformClick();
        }

        /// <summary>
        /// Focusing the grid lets WndProc see it focused when WM_CONTEXTMENU arrives. A right-click
        /// with no modifier keys on a cell replaces the selection with that row, so the menu acts
        /// on the clicked file. With Ctrl or Shift held, or outside cells, the selection is kept.
        /// </summary>
        private void dgvFiles_MouseDown(object sender, MouseEventArgs e)
        {
            if (!dgvFiles.Focused)
            {
                dgvFiles.Select();
            }

            if ((e.Button & MouseButtons.Right) != MouseButtons.Right) return;

            if ((Control.ModifierKeys) != Keys.None) return;

            DataGridView.HitTestInfo hi = dgvFiles.HitTest(e.X, e.Y);
            if (hi.Type != DataGridViewHitTestType.Cell) return;

            foreach (DataGridViewRow row in dgvFiles.SelectedRows)
            {
                row.Selected = false;
            }

            dgvFiles.Rows[hi.RowIndex].Selected = true;
        }

        private void dgvFiles_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete goes through the Remove button, so it gets the same master confirmation.
            if (e.KeyCode == Keys.Delete)
            {
                this.btnRemove.PerformClick();
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);               
        }

        /// <summary>
        /// Turns Processed and TotalSize into a whole percentage clamped to the bar's range, and a
        /// zero TotalSize shows the minimum. Example: 750 of 3000 gives 750*100/3000 = 25. It
        /// returns early once CleanUpMerger has cleared _progress.
        /// </summary>
        private void UpdateProgress(IMergeProgress progress)
        {
            if (progress == null) return;

            long curProgress = progress.TotalSize == 0 ? prgMerge.Minimum : progress.Processed * 100 / progress.TotalSize;
            if (curProgress < prgMerge.Minimum) curProgress = prgMerge.Minimum;
            if (curProgress > prgMerge.Maximum) curProgress = prgMerge.Maximum;
            prgMerge.Value = (int)curProgress;

            //The taskbar progress must be updated *after* updating prgMerge
            //otherwise it will attempt to set a state (PROGRESS) that is 
            //inappropriate with respect to the current value of prgMerge.Value
            //which would result in a COM exception. Worse yet, depending on the life
            //cycle of the MergeRecordings function and garbage collection, the
            //underlying code might try to throw from the finalizer thread, producing
            //a taskhost fatal error.
            taskbarProgress.UpdateFromProgress(prgMerge);
        }    
        #endregion Private Methods

        // End of construction and destruction
        #endregion Construction and Destruction

        #region Dispose
        
        /// <summary>
        /// Clean up any resources used.
        /// </summary>
        /// <param name="disposing">true if disposing</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The fonts are owned by this form and shared by all rows, so they are disposed
                // only here, with the form.
                if (m_ftBold != null) m_ftBold.Dispose();
                m_ftBold = null;
                if (m_ftRegular != null) m_ftRegular.Dispose();
                m_ftRegular = null;

                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Merger));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.lblHeader = new System.Windows.Forms.Label();
            this.lblExplanation = new System.Windows.Forms.Label();
            this.btnAddFile = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.lblTotalFileSize = new System.Windows.Forms.Label();
            this.edtOutputFile = new System.Windows.Forms.TextBox();
            this.btnMerge = new System.Windows.Forms.Button();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.prgMerge = new System.Windows.Forms.ProgressBar();
            this.lblMergeStatus = new System.Windows.Forms.Label();
            this.lblOutputFile = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.dgvFiles = new System.Windows.Forms.DataGridView();
            this.dgvFileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvFileSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.cmsDataGridView = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiReference = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.taskbarProgress = new Perception.Win32.TaskBarProgress();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFiles)).BeginInit();
            this.cmsDataGridView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHeader
            // 
            resources.ApplyResources(this.lblHeader, "lblHeader");
            this.lblHeader.Name = "lblHeader";
            // 
            // lblExplanation
            // 
            resources.ApplyResources(this.lblExplanation, "lblExplanation");
            this.lblExplanation.Name = "lblExplanation";
            // 
            // btnAddFile
            // 
            resources.ApplyResources(this.btnAddFile, "btnAddFile");
            this.btnAddFile.Name = "btnAddFile";
            this.btnAddFile.Click += new System.EventHandler(this.btnAddFile_Click);
            // 
            // btnRemove
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // lblTotalFileSize
            // 
            this.lblTotalFileSize.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.lblTotalFileSize, "lblTotalFileSize");
            this.lblTotalFileSize.Name = "lblTotalFileSize";
            // 
            // edtOutputFile
            // 
            resources.ApplyResources(this.edtOutputFile, "edtOutputFile");
            this.edtOutputFile.Name = "edtOutputFile";
            // 
            // btnMerge
            // 
            resources.ApplyResources(this.btnMerge, "btnMerge");
            this.btnMerge.Name = "btnMerge";
            this.btnMerge.Click += new System.EventHandler(this.btnMerge_Click);
            // 
            // btnBrowse
            // 
            resources.ApplyResources(this.btnBrowse, "btnBrowse");
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // prgMerge
            // 
            resources.ApplyResources(this.prgMerge, "prgMerge");
            this.prgMerge.Name = "prgMerge";
            // 
            // lblMergeStatus
            // 
            resources.ApplyResources(this.lblMergeStatus, "lblMergeStatus");
            this.lblMergeStatus.Name = "lblMergeStatus";
            // 
            // lblOutputFile
            // 
            resources.ApplyResources(this.lblOutputFile, "lblOutputFile");
            this.lblOutputFile.Name = "lblOutputFile";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // dgvFiles
            // 
            this.dgvFiles.AllowUserToAddRows = false;
            this.dgvFiles.AllowUserToDeleteRows = false;
            this.dgvFiles.AllowUserToResizeRows = false;
            this.dgvFiles.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvFiles.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgvFiles.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvFiles.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvFiles.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvFiles.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvFiles.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvFileName,
            this.dgvFileSize});
            resources.ApplyResources(this.dgvFiles, "dgvFiles");
            this.dgvFiles.Name = "dgvFiles";
            this.dgvFiles.ReadOnly = true;
            this.dgvFiles.RowHeadersVisible = false;
            this.dgvFiles.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvFiles.ShowCellErrors = false;
            this.dgvFiles.ShowEditingIcon = false;
            this.dgvFiles.ShowRowErrors = false;
            this.dgvFiles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvFiles_KeyDown);
            this.dgvFiles.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgvFiles_MouseDown);
            // 
            // dgvFileName
            // 
            resources.ApplyResources(this.dgvFileName, "dgvFileName");
            this.dgvFileName.Name = "dgvFileName";
            this.dgvFileName.ReadOnly = true;
            // 
            // dgvFileSize
            // 
            resources.ApplyResources(this.dgvFileSize, "dgvFileSize");
            this.dgvFileSize.Name = "dgvFileSize";
            this.dgvFileSize.ReadOnly = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // cmsDataGridView
            // 
            this.cmsDataGridView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiReference,
            this.tsmiRemove});
            this.cmsDataGridView.Name = "cmsDataGridView";
            resources.ApplyResources(this.cmsDataGridView, "cmsDataGridView");
            // 
            // tsmiReference
            // 
            resources.ApplyResources(this.tsmiReference, "tsmiReference");
            this.tsmiReference.Name = "tsmiReference";
            this.tsmiReference.Click += new System.EventHandler(this.tsmiReference_Click);
            // 
            // tsmiRemove
            // 
            this.tsmiRemove.Name = "tsmiRemove";
            resources.ApplyResources(this.tsmiRemove, "tsmiRemove");
            this.tsmiRemove.Click += new System.EventHandler(this.tsmiRemove_Click);
            // 
            // label2
            // 
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Perception.PNRF_Merger.Merger_Resource.MergeTo_icon;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // taskbarProgress
            // 
            resources.ApplyResources(this.taskbarProgress, "taskbarProgress");
            this.taskbarProgress.Maximum = 100;
            this.taskbarProgress.Minimum = 0;
            this.taskbarProgress.Name = "taskbarProgress";
            this.taskbarProgress.State = Perception.Win32.TaskBarProgress.ProgressState.PROGRESS;
            this.taskbarProgress.Value = 0;
            // 
            // Merger
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnClose;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label3);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.prgMerge);
            this.Controls.Add(this.lblMergeStatus);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnMerge);
            this.Controls.Add(this.dgvFiles);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.edtOutputFile);
            this.Controls.Add(this.lblOutputFile);
            this.Controls.Add(this.lblTotalFileSize);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnAddFile);
            this.Controls.Add(this.lblExplanation);
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.taskbarProgress);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Merger";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.dgvFiles)).EndInit();
            this.cmsDataGridView.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Copied into PNRFMerge.SingleFile when MergeRecordings starts a merge.
        /// </summary>
        public bool SingleFile { get; set; }
        #endregion
    }
}
