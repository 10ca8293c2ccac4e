/*
 * Keeps the tree in step with a recording manager and with the archive list of
 * RecordingExplorerHelper. The manager is created and its events hooked when the handle is first
 * created, and they are unhooked on Dispose. Fill rebuilds every top-level node. Folder nodes
 * start with a placeholder child and are listed from disk only when they expand. Manager and
 * helper events are passed through RunOnTreeThread before any node is touched. Each switchable
 * question keeps its on/off state in m_ShowDialog, and changes to that state are reported through
 * ShowDialogChanged so a host can store them.
 */
namespace Perception.NavigatorTrees
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Perception.Common;
    using Perception.Common.UserControls.CustomDialog_UserControls;
    using Perception.Core.Diagnostics;
    using Perception.ILO.Engine;
    using Perception.NavigatorTrees.EventArguments;
    using Perception.NavigatorTrees.Helpers;

    /// <summary>
    /// The recordings navigator: the archive folders (the current one, where new recordings go, in bold)
    /// with the recording files in them that the recording manager can open (its own and those of the
    /// registered loaders), and the recordings open in the recording manager. A double click on a file
    /// opens it in the recording manager (after a question the user can switch off) and raises
    /// RecordingOpened. The context menu adds, removes and selects archive folders and, with the advanced
    /// recording actions shown, deletes recordings.
    /// </summary>
    public class RecordingExplorer : NavigatorTree
    {
        public delegate void RecordingOpenedEventHandler(object sender, RecordingOpenedEventArgs e);

        public delegate void ShowDialogChangedEventHandler(object sender, ShowDialogChangedEventArgs e);

        /// <summary>
        /// Also the key FillOpenRecordings uses to find its node: a node with this text and a null
        /// Tag.
        /// </summary>
        private const string c_OpenRecordings = "Open recordings";

        /// <summary>
        /// Holds only the questions whose state has been set; a missing entry means the question is
        /// asked.
        /// </summary>
        private readonly Dictionary<RXDialog, bool> m_ShowDialog = new Dictionary<RXDialog, bool>();
        private RecordingManager m_Manager;
        private bool m_ShowAdvancedRecordingActions;

        public event RecordingOpenedEventHandler RecordingOpened;

        public event ShowDialogChangedEventHandler ShowDialogChanged;

        public event EventHandler ShowAdvancedRecordingActionsChanged;

        /// <summary>Whether the context menu offers the actions that change recordings on disk.</summary>
        [DefaultValue(false)]
        public bool ShowAdvancedRecordingActions
        {
            get { return m_ShowAdvancedRecordingActions; }
            set
            {
                // Raises the event only on a real change, so setting the same value twice notifies
                // nobody.
                if (m_ShowAdvancedRecordingActions == value)
                {
                    return;
                }
                m_ShowAdvancedRecordingActions = value;
                ShowAdvancedRecordingActionsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Whether the explorer asks the question before it acts (asked unless switched off).</summary>
        public bool GetShowDialog(RXDialog dialog)
        {
            bool show;
            // A missing entry counts as true: a dialog never set returns true, and one set to
            // false returns false.
            return !m_ShowDialog.TryGetValue(dialog, out show) || show;
        }

        public void SetShowDialog(RXDialog dialog, bool show)
        {
            // Compares with the effective value, so switching on a question that was never set
            // stores nothing and raises no event.
            if (GetShowDialog(dialog) == show)
            {
                return;
            }
            m_ShowDialog[dialog] = show;
            ShowDialogChanged?.Invoke(this, new ShowDialogChangedEventArgs(dialog, show));
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The manager is created and hooked only once, and never in the designer; a recreated
            // handle only refills the tree.
            if (m_Manager == null && !DesignMode)
            {
                m_Manager = RecordingManagerFactory.Create();
                Hook(true);
            }
            Fill();
        }

        protected override void Dispose(bool disposing)
        {
            // Unhooks before dropping the manager, so neither the manager nor the static helper
            // event keeps calling into a disposed control.
            if (disposing && m_Manager != null)
            {
                Hook(false);
                m_Manager = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Subscribes or unsubscribes the same five handlers; it must be called with true once
        /// after the manager is created and with false before it is released.
        /// </summary>
        private void Hook(bool hook)
        {
            if (hook)
            {
                m_Manager.RemoteStorageLocationChanged += Manager_RemoteStorageLocationChanged;
                m_Manager.RecordingClosed += Manager_RecordingClosed;
                m_Manager.OpenRecordings.RecordingOpened += OpenRecordings_Changed;
                m_Manager.OpenRecordings.RecordingClosed += OpenRecordings_Changed;
                RecordingExplorerHelper.ArchivesChanged += Helper_ArchivesChanged;
            }
            else
            {
                m_Manager.RemoteStorageLocationChanged -= Manager_RemoteStorageLocationChanged;
                m_Manager.RecordingClosed -= Manager_RecordingClosed;
                m_Manager.OpenRecordings.RecordingOpened -= OpenRecordings_Changed;
                m_Manager.OpenRecordings.RecordingClosed -= OpenRecordings_Changed;
                RecordingExplorerHelper.ArchivesChanged -= Helper_ArchivesChanged;
            }
        }

        private void Manager_RemoteStorageLocationChanged(object sender, string oldLocation, string newLocation)
        {
            // The bold current archive follows the storage location, so the whole tree is rebuilt.
            RunOnTreeThread(Fill);
        }

        private void Manager_RecordingClosed(object sender, string name, string referenceName)
        {
            // A recording was written: its folder lists it.
            RunOnTreeThread(() => RefreshFolder(Path.GetDirectoryName(name)));
        }

        private void OpenRecordings_Changed(object sender, string name, string referenceName)
        {
            // Only the "Open recordings" branch is rebuilt, so the folder nodes keep their state.
            RunOnTreeThread(FillOpenRecordings);
        }

        private void Helper_ArchivesChanged(object sender, EventArgs e)
        {
            RunOnTreeThread(Fill);
        }

        private void Fill()
        {
            // Fill can be reached from events before the handle exists or after Dispose; it then
            // does nothing.
            if (m_Manager == null || !IsHandleCreated)
            {
                return;
            }

            // Remembers expanded folders by path, so the rebuilt tree re-expands them; the "Open
            // recordings" node has a null Tag and is left out.
            HashSet<string> expanded = new HashSet<string>(Nodes.Cast<TreeNode>().Where(n => n.IsExpanded).Select(n => n.Tag as string).Where(t => t != null));
            BeginUpdate();
            try
            {
                Nodes.Clear();
                // The old nodes are removed, so the selection that pointed at them is cleared too.
                SelectedNodes.Clear();
                // The first folder returned by Archives is taken as the current archive.
                bool current = true;
                foreach (string folder in RecordingExplorerHelper.Archives)
                {
                    TreeNode node = new TreeNode(folder);
                    node.Tag = folder;
                    node.ToolTipText = current ? "Current archive: new recordings are stored here" : folder;
                    if (current)
                    {
                        node.NodeFont = new Font(Font, FontStyle.Bold);
                    }
                    current = false;
                    // The empty placeholder child gives the node an expand button; OnBeforeExpand
                    // replaces it with the files.
                    node.Nodes.Add(new TreeNode());
                    Nodes.Add(node);
                    if (expanded.Contains(folder))
                    {
                        // Expanding fires OnBeforeExpand, which reads that folder from disk again.
                        node.Expand();
                    }
                }
                // Adding by text leaves Tag null, which tells this node apart from folder nodes
                // (string Tag) and file nodes (FileInfo Tag).
                TreeNode open = Nodes.Add(c_OpenRecordings);
                FillOpenRecordings();
                open.Expand();
            }
            finally
            {
                EndUpdate();
            }
            ActiveNode = null;
        }

        private void FillOpenRecordings()
        {
            // A folder called "Open recordings" has a string Tag, so it is never taken for this
            // node.
            TreeNode open = Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Tag == null && n.Text == c_OpenRecordings);
            if (open == null || m_Manager == null)
            {
                return;
            }
            open.Nodes.Clear();
            foreach (RmOpenRecording recording in m_Manager.OpenRecordings)
            {
                // Shown as "ReferenceName: Name"; the Tag keeps the recording for Close and for
                // the properties.
                TreeNode node = open.Nodes.Add(recording.ReferenceName + ": " + recording.Name);
                node.Tag = recording;
                node.ToolTipText = recording.FullPath;
            }
            open.Expand();
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            base.OnBeforeExpand(e);
            // Only folder nodes are filled lazily; the "Open recordings" node is filled by
            // FillOpenRecordings.
            if (e.Node.Tag is string)
            {
                FillFolder(e.Node);
            }
        }

        private void RefreshFolder(string folder)
        {
            foreach (TreeNode node in Nodes)
            {
                string path = node.Tag as string;
                // Paths are compared with RecordingExplorerHelper.Same. A null folder, which
                // GetDirectoryName returns for a root path, matches nothing.
                if (path != null && folder != null && RecordingExplorerHelper.Same(path, folder))
                {
                    if (node.IsExpanded)
                    {
                        FillFolder(node);
                    }
                }
            }
        }

        /// <summary>Lists the recording files of an archive folder node.</summary>
        private void FillFolder(TreeNode folderNode)
        {
            string folder = (string)folderNode.Tag;
            // Clearing first removes the placeholder, so a folder that no longer exists shows as
            // empty.
            folderNode.Nodes.Clear();
            if (!Directory.Exists(folder) || m_Manager == null)
            {
                return;
            }

            Array extensions;
            int count;
            m_Manager.GetSupportedExtensions(out extensions, out count);
            // Extensions are matched case-insensitively against Path.GetExtension, which includes
            // the dot, so ".ABC" matches a supported ".abc".
            HashSet<string> supported = new HashSet<string>(extensions.Cast<string>(), StringComparer.OrdinalIgnoreCase);
            try
            {
                // Files are sorted case-insensitively by path, which within one folder means by
                // name. If listing fails, the error is logged and the files added so far stay.
                foreach (string file in Directory.GetFiles(folder).Where(f => supported.Contains(Path.GetExtension(f))).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
                {
                    TreeNode node = folderNode.Nodes.Add(Path.GetFileName(file));
                    node.Tag = new FileInfo(file);
                    node.ToolTipText = file;
                }
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
            }
        }

        protected override IDictionary<string, string> GetProperties(TreeNode node)
        {
            // The Tag type picks the set of properties; the "Open recordings" node matches none of
            // them and gets null.
            FileInfo file = node.Tag as FileInfo;
            RmOpenRecording open = node.Tag as RmOpenRecording;
            string folder = node.Tag as string;
            Dictionary<string, string> properties = new Dictionary<string, string>();
            if (file != null)
            {
                // Refreshed so size and date are read from disk now; a file deleted since listing
                // shows only its name and folder.
                file.Refresh();
                properties["Recording"] = file.Name;
                properties["Folder"] = file.DirectoryName;
                if (file.Exists)
                {
                    // For example, 1536 bytes gives "1.5 KB".
                    properties["Size"] = (file.Length / 1024.0).ToString("0.0") + " KB";
                    properties["Modified"] = file.LastWriteTime.ToString();
                }
            }
            else if (open != null)
            {
                properties["Recording"] = open.Name;
                properties["Reference name"] = open.ReferenceName;
                properties["File"] = open.FullPath;
            }
            else if (folder != null)
            {
                properties["Archive folder"] = folder;
                // A plain case-sensitive string comparison, unlike RefreshFolder, which uses Same.
                properties["Current archive"] = (m_Manager != null && folder == m_Manager.RemoteStorageLocation).ToString();
            }
            else
            {
                return null;
            }
            return properties;
        }

        protected override void BuildContextMenu(TreeNode node, ToolStripItemCollection items)
        {
            // node is null for a click outside any node; only the general items are then added.
            object tag = node == null ? null : node.Tag;
            FileInfo file = tag as FileInfo;
            string folder = tag as string;
            RmOpenRecording open = tag as RmOpenRecording;
            if (file != null)
            {
                items.Add(MenuItem("Open", () => Open(file.FullName, false)));
                if (ShowAdvancedRecordingActions)
                {
                    items.Add(MenuItem("Delete recording", () => Delete(node, file)));
                }
                items.Add(new ToolStripSeparator());
            }
            else if (folder != null)
            {
                // These two items are tied to the condition that the folder is not the current
                // archive and that a manager exists.
                items.Add(MenuItem("Set as current archive", () => RecordingExplorerHelper.SetCurrentArchive(folder),
                    m_Manager != null && folder != m_Manager.RemoteStorageLocation));
                items.Add(MenuItem("Remove folder", () => RemoveFolder(folder), m_Manager != null && folder != m_Manager.RemoteStorageLocation));
                // Relists the folder from disk even when it is collapsed.
                items.Add(MenuItem("Refresh", () => FillFolder(node)));
                items.Add(new ToolStripSeparator());
            }
            else if (open != null)
            {
                // The tree is not changed here; the manager's RecordingClosed event on
                // OpenRecordings rebuilds the branch.
                items.Add(MenuItem("Close", () => m_Manager.OpenRecordings.CloseRecording(open.FullPath, open.ReferenceName)));
                items.Add(new ToolStripSeparator());
            }

            items.Add(MenuItem("Add archive folder...", () => RecordingExplorerHelper.AddArchive(FindForm())));
            // Toggling the property raises ShowAdvancedRecordingActionsChanged; the current value
            // is passed along with the item.
            items.Add(MenuItem("Show advanced recording actions", () => ShowAdvancedRecordingActions = !ShowAdvancedRecordingActions,
                true, ShowAdvancedRecordingActions));
        }

        protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseDoubleClick(e);
            FileInfo file = e.Node.Tag as FileInfo;
            // Only a left double click on a file opens it, and it asks first; the menu's Open
            // passes false and skips the question.
            if (e.Button == MouseButtons.Left && file != null)
            {
                Open(file.FullName, true);
            }
        }

        /// <summary>
        /// Opens a recording file in the recording manager under its name without extension and raises
        /// RecordingOpened; a failure is shown to the user.
        /// </summary>
        private void Open(string file, bool askFirst)
        {
            // When the user has switched the question off, Confirm returns true without showing
            // it.
            if (askFirst && !Confirm(RXDialog.DoubleClickRecording, "Open the recording " + Path.GetFileName(file) + " on a new sheet?"))
            {
                return;
            }

            RmOpenRecording openRecording;
            try
            {
                // The reference name is the file name without its extension; for example,
                // "D:\rec\Run 7.abc" opens as "Run 7".
                m_Manager.OpenRecordings.OpenRecording(file, Path.GetFileNameWithoutExtension(file), out openRecording);
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
                PerceptionMessageBox.Show(FindForm(), ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Raised only after the open succeeded, with the recording returned by OpenRecording.
            RecordingOpened?.Invoke(this, new RecordingOpenedEventArgs(openRecording));
        }

        private void RemoveFolder(string folder)
        {
            // Only removes the folder from the archive list; the helper's ArchivesChanged event
            // then refills the tree.
            if (Confirm(RXDialog.RemoveFolder, "Remove the folder " + folder + " from the recording explorer? The folder and its recordings stay on disk."))
            {
                RecordingExplorerHelper.RemoveArchive(folder);
            }
        }

        private void Delete(TreeNode node, FileInfo file)
        {
            // Deleting is always asked and cannot be switched off; No is the default button.
            if (PerceptionMessageBox.Show(FindForm(), "Delete the recording " + file.FullName + "?", Application.ProductName,
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }
            try
            {
                file.Delete();
                // The node is removed only after the file is deleted, so on failure the tree still
                // matches the disk.
                node.Remove();
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
                PerceptionMessageBox.Show(FindForm(), ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Asks a question the user can switch off; true when the answer is yes or the question is off.
        /// "Don't ask again" switches it off (ShowDialogChanged).
        /// </summary>
        private bool Confirm(RXDialog dialog, string question)
        {
            if (!GetShowDialog(dialog))
            {
                return true;
            }
            using (PerceptionMessageBox box = new PerceptionMessageBox())
            using (CheckBox dontAsk = new CheckBox())
            {
                LabelControl title = new LabelControl();
                title.LabelText = question;
                dontAsk.Text = "Don't ask again";
                dontAsk.AutoSize = true;
                box.TitleControl = title;
                box.ContentControl = dontAsk;
                box.Text = Application.ProductName;
                box.MessageBoxButtons = MessageBoxButtons.YesNo;
                box.MessageBoxIcon = MessageBoxIcon.Question;
                bool yes = box.ShowDialog(FindForm()) == DialogResult.Yes;
                // "Don't ask again" is kept only together with Yes; No with the box checked leaves
                // the question on.
                if (yes && dontAsk.Checked)
                {
                    SetShowDialog(dialog, false);
                }
                return yes;
            }
        }
    }
}
