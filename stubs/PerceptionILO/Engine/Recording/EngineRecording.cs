// Stand-in for the acquisition engine (Perception.ILO): a recording the simulated engine writes and reads back,
// offered to the program through the recording contracts (IRecording, IExperiment).
//
// The recording is a structured-storage file (.pnrf, through the NSS stand-in) from its start: the program saves
// its workbench into the root and System storages it gets with RecordingStarted. While the acquisition stores,
// each channel's samples go to a temporary file; when storage ends they are written into the file:
//   System/RecordingInfo.xml   <Recording Name Start(UTC, round-trip) Duration>
//                                <Channel Index Mainframe Recorder Name Units SampleRate Samples Upper Lower Color/>...
//                                <Trigger Time(seconds from start)/>...</Recording>
//   Data/<Index>               the channel's samples, little-endian doubles
// Opening such a file again gives the same recorders, channels and samples.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Perception.NSS;
using RecordingInterface;

namespace Perception.ILO.Engine.Recording
{
    internal class EngineRecording : IRecording, IExperiment, IDisposable
    {
        internal const string SystemStorageName = "System";
        internal const string InfoStream = "RecordingInfo.xml";
        internal const string DataStorageName = "Data";

        /// <summary>What formula channels give as their mainframe, so that their pool names are reference.RTFormulas.recorder.formula.</summary>
        internal const string FormulaMainframe = "RTFormulas";
        const nssFlags ReadFlags = nssFlags.nssACCESS_READ_ONLY | nssFlags.nssOPEN_EXISTING | nssFlags.nssSIZE_64;
        const nssFlags WriteFlags = nssFlags.nssACCESS_READ_WRITE | nssFlags.nssCREATE_NEW | nssFlags.nssSIZE_64;

        readonly List<RecordedChannel> m_Channels = new List<RecordedChannel>();
        readonly List<double> m_Triggers = new List<double>();
        readonly object m_Lock = new object();
        INSSStorage m_Root, m_System;

        EngineRecording(string path)
        {
            FullPath = path;
        }

        internal string FullPath { get; }
        internal DateTime StartUtc { get; private set; }
        internal IReadOnlyList<RecordedChannel> RecordedChannels => m_Channels;
        internal IReadOnlyList<double> Triggers => m_Triggers;

        /// <summary>The name of a preview, which has no file.</summary>
        internal const string PreviewName = "Preview";

        /// <summary>True for a preview: the newest samples in memory, no file.</summary>
        internal bool IsPreview { get; private set; }

        /// <summary>True while the acquisition still stores into the recording.</summary>
        internal bool Writing { get; private set; }

        /// <summary>The group whose Run started the recording.</summary>
        internal CtrlGroup Group { get; private set; }

        /// <summary>Seconds after which the acquisition ends the recording, 0 for none.</summary>
        internal double StopAfterSeconds { get; private set; }

        /// <summary>Seconds of data stored so far (the longest channel).</summary>
        internal double Duration
        {
            get { lock (m_Lock) return m_Channels.Select(c => c.Samples / c.SampleRate).DefaultIfEmpty(0).Max(); }
        }

        #region IRecording, IExperiment

        public string Filename => FullPath;
        public string Title => Path.GetFileNameWithoutExtension(FullPath);
        public string Comment => string.Empty;
        public string PreferredDisplayLayout => string.Empty;

        public void GetUTCTime(out int Year, out int YearDay, out double Seconds)
        {
            Year = StartUtc.Year;
            YearDay = StartUtc.DayOfYear;
            Seconds = StartUtc.TimeOfDay.TotalSeconds;
        }

        public IDataRecorders Recorders => new RecordingRecorders(m_Channels.GroupBy(c => c.Mainframe + "." + c.Recorder)
            .Select(g => new RecordingRecorder(g.First().Recorder, new RecordingChannels(g))));

        public IDataChannels Channels => new RecordingChannels(m_Channels);

        public void GetStorages(out object Root, out object System)
        {
            Root = m_Root;
            System = m_System;
        }

        public bool CanSave => m_Root != null;

        #endregion

        #region Writing

        /// <summary>Creates the recording file for the enabled channels of the recorders.</summary>
        internal static EngineRecording Create(string path, CtrlGroup group, IEnumerable<CtrlRecorder> recorders, double stopAfterSeconds)
        {
            var recording = new EngineRecording(path) { Writing = true, Group = group, StopAfterSeconds = stopAfterSeconds, StartUtc = DateTime.UtcNow };
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            new NSSFiles().CreateStorage(path, WriteFlags, out recording.m_Root);
            recording.m_Root.CreateStorage(SystemStorageName, WriteFlags, out recording.m_System);
            recording.AddChannels(recorders);
            return recording;
        }

        /// <summary>
        /// Takes the enabled channels of the recorders and the deployed formulas of their (simulated) mainframes,
        /// which are computed at the rate of the mainframe's first recorder.
        /// </summary>
        void AddChannels(IEnumerable<CtrlRecorder> recorders)
        {
            var list = recorders.ToList();
            foreach (var recorder in list)
            {
                foreach (CtrlChannel channel in recorder.Channels)
                {
                    if (channel.Enabled)
                        m_Channels.Add(new RecordedChannel(this, m_Channels.Count, recorder.MainFrame.Name, recorder.Name, channel.Name,
                            channel.ScalingUnits, recorder.SampleRate, channel.UpperValue, channel.LowerValue, channel.Color) { Source = channel, InMemory = IsPreview });
                }
                recorder.Recording = this;
            }
            foreach (var mainFrame in list.GroupBy(r => r.MainFrame).Where(g => g.Key.DriverHost == null))
            {
                var clock = mainFrame.First();
                foreach (var formula in mainFrame.Key.RTFormulaDBWrapper.DeployedFormulas())
                    m_Channels.Add(new RecordedChannel(this, m_Channels.Count, FormulaMainframe, mainFrame.Key.FormulaRecorderName, formula.Name,
                        formula.Units, clock.SampleRate, formula.Upper, formula.Lower, 0) { Formula = formula, Clock = clock, InMemory = IsPreview });
            }
        }

        /// <summary>Starts a preview of the enabled channels of the recorders: no file, the newest samples in memory.</summary>
        internal static EngineRecording CreatePreview(CtrlGroup group, IEnumerable<CtrlRecorder> recorders)
        {
            var preview = new EngineRecording(PreviewName) { Writing = true, IsPreview = true, Group = group, StartUtc = DateTime.UtcNow };
            preview.AddChannels(recorders);
            return preview;
        }

        /// <summary>Stores a block of samples of a recorder's channels and tells the data sources' listeners.</summary>
        internal void Append(CtrlRecorder recorder, long firstIndex, IList<CtrlChannel> channels, double[][] blocks)
        {
            var changed = new List<RecordedChannel>();
            lock (m_Lock)
            {
                if (!Writing)
                    return;
                for (int i = 0; i < channels.Count; i++)
                {
                    var recorded = m_Channels.FirstOrDefault(c => c.Source == channels[i]);
                    if (recorded == null)
                        continue;
                    recorded.Write(blocks[i]);
                    changed.Add(recorded);
                }
                int count = blocks.Length > 0 ? blocks[0].Length : 0;
                foreach (var formula in m_Channels.Where(c => c.Clock == recorder && c.Formula != null))
                {
                    var values = new double[count];
                    for (int i = 0; i < count; i++)
                        values[i] = formula.Formula.ValueAt((firstIndex + i) / formula.SampleRate);
                    formula.Write(values);
                    changed.Add(formula);
                }
            }
            foreach (var channel in changed)
                channel.DataSource.FireDataAdded();
        }

        internal void AddTrigger()
        {
            lock (m_Lock)
                if (Writing)
                    m_Triggers.Add(Duration);
        }

        /// <summary>Ends storage: the recording information and the samples go into the file.</summary>
        internal void Finish()
        {
            lock (m_Lock)
            {
                if (!Writing)
                    return;
                Writing = false;
                if (IsPreview)
                    return;
                WriteStream(m_System, InfoStream, Encoding.UTF8.GetBytes(CreateInfo().ToString()));
                m_Root.CreateStorage(DataStorageName, WriteFlags, out INSSStorage data);
                foreach (var channel in m_Channels)
                {
                    WriteStream(data, channel.Index.ToString(CultureInfo.InvariantCulture), channel.TakeTemporary());
                    channel.Source = null;
                    channel.Clock = null;
                }
                m_Root.Flush();
            }
            foreach (var channel in m_Channels)
                channel.DataSource.FireDataChanged();
        }

        static void WriteStream(INSSStorage storage, string name, byte[] bytes)
        {
            storage.CreateStream(name, WriteFlags, out INSSStream stream);
            int written = 0;
            stream.Write(bytes, bytes.Length, ref written);
        }

        XElement CreateInfo() =>
            new XElement("Recording",
                new XAttribute("Name", Path.GetFileName(FullPath)),
                new XAttribute("Start", StartUtc.ToString("o", CultureInfo.InvariantCulture)),
                new XAttribute("Duration", Duration.ToString("R", CultureInfo.InvariantCulture)),
                m_Channels.Select(c => c.CreateInfo()),
                m_Triggers.Select(t => new XElement("Trigger", new XAttribute("Time", t.ToString("R", CultureInfo.InvariantCulture)))));

        #endregion

        #region Reading

        /// <summary>Opens a recording this engine wrote, or gives null when the file is none.</summary>
        internal static EngineRecording TryOpen(string path)
        {
            new NSSFiles().OpenStorage(path, ReadFlags, out INSSStorage root);
            if (root == null)
                return null;
            XElement info = null;
            root.OpenStorage(SystemStorageName, ReadFlags, out INSSStorage system);
            if (system != null)
            {
                system.OpenStream(InfoStream, ReadFlags, out INSSStream stream);
                if (stream != null)
                {
                    try { info = XElement.Parse(Encoding.UTF8.GetString(ReadAll(stream))); }
                    catch (System.Xml.XmlException) { }
                }
            }
            if (info == null || info.Name != "Recording")
            {
                (root as IDisposable)?.Dispose();
                return null;
            }
            var recording = new EngineRecording(path)
            {
                m_Root = root,
                m_System = system,
                StartUtc = DateTime.Parse((string)info.Attribute("Start"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
            };
            foreach (var element in info.Elements("Channel"))
                recording.m_Channels.Add(RecordedChannel.FromInfo(recording, element));
            foreach (var element in info.Elements("Trigger"))
                recording.m_Triggers.Add(double.Parse((string)element.Attribute("Time"), CultureInfo.InvariantCulture));
            return recording;
        }

        static byte[] ReadAll(INSSStream stream)
        {
            string name = null;
            nssFlags flags = 0;
            long size = 0, compressed = 0;
            stream.GetInfo(ref name, ref flags, ref size, ref compressed);
            var bytes = new byte[size];
            stream.Seek(0, nssSeekFlags.nssSEEK_SET, out long _);
            stream.Read(bytes, bytes.Length, out int read);
            return bytes;
        }

        /// <summary>
        /// Count samples of a channel from a 0-based first sample, fewer at the end of the data. While the
        /// recording is written they come from its temporary file.
        /// </summary>
        internal double[] ReadSamples(RecordedChannel channel, long first, long count)
        {
            lock (m_Lock)
            {
                first = Math.Max(first, channel.FirstSample);
                count = Math.Max(0, Math.Min(count, channel.Samples - first));
                if (count == 0)
                    return new double[0];
                if (Writing || IsPreview)
                    return channel.ReadTemporary(first, count);
                m_Root.OpenStorage(DataStorageName, ReadFlags, out INSSStorage data);
                data.OpenStream(channel.Index.ToString(CultureInfo.InvariantCulture), ReadFlags, out INSSStream stream);
                var bytes = new byte[count * sizeof(double)];
                stream.Seek(first * sizeof(double), nssSeekFlags.nssSEEK_SET, out long _);
                stream.Read(bytes, bytes.Length, out int read);
                var samples = new double[read / sizeof(double)];
                Buffer.BlockCopy(bytes, 0, samples, 0, samples.Length * sizeof(double));
                return samples;
            }
        }

        #endregion

        /// <summary>Closes the file; a recording still being written is finished first.</summary>
        public void Dispose()
        {
            Finish();
            lock (m_Lock)
            {
                (m_Root as IDisposable)?.Dispose();
                m_Root = m_System = null;
            }
        }
    }
}
