// Stand-in for the acquisition engine (Perception.ILO): one channel of an engine recording: where it comes from,
// its units, rate and display range, its samples (a temporary file while they are written) and its data source.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using RecordingInterface;

namespace Perception.ILO.Engine.Recording
{
    internal class RecordedChannel : IDataChannel
    {
        /// <summary>Seconds of samples a preview keeps.</summary>
        const double MemorySeconds = 60;

        string m_TempPath;
        FileStream m_Temp;
        readonly List<double> m_Memory = new List<double>();

        internal RecordedChannel(EngineRecording recording, int index, string mainframe, string recorder, string name, string units,
            double sampleRate, double upper, double lower, uint color)
        {
            Recording = recording;
            Index = index;
            Mainframe = mainframe;
            Recorder = recorder;
            Name = name;
            Units = units ?? string.Empty;
            SampleRate = sampleRate;
            Upper = upper;
            Lower = lower;
            Color = color;
            DataSource = new RecordingDataSource(this);
        }

        internal EngineRecording Recording { get; }
        internal int Index { get; }
        internal string Mainframe { get; }
        internal string Recorder { get; }
        public string Name { get; }
        internal string Units { get; }
        internal double SampleRate { get; }
        internal double Upper { get; }
        internal double Lower { get; }
        internal uint Color { get; }
        /// <summary>All samples the channel took; a preview keeps only the newest of them.</summary>
        internal long Samples { get; private set; }

        /// <summary>The first sample still readable (0 but for a preview that dropped old samples).</summary>
        internal long FirstSample { get; private set; }

        /// <summary>True for a preview channel: its samples stay in memory, the newest MemorySeconds of them.</summary>
        internal bool InMemory { get; set; }
        internal RecordingDataSource DataSource { get; }

        /// <summary>For a formula channel: the formula and the recorder whose samples clock it.</summary>
        internal FormulaChannel Formula { get; set; }
        internal CtrlRecorder Clock { get; set; }

        /// <summary>The storage of the channel's recorder in the file, once the samples are there.</summary>
        internal string Storage { get; set; }

        /// <summary>The engine channel the samples come from while the recording is written.</summary>
        internal CtrlChannel Source { get; set; }

        /// <summary>The name the channel has in the data pool under a reference name: reference.mainframe.recorder.channel.</summary>
        internal string PoolName(string reference) => reference + "." + Mainframe + "." + Recorder + "." + Name.Replace(' ', '_');

        public IDataSrc get_DataSource(DataSourceSelect Select) => DataSource;

        internal void Write(double[] samples)
        {
            if (InMemory)
            {
                m_Memory.AddRange(samples);
                Samples += samples.Length;
                int excess = m_Memory.Count - (int)Math.Max(1000, SampleRate * MemorySeconds);
                if (excess > 0)
                {
                    m_Memory.RemoveRange(0, excess);
                    FirstSample += excess;
                }
                return;
            }
            if (m_Temp == null)
            {
                m_TempPath = Path.GetTempFileName();
                m_Temp = new FileStream(m_TempPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            }
            var bytes = new byte[samples.Length * sizeof(double)];
            Buffer.BlockCopy(samples, 0, bytes, 0, bytes.Length);
            m_Temp.Seek(0, SeekOrigin.End);
            m_Temp.Write(bytes, 0, bytes.Length);
            Samples += samples.Length;
        }

        internal double[] ReadTemporary(long first, long count)
        {
            if (InMemory)
                return m_Memory.GetRange((int)(first - FirstSample), (int)count).ToArray();
            if (m_Temp == null)
                return new double[0];
            var bytes = new byte[count * sizeof(double)];
            m_Temp.Seek(first * sizeof(double), SeekOrigin.Begin);
            int done = 0, n;
            while (done < bytes.Length && (n = m_Temp.Read(bytes, done, bytes.Length - done)) > 0)
                done += n;
            var samples = new double[done / sizeof(double)];
            Buffer.BlockCopy(bytes, 0, samples, 0, samples.Length * sizeof(double));
            return samples;
        }

        /// <summary>The written bytes; the temporary file is deleted.</summary>
        internal byte[] TakeTemporary()
        {
            if (m_Temp == null)
                return new byte[0];
            var bytes = new byte[m_Temp.Length];
            m_Temp.Seek(0, SeekOrigin.Begin);
            int done = 0, n;
            while (done < bytes.Length && (n = m_Temp.Read(bytes, done, bytes.Length - done)) > 0)
                done += n;
            m_Temp.Dispose();
            m_Temp = null;
            File.Delete(m_TempPath);
            return bytes;
        }

        internal XElement CreateInfo() =>
            new XElement("Channel",
                new XAttribute("Index", Index), new XAttribute("Name", Name), new XAttribute("Units", Units),
                new XAttribute("SampleRate", SampleRate.ToString("R", CultureInfo.InvariantCulture)),
                new XAttribute("Samples", Samples),
                new XAttribute("Upper", Upper.ToString("R", CultureInfo.InvariantCulture)),
                new XAttribute("Lower", Lower.ToString("R", CultureInfo.InvariantCulture)),
                new XAttribute("Color", Color));

        internal static RecordedChannel FromInfo(EngineRecording recording, RecordingLoaders.RecordingFile.Channel channel)
        {
            XElement e = channel.Info;
            double D(string n) => double.Parse((string)e.Attribute(n), CultureInfo.InvariantCulture);
            return new RecordedChannel(recording, (int)e.Attribute("Index"), channel.Mainframe, channel.Recorder,
                (string)e.Attribute("Name"), (string)e.Attribute("Units"), D("SampleRate"), D("Upper"), D("Lower"), (uint)e.Attribute("Color"))
            {
                Samples = (long)e.Attribute("Samples"),
                Storage = channel.Storage
            };
        }
    }
}
