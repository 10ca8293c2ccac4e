namespace Perception.NavigatorTrees.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Perception.Core.Diagnostics;
    using Perception.Core.FileSystem;
    using Perception.ILO.Engine;

    /// <summary>
    /// The archive folders the recording explorer lists: the folders the user added (kept one a line in
    /// RecordingArchives.txt in the program's common data folder) and the current archive, the folder the
    /// recording manager stores new recordings in.
    /// </summary>
    public static class RecordingExplorerHelper
    {
        private static readonly object s_Lock = new object();
        private static List<string> s_Archives;

        /// <summary>Raised when an archive folder was added or removed.</summary>
        internal static event EventHandler ArchivesChanged;

        private static string ArchivesFile
        {
            get { return Path.Combine(Folders.CommonApplicationData, "RecordingArchives.txt"); }
        }

        /// <summary>The archive folders, the current archive first.</summary>
        internal static IList<string> Archives
        {
            get
            {
                List<string> archives = new List<string> { RecordingManagerFactory.Create().RemoteStorageLocation };
                lock (s_Lock)
                {
                    archives.AddRange(Load().Where(a => !Same(a, archives[0])));
                }
                return archives;
            }
        }

        /// <summary>Lets the user pick a folder and adds it to the archive folders.</summary>
        public static void AddArchive(IWin32Window owner)
        {
            string folder = BrowseFolder(owner, "Add an archive folder of recordings", null);
            if (folder != null)
            {
                AddArchive(folder);
            }
        }

        /// <summary>Adds a folder to the archive folders (once).</summary>
        public static void AddArchive(string folder)
        {
            if (string.IsNullOrEmpty(folder))
            {
                return;
            }
            lock (s_Lock)
            {
                List<string> archives = Load();
                if (archives.Any(a => Same(a, folder)))
                {
                    return;
                }
                archives.Add(Path.GetFullPath(folder));
                Save(archives);
            }
            ArchivesChanged?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>Takes a folder off the archive folders; the folder and its recordings stay on disk.</summary>
        internal static void RemoveArchive(string folder)
        {
            lock (s_Lock)
            {
                List<string> archives = Load();
                if (archives.RemoveAll(a => Same(a, folder)) == 0)
                {
                    return;
                }
                Save(archives);
            }
            ArchivesChanged?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>Lets the user pick the folder new recordings go to.</summary>
        public static void SetCurrentArchive(IWin32Window owner)
        {
            string folder = BrowseFolder(owner, "Select the folder new recordings are stored in", RecordingManagerFactory.Create().RemoteStorageLocation);
            if (folder != null)
            {
                SetCurrentArchive(folder);
            }
        }

        /// <summary>Makes a folder the one new recordings go to; it is kept among the archive folders.</summary>
        public static void SetCurrentArchive(string folder)
        {
            if (string.IsNullOrEmpty(folder))
            {
                return;
            }
            AddArchive(folder);
            RecordingManagerFactory.Create().RemoteStorageLocation = Path.GetFullPath(folder);
        }

        private static string BrowseFolder(IWin32Window owner, string description, string selected)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.Description = description;
                dialog.ShowNewFolderButton = true;
                if (!string.IsNullOrEmpty(selected) && Directory.Exists(selected))
                {
                    dialog.SelectedPath = selected;
                }
                return dialog.ShowDialog(owner) == DialogResult.OK ? dialog.SelectedPath : null;
            }
        }

        /// <summary>Whether two paths name the same folder.</summary>
        internal static bool Same(string a, string b)
        {
            return string.Equals(Path.GetFullPath(a).TrimEnd(Path.DirectorySeparatorChar), Path.GetFullPath(b).TrimEnd(Path.DirectorySeparatorChar), StringComparison.Ordinal);
        }

        private static List<string> Load()
        {
            if (s_Archives == null)
            {
                s_Archives = new List<string>();
                try
                {
                    if (File.Exists(ArchivesFile))
                    {
                        s_Archives.AddRange(File.ReadAllLines(ArchivesFile).Where(l => l.Trim().Length > 0));
                    }
                }
                catch (Exception ex)
                {
                    DiagnosticsLogger.ReportException(ex);
                }
            }
            return s_Archives;
        }

        private static void Save(List<string> archives)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(ArchivesFile));
                File.WriteAllLines(ArchivesFile, archives);
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
            }
        }
    }
}
