// Part of the RecordingLoaders stand-in: saves a copy of a recording (all of it, time areas or
// sweeps) as a structured-storage file in the layout the acquisition-engine stand-in writes and
// opens again (see RecordingFile): each recorder's channels with their samples, and the triggers.
// The copy starts at the first saved sample.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Perception.NSS;
using RecordingInterface;

namespace RecordingLoaders
{
    /// <summary>
    /// Save copies every channel that has a raw source (or, failing that, an active one) with
    /// sweeps, over the span that GetSpan picks: the union of the requested sweeps and the area
    /// limits clipped to the sweep range, or all sweeps when no segment was created. Segments
    /// therefore have to be created before Save, and they remain for later saves. Each segment's
    /// waveform is packed as doubles, and the first segment's interval gives the rate. Triggers are
    /// taken only from the first copied channel and are made relative to the earliest start. Abort
    /// is checked only between channels, and the file is written only when no abort occurred.
    /// Progress counts samples, and remaining time is always zero. DataType, Flags and Options are
    /// not read.
    /// </summary>
    [ComImport, Guid("9A4C2E61-7B3D-4A5F-8C21-0D1E2F3A4B01"), CoClass(typeof(SaveRecordingClass))]
    public interface SaveRecording : ISaveRecording
    {
        SaveDataType DataType { get; set; }
        string Filename { get; set; }
        SaveRecordingFlags Flags { get; set; }
        void CreateSegment(SaveSegmentType Type, out ISaveSegment Segment);
        /// <summary>Writes the copy; returns when it is written or aborted.</summary>
        void Save(IRecording Recording, object Options);
    }

    public class SaveRecordingClass : SaveRecording
    {
        private readonly List<Segment> m_Segments = new List<Segment>();
        private volatile bool m_Abort;
        private SaveStatus m_Status = SaveStatus.Idle;
        private double m_Total, m_Done;

        public SaveDataType DataType { get; set; }
        public string Filename { get; set; }
        public SaveRecordingFlags Flags { get; set; }

        private class Segment : ISaveSegment
        {
            internal SaveSegmentType Type;
            public double AreaStartTime { get; set; } = double.MinValue;
            public double AreaEndTime { get; set; } = double.MaxValue;
            public int SweepNumber { get; set; }
        }

        public void CreateSegment(SaveSegmentType Type, out ISaveSegment Segment)
        {
            Segment s = new Segment { Type = Type };
            m_Segments.Add(s);
            Segment = s;
        }

        public void GetProgress(out SaveStatus Status, out double Total, out double Done, out int RemainingHours, out int RemainingMinutes)
        {
            Status = m_Status;
            Total = m_Total;
            Done = m_Done;
            RemainingHours = RemainingMinutes = 0;
        }

        public void Abort()
        {
            m_Abort = true;
        }

        /// <summary>The saved span of a source: the areas and sweeps asked for, else all its sweeps.</summary>
        private void GetSpan(IDataSrc src, out double start, out double end)
        {
            IDataSweeps sweeps = src.Sweeps;
            sweeps.GetStartAndEndTime(out start, out end);
            if (m_Segments.Count == 0)
                return;
            double s = double.MaxValue, e = double.MinValue;
            foreach (Segment seg in m_Segments)
            {
                if (seg.Type == SaveSegmentType.Sweep && seg.SweepNumber >= 1 && seg.SweepNumber <= sweeps.Count)
                {
                    s = Math.Min(s, sweeps[seg.SweepNumber].StartTime);
                    e = Math.Max(e, sweeps[seg.SweepNumber].EndTime);
                }
                else if (seg.Type == SaveSegmentType.Area || seg.SweepNumber == 0)
                {
                    s = Math.Min(s, Math.Max(start, seg.AreaStartTime));
                    e = Math.Max(e, Math.Min(end, seg.AreaEndTime));
                }
            }
            start = s;
            end = e;
        }

        public void Save(IRecording Recording, object Options)
        {
            m_Status = SaveStatus.Saving;
            m_Abort = false;
            var channels = new List<Tuple<string, IDataChannel, IDataSrc, IDataSegments, double>>();
            for (int r = 1; r <= Recording.Recorders.Count; r++)
            {
                IDataRecorder recorder = Recording.Recorders[r];
                for (int c = 1; c <= recorder.Channels.Count; c++)
                {
                    IDataChannel channel = recorder.Channels[c];
                    IDataSrc src = channel.get_DataSource(DataSourceSelect.rSourceRAW) ?? channel.get_DataSource(DataSourceSelect.Active);
                    if (src == null || src.Sweeps == null || src.Sweeps.Count == 0)
                        continue;
                    double start, end;
                    GetSpan(src, out start, out end);
                    object data;
                    src.Data(start, end, out data);
                    IDataSegments segments = data as IDataSegments;
                    if (segments != null && segments.Count > 0)
                        channels.Add(Tuple.Create(recorder.Name, channel, src, segments, start));
                }
            }
            m_Total = channels.Sum(t => (double)t.Item4.Cast<IDataSegment>().Sum(s => (long)s.NumberOfSamples));
            m_Done = 0;
            double t0 = channels.Count == 0 ? 0 : channels.Min(t => t.Item4[1].StartTime);

            var copies = new List<RecordingFile.Channel>();
            var triggers = new List<double>();
            double duration = 0;
            foreach (var t in channels)
            {
                if (m_Abort)
                    break;
                IDataSegment first = t.Item4[1];
                var data = new MemoryStream();
                long samples = 0;
                double lower = double.MaxValue, upper = double.MinValue;
                foreach (IDataSegment seg in t.Item4)
                {
                    object w;
                    seg.Waveform(DataSourceResultType.dsrDouble, 1, seg.NumberOfSamples, 1, out w);
                    double[] values = w as double[] ?? new double[0];
                    byte[] bytes = new byte[values.Length * sizeof(double)];
                    Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length);
                    data.Write(bytes, 0, bytes.Length);
                    samples += values.Length;
                    m_Done += values.Length;
                    double from = double.NaN, to = double.NaN;
                    seg.DisplayRange(ref from, ref to);
                    lower = Math.Min(lower, Math.Min(from, to));
                    upper = Math.Max(upper, Math.Max(from, to));
                }
                double rate = first.SampleInterval > 0 ? 1 / first.SampleInterval : 1;
                duration = Math.Max(duration, samples / rate);
                object color = null;
                IProperty p = t.Item3.Properties == null ? null : t.Item3.Properties["PrimaryColor"];
                if (p != null)
                    color = p.Value;
                copies.Add(new RecordingFile.Channel(string.Empty, t.Item1 ?? string.Empty, new XElement("Channel", new XAttribute("Index", copies.Count),
                    new XAttribute("Name", t.Item2.Name ?? string.Empty),
                    new XAttribute("Units", t.Item3.YUnit ?? string.Empty), new XAttribute("SampleRate", rate.ToString("R", CultureInfo.InvariantCulture)),
                    new XAttribute("Samples", samples), new XAttribute("Upper", upper.ToString("R", CultureInfo.InvariantCulture)),
                    new XAttribute("Lower", lower.ToString("R", CultureInfo.InvariantCulture)), new XAttribute("Color", Convert.ToUInt32(color ?? 0u))))
                {
                    Samples = data.ToArray()
                });
                IDataSweeps sweeps = t.Item3.Sweeps;
                if (copies.Count == 1)
                    for (int s = 1; s <= sweeps.Count; s++)
                        if (sweeps[s].TriggerSource != TriggerSourceInfo.C_TRIGGER_SOURCE_NONE && sweeps[s].TriggerTime >= t0 && sweeps[s].TriggerTime <= t0 + duration)
                            triggers.Add(sweeps[s].TriggerTime - t0);
            }
            if (m_Abort)
            {
                m_Status = SaveStatus.Aborted;
                return;
            }
            int year, day;
            double seconds;
            Recording.GetUTCTime(out year, out day, out seconds);
            DateTime startUtc = double.IsNaN(seconds) ? DateTime.UtcNow : new DateTime(year, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddDays(day - 1).AddSeconds(seconds + t0);
            INSSStorage root, system;
            new NSSFiles().CreateStorage(Filename, RecordingFile.WriteFlags, out root);
            root.CreateStorage("System", RecordingFile.WriteFlags, out system);
            RecordingFile.Write(root, system, startUtc, Recording.Title, copies, triggers, new double[0], mainframe => null, null);
            ((IDisposable)root).Dispose();
            m_Status = SaveStatus.Finished;
        }
    }
}
