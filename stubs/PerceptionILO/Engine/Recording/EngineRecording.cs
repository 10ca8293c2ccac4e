// Stand-in for the acquisition engine (Perception.ILO): a recording the simulated engine writes and reads back,
// offered to the program through the recording contracts (IRecording, IExperiment).
//
// The recording is a structured-storage file (.pnrf, through the NSS stand-in) from its start: the program saves
// its workbench into the root and System storages it gets with RecordingStarted. While the acquisition stores,
// each channel's samples go to a temporary file; when storage ends they are written into the file in the layout
// of RecordingLoaders' RecordingFile (the one the PNRF merge reads): the recording information, each mainframe's
// settings blob, the engine's settings, the triggers, the sweep starts and the samples of each recorder's channels.
// Opening such a file again (also one merged from several) gives the same recorders, channels, samples and sweeps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Perception.NSS;
using RecordingInterface;
using RecordingLoaders;

namespace Perception.ILO.Engine.Recording
{
    internal class EngineRecording : IRecording, IExperiment, IDisposable
    {
        internal const string SystemStorageName = "System";

        /// <summary>What formula channels give as their mainframe, so that their pool names are reference.RTFormulas.recorder.formula.</summary>
        internal const string FormulaMainframe = "RTFormulas";

        readonly List<RecordedChannel> m_Channels = new List<RecordedChannel>();
        readonly List<double> m_Triggers = new List<double>();
        readonly List<double> m_Sweeps = new List<double>();
        readonly List<CtrlMainFrame> m_MainFrames = new List<CtrlMainFrame>();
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

        /// <summary>Seconds of one sweep while a recording stores sweeps, else 0.</summary>
        double SweepLength { get; set; }

        /// <summary>The start of each sweep the recording holds (seconds from the start); empty for continuous data.</summary>
        internal IReadOnlyList<double> Sweeps
        {
            get
            {
                lock (m_Lock)
                {
                    double end = StopAfterSeconds > 0 ? Math.Min(Duration, StopAfterSeconds) : Duration;
                    while (SweepLength > 0 && m_Sweeps.Count * SweepLength < end)
                        m_Sweeps.Add(m_Sweeps.Count * SweepLength);
                    return m_Sweeps.ToList();
                }
            }
        }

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

        /// <summary>Creates the recording file for the enabled channels of the recorders; sweepLength is 0 for continuous data.</summary>
        internal static EngineRecording Create(string path, CtrlGroup group, IEnumerable<CtrlRecorder> recorders, double stopAfterSeconds, double sweepLength)
        {
            var recording = new EngineRecording(path)
            {
                Writing = true, Group = group, StopAfterSeconds = stopAfterSeconds, SweepLength = sweepLength, StartUtc = DateTime.UtcNow
            };
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            new NSSFiles().CreateStorage(path, RecordingFile.WriteFlags, out recording.m_Root);
            recording.m_Root.CreateStorage(SystemStorageName, RecordingFile.WriteFlags, out recording.m_System);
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
            m_MainFrames.AddRange(list.Select(r => r.MainFrame).Distinct());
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
                var channels = m_Channels.Select(c => new RecordingFile.Channel(c.Mainframe, c.Recorder, c.CreateInfo()) { Samples = c.TakeTemporary() }).ToList();
                RecordingFile.Write(m_Root, m_System, StartUtc, Group.Name, channels, m_Triggers, Sweeps,
                    name => m_MainFrames.FirstOrDefault(m => m.Name == name)?.GetSettings(), stream => m_MainFrames[0].AcquisitionSystem.Save(stream, false));
                for (int i = 0; i < m_Channels.Count; i++)
                {
                    m_Channels[i].Storage = channels[i].Storage;
                    m_Channels[i].Source = null;
                    m_Channels[i].Clock = null;
                }
            }
            foreach (var channel in m_Channels)
                channel.DataSource.FireDataChanged();
        }

        #endregion

        #region Reading

        /// <summary>Opens a recording this engine wrote, or gives null when the file is none.</summary>
        internal static EngineRecording TryOpen(string path)
        {
            new NSSFiles().OpenStorage(path, RecordingFile.ReadFlags, out INSSStorage root);
            if (root == null)
                return null;
            root.OpenStorage(SystemStorageName, RecordingFile.ReadFlags, out INSSStorage system);
            var recording = new EngineRecording(path) { m_Root = root, m_System = system };
            var channels = RecordingFile.Read(root, system, out DateTime start, recording.m_Triggers, recording.m_Sweeps);
            if (channels == null)
            {
                (root as IDisposable)?.Dispose();
                return null;
            }
            recording.StartUtc = start;
            foreach (var channel in channels)
                recording.m_Channels.Add(RecordedChannel.FromInfo(recording, channel));
            return recording;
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
                return RecordingFile.ReadSamples(m_Root, channel.Storage, channel.Index.ToString(CultureInfo.InvariantCulture), first, count);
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
