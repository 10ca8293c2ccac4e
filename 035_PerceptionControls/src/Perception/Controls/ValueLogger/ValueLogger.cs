/*
 * Builds one XML entry from the present values of the named data-pool entries and adds it to a log
 * file, through a single instance made on first use. Log first checks whether manual entries are
 * allowed and asks for the remark. It then reads each value while publishing status and percent
 * through the progress interface. Only after that does it load, change and save the file, under
 * the same lock that guards creating the instance. ClearLog also rewrites the file under that
 * lock, and every file access finds the file through FullPath.
 */
namespace Perception.Controls.ValueLogger
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml.Linq;
    using DataSrcManager;
    using Perception.ILO.Engine;
    using Perception.Interfaces;
    using RecordingInterface;

    /// <summary>
    /// The value log: on request it writes the present values of the chosen data-pool entries,
    /// with time, type and the user's remark, as an entry into an XML log file (FileName in
    /// Folder, the recording location when no folder is set). A manual entry asks for the remark
    /// first; cancelling makes no entry. With OverWriteEntry a new entry replaces the last one of
    /// its type. While it writes it reports its progress (IPerceptionProgress) and can be aborted.
    /// </summary>
    public class ValueLogger : IPerceptionProgress
    {
        /// <summary>
        /// One lock serves the creation in Instance and each load-change-save of the file in Log
        /// and ClearLog, so such calls from this process run one after another.
        /// </summary>
        private static readonly object s_Lock = new object();
        private static ValueLogger s_Instance;

        private string m_Status = string.Empty;
        /// <summary>
        /// Percent done, from 0 to 100, as the progress display reads it.
        /// </summary>
        private long m_Completion;
        /// <summary>
        /// Volatile because Abort may be called from another thread while the loop in Log reads the
        /// flag.
        /// </summary>
        private volatile bool m_Abort;

        private ValueLogger()
        {
            FileName = "ValueLog.XML";
            Folder = string.Empty;
            AllowManualEntries = true;
            DataSourceNames = new List<string>();
        }

        public static ValueLogger Instance
        {
            get
            {
                lock (s_Lock)
                {
                    if (s_Instance == null)
                        s_Instance = new ValueLogger();
                    return s_Instance;
                }
            }
        }

        public string FileName { get; set; }

        /// <summary>
        /// The folder of the log; empty for the recording location.
        /// </summary>
        public string Folder { get; set; }

        public bool AllowManualEntries { get; set; }

        /// <summary>
        /// A new entry replaces the last entry of its type instead of being added.
        /// </summary>
        public bool OverWriteEntry { get; set; }

        /// <summary>
        /// The data-pool entries whose values are logged.
        /// </summary>
        public List<string> DataSourceNames { get; set; }

        public string FullPath
        {
            get
            {
                // With no Folder the recording manager is asked anew on each read; a null location
                // or file name becomes empty, so Path.Combine never gets null.
                string folder = string.IsNullOrEmpty(Folder) ? RecordingManagerFactory.Create().RemoteStorageLocation : Folder;
                return Path.Combine(folder ?? string.Empty, FileName ?? string.Empty);
            }
        }

        string IPerceptionProgress.Description
        {
            get { return "Logging values"; }
        }

        string IPerceptionProgress.StatusDescription
        {
            get { return m_Status; }
        }

        long IPerceptionProgress.Completion
        {
            get { return m_Completion; }
        }

        Image IPerceptionProgress.Image
        {
            get { return null; }
        }

        void IPerceptionProgress.Abort()
        {
            // Only the value-reading loop in Log checks this flag; once the file is being written
            // an abort no longer stops it.
            m_Abort = true;
        }

        /// <summary>
        /// Writes one entry. Returns false when nothing was written (not allowed, cancelled,
        /// aborted).
        /// </summary>
        public bool Log(LogEntryType type, bool overwrite, IWin32Window owner)
        {
            if (type == LogEntryType.MANUAL && !AllowManualEntries)
                return false;
            // Both are reset on each call, so an abort from an earlier run does not stop this
            // entry.
            m_Abort = false;
            m_Completion = 0;
            string remark = string.Empty;
            // A cancelled remark dialog ends the call here, before any value is read.
            if (type == LogEntryType.MANUAL && !AskRemark(owner, ref remark))
                return false;

            // The time uses the round-trip format under the invariant culture, so it reads back
            // the same whatever the machine's culture.
            XElement entry = new XElement("Entry",
                new XAttribute("Type", type),
                new XAttribute("Time", DateTime.Now.ToString("o", CultureInfo.InvariantCulture)),
                new XAttribute("Remark", remark));
            PoolEntries pool = new DataManagerClass().PoolEntries;
            // Works on a copy, so a list changed during the loop does not alter the count used for
            // the percent.
            List<string> names = DataSourceNames.ToList();
            for (int i = 0; i < names.Count; i++)
            {
                // An abort returns false before the file is touched, so a partly built entry is
                // never saved.
                if (m_Abort)
                    return false;
                m_Status = names[i];
                entry.Add(ReadValue(pool, names[i]));
                // Integer percent; with three names it goes 33, 66, then 100.
                m_Completion = 100L * (i + 1) / names.Count;
            }
            m_Status = string.Empty;
            m_Completion = 100;

            lock (s_Lock)
            {
                // Load, change and save stay under one lock so that another entry cannot be
                // written between reading and saving the file.
                XDocument log = LoadLog();
                // Only the last entry whose Type attribute matches is removed; when none matches,
                // the new entry is simply added.
                if (overwrite)
                    log.Root.Elements("Entry").LastOrDefault(e => (string)e.Attribute("Type") == type.ToString())?.Remove();
                log.Root.Add(entry);
                SaveLog(log);
            }
            return true;
        }

        /// <summary>
        /// Empties the log (the file stays, without entries).
        /// </summary>
        public void ClearLog()
        {
            lock (s_Lock)
            {
                // A missing file is not created by clearing.
                if (File.Exists(FullPath))
                    SaveLog(new XDocument(new XElement("ValueLog")));
            }
        }

        /// <summary>
        /// Opens the log in the program this machine opens XML files with (a spreadsheet).
        /// </summary>
        public void ShowInExcel()
        {
            string path = FullPath;
            if (!File.Exists(path))
            {
                Trace.TraceWarning("Value log {0} does not exist yet", path);
                return;
            }
            // Shell execute hands the path to whatever program is associated with its extension.
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }

        private static XElement ReadValue(PoolEntries pool, string name)
        {
            // The element always names the entry, while Unit and text are added only when a source
            // is found, so a missing entry is logged as an empty Value.
            XElement value = new XElement("Value", new XAttribute("Name", name));
            try
            {
                if (!pool.EntryExists(name))
                    return value;
                pool.GetDataSource(name, out IDataSrc source);
                if (source == null)
                    return value;
                value.Add(new XAttribute("Unit", source.YUnit ?? string.Empty));
                value.Value = Convert.ToString(source.Value, CultureInfo.InvariantCulture) ?? string.Empty;
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is ArgumentException || ex is InvalidOperationException || ex is System.Runtime.InteropServices.COMException)
            {
                // Only these exception types are caught; the element goes back with whatever had
                // been added before the failure.
                Trace.TraceWarning("Value of {0} not read: {1}", name, ex.Message);
            }
            return value;
        }

        private static bool AskRemark(IWin32Window owner, ref string remark)
        {
            Control ownerControl = owner as Control;
            // An owner created on another thread cannot own this dialog, so the dialog is then
            // shown without an owner.
            if (ownerControl != null && ownerControl.InvokeRequired)
                owner = null;
            using (Form form = new Form())
            using (TextBox text = new TextBox { Dock = DockStyle.Top })
            using (Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right })
            using (Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right })
            {
                Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
                buttons.Controls.Add(ok);
                buttons.Controls.Add(cancel);
                form.Text = "Log entry remark";
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = form.MaximizeBox = false;
                form.ClientSize = new Size(320, 60);
                form.Controls.Add(text);
                form.Controls.Add(buttons);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                // Enter and Escape act as OK and Cancel through AcceptButton and CancelButton;
                // remark is changed only on OK.
                if (form.ShowDialog(owner) != DialogResult.OK)
                    return false;
                remark = text.Text;
                return true;
            }
        }

        private XDocument LoadLog()
        {
            try
            {
                // Only malformed XML is caught, and such a file is replaced by a fresh ValueLog
                // root on the next save; I/O errors go on to the caller.
                if (File.Exists(FullPath))
                    return XDocument.Load(FullPath);
            }
            catch (System.Xml.XmlException ex)
            {
                Trace.TraceWarning("Value log {0} is not readable and is started anew: {1}", FullPath, ex.Message);
            }
            return new XDocument(new XElement("ValueLog"));
        }

        private void SaveLog(XDocument log)
        {
            string path = FullPath;
            string folder = Path.GetDirectoryName(path);
            // A bare file name has no directory part, so no folder is created then.
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
            log.Save(path);
        }
    }
}
