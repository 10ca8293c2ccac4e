// Part of the RecordingLoaders stand-in: the layout of a recording file (.pnrf, a structured-storage file through the
// NSS stand-in) in which SaveRecording writes a copy and the acquisition-engine stand-in (Perception.ILO) writes and
// opens its recordings; it is the layout the PNRF merge and settings reader (019) read. Texts are UTF-16 with a
// byte-order mark; times are seconds from the start of the recording:
//   System/RecordingInfo.xml                     <RecordingInfo> UTCYear, UTCDay, UTCTime (the start); Mainframes/Mainframe
//                                                (Name, NetworkName, StorageInfo/Storage); Groups/Group (GroupName and a
//                                                Recorder with Name, PhysicalName, MainframeNetworkName for each recorder)
//   System/Settings/Settings.xml                 the engine's settings, where the writer has them
//   Mainframe N/Administration/MainframeInfo.xml <MainframeInfo> with a Recorder (Name, PhysicalName) for each recorder
//   Mainframe N/Administration/Settings.blob     the mainframe's settings, where the writer has them
//   Mainframe N/Administration/TriggerInfo       a 24-byte record for each trigger: time, number, source (1: manual)
//   Mainframe N/<recorder>/Administration/ChannelInfo.xml  <Channels> of <Channel Index Name Units SampleRate Samples Upper Lower Color/>
//   Mainframe N/<recorder>/Administration/SweepInfo        the start of each sweep (doubles); absent for continuous data
//   Mainframe N/<recorder>/Continuous Data/<Index>         the channel's samples, little-endian doubles
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Xml.Linq;
using Perception.NSS;

[assembly: InternalsVisibleTo("Perception.ILO, PublicKey=002400000480000094000000060200000024000052534131000400000100010055bd98b31efc2681b4ae13b7b0a2249743ba755f713b40b1b8a59fd129eeeb4d62f852cf2de88585cae202eb4687d87e38a784af95d1ec7c53bf4ba2a61bbbef6c55a384a18f064c6ce9bd28079e009cd01eb4ca6e65c962f03d1205a9b59d7d2c69f647f92ee3e3a33d336d93361dbbc00905e952b87b6d90fb5da7650dcf8c")]

namespace RecordingLoaders
{
    internal static class RecordingFile
    {
        internal const nssFlags ReadFlags = nssFlags.nssACCESS_READ_ONLY | nssFlags.nssOPEN_EXISTING | nssFlags.nssSIZE_64;
        internal const nssFlags WriteFlags = nssFlags.nssACCESS_READ_WRITE | nssFlags.nssCREATE_NEW | nssFlags.nssSIZE_64;
        private const string Administration = "/Administration";
        private const string ContinuousData = "/Continuous Data";

        /// <summary>A channel of the file: its mainframe and recorder, its &lt;Channel/&gt; info, its recorder's storage and the samples to write.</summary>
        internal class Channel
        {
            internal Channel(string mainframe, string recorder, XElement info)
            {
                Mainframe = mainframe;
                Recorder = recorder;
                Info = info;
            }

            internal string Mainframe { get; }
            internal string Recorder { get; }
            internal XElement Info { get; }
            internal string Storage { get; set; }
            internal byte[] Samples { get; set; }
        }

        /// <summary>
        /// Writes the channels (each gets the storage of its recorder) and the recording's information. settingsBlob gives a
        /// mainframe's settings (or null); saveSettings, when given, writes the engine's settings.
        /// </summary>
        internal static void Write(INSSStorage root, INSSStorage system, DateTime startUtc, string group, IList<Channel> channels,
            IReadOnlyList<double> triggers, IReadOnlyList<double> sweeps, Func<string, byte[]> settingsBlob, Action<IStream> saveSettings)
        {
            List<string> mainframes = channels.Select(c => c.Mainframe).Distinct().ToList();
            for (int m = 0; m < mainframes.Count; m++)
            {
                string storage = "Mainframe " + (m + 1);
                INSSStorage admin = Create(root, storage + Administration);
                var recorders = channels.Where(c => c.Mainframe == mainframes[m]).GroupBy(c => c.Recorder).ToList();
                WriteText(admin, "MainframeInfo.xml", new XElement("MainframeInfo", recorders.Select(r => Recorder(r.Key))));
                byte[] blob = settingsBlob(mainframes[m]);
                if (blob != null)
                    WriteStream(admin, "Settings.blob", blob);
                if (triggers.Count > 0)
                    WriteStream(admin, "TriggerInfo", triggers.SelectMany((t, i) => BitConverter.GetBytes(t).Concat(BitConverter.GetBytes(i + 1L)).Concat(BitConverter.GetBytes(1L))).ToArray())
                        .SetProperties(24, BitConverter.GetBytes(24).Concat(new byte[20]).ToArray());
                foreach (var recorder in recorders)
                {
                    foreach (Channel channel in recorder)
                        channel.Storage = storage + "/" + recorder.Key;
                    INSSStorage recorderAdmin = Create(root, recorder.First().Storage + Administration);
                    WriteText(recorderAdmin, "ChannelInfo.xml", new XElement("Channels", recorder.Select(c => c.Info)));
                    if (sweeps.Count > 0)
                        WriteStream(recorderAdmin, "SweepInfo", sweeps.SelectMany(BitConverter.GetBytes).ToArray());
                    INSSStorage data = Create(root, recorder.First().Storage + ContinuousData);
                    foreach (Channel channel in recorder)
                        WriteStream(data, (string)channel.Info.Attribute("Index"), channel.Samples);
                }
            }
            WriteText(system, "RecordingInfo.xml", new XElement("RecordingInfo",
                new XElement("UTCYear", startUtc.Year), new XElement("UTCDay", startUtc.DayOfYear), new XElement("UTCTime", startUtc.TimeOfDay.TotalSeconds),
                new XElement("Mainframes", mainframes.Select((m, i) => new XElement("Mainframe", new XElement("Name", m), new XElement("NetworkName", m),
                    new XElement("StorageInfo", new XElement("Storage", "Mainframe " + (i + 1)))))),
                new XElement("Groups", new XElement("Group", new XElement("GroupName", group),
                    channels.GroupBy(c => c.Storage).Select(r => Recorder(r.First().Recorder, new XElement("MainframeNetworkName", r.First().Mainframe)))))));
            if (saveSettings != null)
            {
                INSSStream settings;
                Create(system, "Settings").CreateStream("Settings.xml", WriteFlags, out settings);
                saveSettings((IStream)settings);
            }
            root.Flush();
        }

        /// <summary>The channels of a file of this layout (null for another file), with its start, triggers and sweep starts.</summary>
        internal static List<Channel> Read(INSSStorage root, INSSStorage system, out DateTime startUtc, List<double> triggers, List<double> sweeps)
        {
            startUtc = default(DateTime);
            XElement info = ReadText(system, "RecordingInfo.xml");
            if (info == null || info.Name != "RecordingInfo")
                return null;
            startUtc = new DateTime((int)info.Element("UTCYear"), 1, 1, 0, 0, 0, DateTimeKind.Utc).AddDays((int)info.Element("UTCDay") - 1)
                .AddSeconds((double)info.Element("UTCTime"));
            var channels = new List<Channel>();
            foreach (XElement mainframe in info.Descendants("Mainframe"))
            {
                string storage = (string)mainframe.Element("StorageInfo")?.Element("Storage");
                INSSStorage admin = Open(root, storage + Administration);
                triggers.AddRange(Doubles(admin, "TriggerInfo", 24).Except(triggers));
                foreach (XElement recorder in ReadText(admin, "MainframeInfo.xml")?.Elements("Recorder") ?? Enumerable.Empty<XElement>())
                {
                    string path = storage + "/" + (string)recorder.Element("PhysicalName");
                    INSSStorage recorderAdmin = Open(root, path + Administration);
                    if (sweeps.Count == 0)
                        sweeps.AddRange(Doubles(recorderAdmin, "SweepInfo", sizeof(double)));
                    foreach (XElement element in ReadText(recorderAdmin, "ChannelInfo.xml")?.Elements("Channel") ?? Enumerable.Empty<XElement>())
                        channels.Add(new Channel((string)mainframe.Element("NetworkName"), (string)recorder.Element("Name"), element) { Storage = path });
                }
            }
            triggers.Sort();
            return channels;
        }

        /// <summary>Count samples of the channel (its recorder's storage, its index) from the first (0-based), fewer at the end of its data.</summary>
        internal static double[] ReadSamples(INSSStorage root, string storage, string index, long first, long count)
        {
            INSSStream stream;
            Open(root, storage + ContinuousData).OpenStream(index, ReadFlags, out stream);
            var bytes = new byte[count * sizeof(double)];
            stream.Seek(first * sizeof(double), nssSeekFlags.nssSEEK_SET, out _);
            int read;
            stream.Read(bytes, bytes.Length, out read);
            var samples = new double[read / sizeof(double)];
            Buffer.BlockCopy(bytes, 0, samples, 0, samples.Length * sizeof(double));
            return samples;
        }

        private static XElement Recorder(string name, params object[] more) =>
            new XElement("Recorder", new XElement("Name", name), new XElement("PhysicalName", name), more);

        /// <summary>The double at the start of each record of the stream; none when the stream is absent.</summary>
        private static List<double> Doubles(INSSStorage storage, string name, int recordSize)
        {
            byte[] bytes = ReadAll(storage, name) ?? new byte[0];
            return Enumerable.Range(0, bytes.Length / recordSize).Select(i => BitConverter.ToDouble(bytes, i * recordSize)).ToList();
        }

        private static XElement ReadText(INSSStorage storage, string name)
        {
            byte[] bytes = ReadAll(storage, name);
            try
            {
                return bytes == null ? null : XElement.Parse(new StreamReader(new MemoryStream(bytes), Encoding.Unicode, true).ReadToEnd());
            }
            catch (System.Xml.XmlException)
            {
                return null;
            }
        }

        private static byte[] ReadAll(INSSStorage storage, string name)
        {
            INSSStream stream = null;
            storage?.OpenStream(name, ReadFlags, out stream);
            if (stream == null)
                return null;
            string streamName = null;
            nssFlags flags = 0;
            long size = 0, compressed = 0;
            stream.GetInfo(ref streamName, ref flags, ref size, ref compressed);
            var bytes = new byte[size];
            stream.Seek(0, nssSeekFlags.nssSEEK_SET, out _);
            stream.Read(bytes, bytes.Length, out _);
            return bytes;
        }

        private static void WriteText(INSSStorage storage, string name, XElement xml) =>
            WriteStream(storage, name, Encoding.Unicode.GetPreamble().Concat(Encoding.Unicode.GetBytes(xml.ToString(SaveOptions.DisableFormatting))).ToArray());

        private static INSSStream WriteStream(INSSStorage storage, string name, byte[] bytes)
        {
            INSSStream stream;
            storage.CreateStream(name, WriteFlags, out stream);
            int written = 0;
            stream.Write(bytes, bytes.Length, ref written);
            return stream;
        }

        /// <summary>The storage at the path ("a/b") below the storage, created where it is missing.</summary>
        private static INSSStorage Create(INSSStorage storage, string path)
        {
            foreach (string name in path.Split('/'))
                storage.CreateStorage(name, WriteFlags, out storage);
            return storage;
        }

        /// <summary>The storage at the path ("a/b") below the storage, null where one is missing.</summary>
        private static INSSStorage Open(INSSStorage storage, string path)
        {
            foreach (string name in path.Split('/'))
                storage?.OpenStorage(name, ReadFlags, out storage);
            return storage;
        }
    }
}
