/*
 * Keeps an XML log file that stays well-formed after every entry. AddEntry turns each entry into
 * an XML fragment and hands it to Append, which writes the entry in place of the closing tag and
 * then writes the closing tag again after it. Trace output takes the same path through the
 * TraceListener overrides, which map it to an entry type and a category. Both the constructor and
 * Append call RollOverIfFull and then StartFile if the file is missing, so a header and a closing
 * tag always exist before an entry is added. One lock per instance serializes this file work, and
 * entries that arrive after Dispose are dropped.
 */
namespace Perception.XmlTools
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml;
    using Perception.XmlTools.Enumerations;

    /// <summary>
    /// A log kept as an XML file, also usable as a trace listener:
    /// &lt;Log name product version started&gt;&lt;Entry time type category local="text in the
    /// user's language"&gt;text&lt;/Entry&gt;...&lt;/Log&gt;. The file is well-formed after every
    /// entry. With a BackupInfo the file rolls over to NAME_old.EXT when it grows past MaxSize.
    /// </summary>
    public class Logger : TraceListener
    {
        /// <summary>
        /// Append expects the file to end with exactly this tag followed by Environment.NewLine;
        /// StartFile and every append leave it that way.
        /// </summary>
        private const string c_EndTag = "</Log>";

        /// <summary>
        /// Serializes file access for this instance only; other Logger instances on the same path
        /// take their own locks.
        /// </summary>
        private readonly object m_lock = new object();
        private readonly string m_fileName;
        private readonly LogInfo m_info;
        private readonly BackupInfo m_backup;
        /// <summary>
        /// Set by Dispose and checked by Append inside the lock, so entries that arrive after
        /// disposal are silently ignored.
        /// </summary>
        private bool m_disposed;

        public Logger(string fileName, LogInfo info, BackupInfo backup)
        {
            m_fileName = fileName;
            m_info = info;
            m_backup = backup;
            // When no log name is given, the listener name falls back to the file name without its
            // folder or extension, e.g. "logs/app.xml" gives "app".
            Name = info?.Name ?? Path.GetFileNameWithoutExtension(fileName);
            lock (m_lock)
            {
                // Rolling over before the existence check means an oversized file from an earlier
                // run is moved aside and a fresh one with a new header is started.
                RollOverIfFull();
                if (!File.Exists(m_fileName))
                {
                    StartFile();
                }
            }
        }

        /// <summary>
        /// The culture the entries' times are written in (the program's culture).
        /// </summary>
        public static CultureInfo LoggerCulture { get; set; } = CultureInfo.CurrentCulture;

        public string FileName
        {
            get { return m_fileName; }
        }

        /// <summary>
        /// Adds an entry: the text in the log's language, in the user's, and its category.
        /// </summary>
        public void AddEntry(EntryType type, string action, string localizedAction, string category)
        {
            StringBuilder text = new StringBuilder();
            // Fragment conformance allows a lone element without a document, and the declaration
            // is omitted because the entry goes inside the existing Log element. Character
            // checking is off because Clean has already replaced the characters XML cannot hold.
            XmlWriterSettings settings = new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment, CheckCharacters = false };
            using (XmlWriter writer = XmlWriter.Create(text, settings))
            {
                writer.WriteStartElement("Entry");
                // The time uses the settable culture and falls back to the invariant one when that
                // culture is null, so the format of this attribute depends on that setting.
                writer.WriteAttributeString("time", DateTime.Now.ToString(LoggerCulture ?? CultureInfo.InvariantCulture));
                writer.WriteAttributeString("type", type.ToString());
                writer.WriteAttributeString("category", category ?? string.Empty);
                // The local attribute is written only when a localized text exists and differs
                // from the plain text, so untranslated entries carry no duplicate.
                if (!string.IsNullOrEmpty(localizedAction) && localizedAction != action)
                {
                    writer.WriteAttributeString("local", Clean(localizedAction));
                }
                writer.WriteString(Clean(action ?? string.Empty));
                writer.WriteEndElement();
            }
            // Each entry is indented by two spaces and ends with a line break, so it sits on its
            // own line inside the Log element.
            Append("  " + text + Environment.NewLine);
        }

        public override void Write(string message)
        {
            AddEntry(EntryType.Information, message, null, "Trace");
        }

        /// <summary>
        /// Write and WriteLine both produce a complete entry of category Trace, so a message
        /// written in pieces through Write becomes several entries.
        /// </summary>
        public override void WriteLine(string message)
        {
            AddEntry(EntryType.Information, message, null, "Trace");
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            // TraceEventType values grow as severity falls, so Critical and Error become Error and
            // Warning stays Warning. Information, Verbose and the activity types become
            // Information. The trace source name serves as the category.
            EntryType type = eventType <= TraceEventType.Error ? EntryType.Error : eventType == TraceEventType.Warning ? EntryType.Warning : EntryType.Information;
            AddEntry(type, message, null, source);
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
        {
            // Without arguments the format string is logged as it is, so braces in a plain message
            // never reach string.Format.
            TraceEvent(eventCache, source, eventType, id, args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args));
        }

        protected override void Dispose(bool disposing)
        {
            m_disposed = true;
            base.Dispose(disposing);
        }

        private void Append(string entry)
        {
            lock (m_lock)
            {
                if (m_disposed)
                {
                    return;
                }
                try
                {
                    RollOverIfFull();
                    if (!File.Exists(m_fileName))
                    {
                        StartFile();
                    }
                    // FileShare.ReadWrite lets other readers and writers keep the file open while
                    // the entry is written.
                    using (FileStream stream = new FileStream(m_fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        // The entry goes before the closing tag, which is written again after it.
                        byte[] end = Encoding.UTF8.GetBytes(c_EndTag + Environment.NewLine);
                        // With "\r\n" as the line break the tail is 8 bytes, so writing starts 8
                        // bytes before the end, on top of the old closing tag. Max keeps the
                        // offset at zero for a file shorter than that.
                        stream.Seek(System.Math.Max(0, stream.Length - end.Length), SeekOrigin.Begin);
                        byte[] bytes = Encoding.UTF8.GetBytes(entry + c_EndTag + Environment.NewLine);
                        stream.Write(bytes, 0, bytes.Length);
                        stream.SetLength(stream.Position);
                    }
                }
                catch (IOException)
                {
                    // An entry that cannot be written is lost; logging never stops the program.
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        private void StartFile()
        {
            string folder = Path.GetDirectoryName(m_fileName);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            // A missing info object or field becomes an empty attribute. The start time uses the
            // round-trip "o" format, and the current time stands in when no info is given.
            string header = string.Format(CultureInfo.InvariantCulture, "<Log name=\"{0}\" product=\"{1}\" version=\"{2}\" started=\"{3:o}\">",
                Escape(m_info?.Name), Escape(m_info?.Product), Escape(m_info?.Version), m_info?.Started ?? DateTime.Now);
            // The header and the closing tag are written together, so Append always finds a tail
            // to overwrite. UTF8Encoding(false) writes no byte-order mark, which matches the plain
            // UTF-8 bytes that Append adds.
            File.WriteAllText(m_fileName, "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + Environment.NewLine + header + Environment.NewLine + c_EndTag + Environment.NewLine, new UTF8Encoding(false));
        }

        private void RollOverIfFull()
        {
            // A rollover happens only when there is a backup setting with a positive MaxSize and
            // an existing file strictly longer than it; a MaxSize of zero or less turns rollover
            // off.
            if (m_backup == null || m_backup.MaxSize <= 0 || !File.Exists(m_fileName) || new FileInfo(m_fileName).Length <= m_backup.MaxSize)
            {
                return;
            }
            // For "logs/app.xml" the backup is "logs/app_old.xml", so only one older generation is
            // kept.
            string backup = Path.Combine(Path.GetDirectoryName(m_fileName) ?? string.Empty,
                Path.GetFileNameWithoutExtension(m_fileName) + "_old" + Path.GetExtension(m_fileName));
            // The old backup is deleted first because File.Move throws when the target exists;
            // File.Delete does nothing when there is no such file.
            File.Delete(backup);
            File.Move(m_fileName, backup);
        }

        private static string Escape(string text)
        {
            // SecurityElement.Escape replaces the five XML special characters, so names can go
            // inside the quoted attributes of the hand-built header.
            return System.Security.SecurityElement.Escape(Clean(text ?? string.Empty));
        }

        private static string Clean(string text)
        {
            StringBuilder clean = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                // Surrogate halves fail IsXmlChar on their own, so they are let through to keep
                // pairs such as emoji whole. Every other invalid character, such as the control
                // character U+0001, becomes '?'.
                clean.Append(XmlConvert.IsXmlChar(c) || char.IsSurrogate(c) ? c : '?');
            }
            return clean.ToString();
        }
    }
}
