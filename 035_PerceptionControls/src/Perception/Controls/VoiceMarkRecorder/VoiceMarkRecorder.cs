/*
 * Keeps one voice mark open at a time. RecordVoiceMark notes the start time and the current
 * recording's path. StopVoiceMark appends the start and stop as a VoiceMark element to the XML
 * file beside that recording. Both methods check and change state under s_Lock, which also guards
 * creation of the single instance, and they raise Started or Stopped after leaving it. A start is
 * ignored, with no event, while a mark is already open or while the acquisition group is missing
 * or not storing.
 */
namespace Perception.Controls.VoiceMarkRecorder
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Xml.Linq;
    using Perception.ILO.Engine;

    /// <summary>
    /// Voice marks on the recording being stored: RecordVoiceMark starts one (only while the
    /// acquisition stores), StopVoiceMark ends it. This machine has no sound input, so a voice
    /// mark is kept as its start and stop time (local time) in "&lt;recording&gt;.voicemarks.xml"
    /// beside the recording.
    /// </summary>
    public class VoiceMarkRecorder
    {
        private static readonly object s_Lock = new object();
        private static VoiceMarkRecorder s_Instance;

        private DateTime m_Start;
        private string m_RecordingPath;

        public event EventHandler Started;
        public event EventHandler Stopped;

        public static VoiceMarkRecorder Instance
        {
            get
            {
                lock (s_Lock)
                {
                    if (s_Instance == null)
                        s_Instance = new VoiceMarkRecorder();
                    return s_Instance;
                }
            }
        }

        public bool Recording { get; private set; }

        public void RecordVoiceMark()
        {
            lock (s_Lock)
            {
                CtrlGroup group = CtrlAcquisitionSystemFactory.Create().Groups.GroupAll;
                if (Recording || group == null || !group.StorageActive)
                    return;
                m_Start = DateTime.Now;
                // The path is taken at the start, so the mark is written beside the recording that
                // was active then, even if the current recording changes before the stop.
                m_RecordingPath = RecordingManagerFactory.Create().CurrentRecordingPath;
                Recording = true;
            }
            // Raised outside the lock, so handlers run without holding it.
            Started?.Invoke(this, EventArgs.Empty);
        }

        public void StopVoiceMark()
        {
            lock (s_Lock)
            {
                if (!Recording)
                    return;
                Recording = false;
                Save(m_RecordingPath, m_Start, DateTime.Now);
            }
            Stopped?.Invoke(this, EventArgs.Empty);
        }

        private static void Save(string recordingPath, DateTime start, DateTime stop)
        {
            if (string.IsNullOrEmpty(recordingPath))
                return;
            // ChangeExtension replaces the last extension: "run.dat" becomes "run.voicemarks.xml".
            string file = Path.ChangeExtension(recordingPath, ".voicemarks.xml");
            try
            {
                // An existing file is appended to. An unreadable file raises XmlException, which
                // the catch logs, and the mark is lost.
                XDocument document = File.Exists(file) ? XDocument.Load(file) : new XDocument(new XElement("VoiceMarks"));
                document.Root.Add(new XElement("VoiceMark",
                    new XAttribute("Start", start.ToString("o", CultureInfo.InvariantCulture)),
                    new XAttribute("Stop", stop.ToString("o", CultureInfo.InvariantCulture))));
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                document.Save(file);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is System.Xml.XmlException)
            {
                // Only I/O, access and XML errors are logged as warnings. Any other exception
                // reaches the caller of StopVoiceMark, and Stopped is then not raised.
                System.Diagnostics.Trace.TraceWarning("Voice mark not written to {0}: {1}", file, ex.Message);
            }
        }
    }
}
