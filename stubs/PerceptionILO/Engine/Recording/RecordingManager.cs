// Stand-in for the acquisition engine (Perception.ILO): the recording manager: where and under which name the
// acquisition stores its recordings, the recording being written, the open recordings and the registered
// recording loaders. The simulated mainframes store on the PC, so there are no mainframe archive folders and no
// copy jobs. Its settings (storage folder, recording name and number, options) are saved as XML into a COM stream
// and loaded back (IPersistStreamInit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Perception.Core.Serialization;
using Perception.ILO.Engine.Recording;

namespace Perception.ILO.Engine
{
    public class RecordingManager : IDisposable, IPersistStreamInit
    {
        public delegate void RecordingStartedDelegate(object sender, object Recording, object RootStorage, object SystemStorage);
        public delegate void RecordingClosedDelegate(object sender, string Name, string ReferenceName);
        public delegate void RemoteStorageLocationChangedDelegate(object sender, string OldLocation, string NewLocation);
        public delegate void CurrentRecordingNameChangedDelegate(object sender, string RecordingName, string FullName);

        public event RecordingStartedDelegate RecordingStarted;
        public event RecordingClosedDelegate RecordingClosed;
        public event RemoteStorageLocationChangedDelegate RemoteStorageLocationChanged;
        public event CurrentRecordingNameChangedDelegate CurrentRecordingNameChanged;

        internal const string Extension = ".pnrf";
        internal const string ActiveReference = "Active";

        string m_Location;
        string m_UserName = "Recording";
        int m_Number = 1;

        internal RecordingManager()
        {
            m_Location = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Perception", "Recordings");
            OpenRecordings = new RmOpenRecordings(this);
            FileLoaders = new FileLoaders();
            CopyJobs = new RmCopyJobs();
            ArchiveFolders = new RmArchiveFolders();
        }

        internal bool IsDisposed { get; private set; }

        public RmOpenRecordings OpenRecordings { get; }
        public FileLoaders FileLoaders { get; }
        public RmCopyJobs CopyJobs { get; }
        public RmArchiveFolders ArchiveFolders { get; }

        /// <summary>The recording the acquisition stores into, null when none is being written.</summary>
        internal EngineRecording Writing { get; private set; }

        /// <summary>The folder new recordings go to.</summary>
        public string RemoteStorageLocation
        {
            get => m_Location;
            set
            {
                if (string.IsNullOrEmpty(value) || string.Equals(value, m_Location, StringComparison.Ordinal))
                    return;
                string old = m_Location;
                m_Location = value;
                RemoteStorageLocationChanged?.Invoke(this, old, value);
                FireNameChanged();
            }
        }

        public RmFolder CurrentFolder => new RmFolder(m_Location);

        public RMRecordingOptionFlags CreateRecordingOptions { get; set; } = RMRecordingOptionFlags.RM_OPTION_SINGLEFILE;

        /// <summary>Seconds of the rolling window of continuous split recordings.</summary>
        public int ContinuousRollover { get; set; } = 10;

        /// <summary>The user part of recording names.</summary>
        public string RecordingUserName => m_UserName;

        /// <summary>The name the next recording gets: user name, '=', three-digit number.</summary>
        public string CurrentRecordingName => m_UserName + "=" + m_Number.ToString("000", CultureInfo.InvariantCulture);

        public string CurrentRecordingPath => Path.Combine(m_Location, CurrentRecordingName + Extension);

        /// <summary>Sets the user part and the number of the next recording's name.</summary>
        public void SetUserNameAndNumber(string UserName, int Number)
        {
            if (!string.IsNullOrEmpty(UserName))
                m_UserName = string.Concat(UserName.Split(Path.GetInvalidFileNameChars()));
            m_Number = Math.Max(0, Number);
            FireNameChanged();
        }

        /// <summary>The name a split recording's part belongs to: "name_part" gives "name"; other names stay.</summary>
        public string GetSplitRecordingBaseName(string RecordingName)
        {
            if (string.IsNullOrEmpty(RecordingName))
                return RecordingName;
            var match = Regex.Match(RecordingName, @"^(.*)_\d+$");
            return match.Success ? match.Groups[1].Value : RecordingName;
        }

        /// <summary>The extensions of the files the manager opens: its own and those of the registered loaders.</summary>
        public void GetSupportedExtensions(out Array Extensions, out int Size)
        {
            var list = new List<string> { Extension };
            list.AddRange(FileLoaders.Extensions);
            Extensions = list.Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
            Size = Extensions.Length;
        }

        /// <summary>Starts a recording of the recorders' enabled channels; it becomes the active open recording.</summary>
        internal void BeginRecording(CtrlGroup group, IEnumerable<CtrlRecorder> recorders)
        {
            EndRecording();
            string path = CurrentRecordingPath;
            while (File.Exists(path))
            {
                m_Number++;
                path = CurrentRecordingPath;
            }
            var setup = (Setup.AcquisitionSetup)CtrlAcquisitionSystemFactory.Create().AcquisitionSetup;
            var recording = EngineRecording.Create(path, group, recorders, setup.StopAfterSeconds, setup.SweepLength);
            Writing = recording;
            m_Number++;
            OpenRecordings.OpenActive(recording);
            recording.GetStorages(out object root, out object system);
            RecordingStarted?.Invoke(this, recording, root, system);
            FireNameChanged();
        }

        /// <summary>
        /// Starts a preview of the recorders' enabled channels: the newest samples stay in memory and the preview is
        /// the active open recording; nothing is stored.
        /// </summary>
        internal void BeginPreview(CtrlGroup group, IEnumerable<CtrlRecorder> recorders)
        {
            EndRecording();
            var preview = EngineRecording.CreatePreview(group, recorders);
            Writing = preview;
            OpenRecordings.OpenActive(preview);
        }

        /// <summary>
        /// Ends the recording being written (its file is completed and stays open for reading) or the preview
        /// (its newest samples stay readable).
        /// </summary>
        internal void EndRecording()
        {
            var recording = Writing;
            if (recording == null)
                return;
            Writing = null;
            recording.Finish();
            if (!recording.IsPreview)
                RecordingClosed?.Invoke(this, recording.FullPath, ActiveReference);
        }

        public void Save(IStream stream, bool clearDirty)
        {
            var settings = new XElement("RecordingManager", new XAttribute("Location", m_Location), new XAttribute("UserName", m_UserName),
                new XAttribute("Number", m_Number), new XAttribute("Options", CreateRecordingOptions), new XAttribute("Rollover", ContinuousRollover));
            ComStream.Write(stream, Encoding.UTF8.GetBytes(settings.ToString()));
        }

        /// <summary>Applies saved settings; settings this engine did not write change nothing.</summary>
        public void Load(IStream stream)
        {
            XElement settings;
            try
            {
                settings = XElement.Parse(Encoding.UTF8.GetString(ComStream.ReadAll(stream)));
            }
            catch (System.Xml.XmlException)
            {
                return;
            }
            if (settings.Name != "RecordingManager")
                return;
            if (settings.Attribute("Options") != null)
                CreateRecordingOptions = (RMRecordingOptionFlags)Enum.Parse(typeof(RMRecordingOptionFlags), (string)settings.Attribute("Options"));
            ContinuousRollover = (int?)settings.Attribute("Rollover") ?? ContinuousRollover;
            RemoteStorageLocation = (string)settings.Attribute("Location");
            SetUserNameAndNumber((string)settings.Attribute("UserName"), (int?)settings.Attribute("Number") ?? m_Number);
        }

        void FireNameChanged() => CurrentRecordingNameChanged?.Invoke(this, CurrentRecordingName, CurrentRecordingPath);

        public void Dispose()
        {
            if (IsDisposed)
                return;
            EndRecording();
            OpenRecordings.CloseAll();
            IsDisposed = true;
        }
    }
}
