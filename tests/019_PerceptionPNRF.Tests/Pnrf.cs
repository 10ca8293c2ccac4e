/*
 * Test helpers for the merge tests. Write builds a compound-file recording through NSSFiles from a
 * fixed set of streams plus any extras. RunMerge saves a PNRFMerge and waits for its progress to
 * report Finished. Read and ReadText open an output again and return one stream's bytes or UTF-16
 * text. All files live in one temporary folder per run, so the names passed to Write, RunMerge and
 * Read are bare file names that Output resolves into that folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Perception.NSS;
using Perception.NSS.Helper;
using Perception.PNRF.Merge;

namespace Perception.PNRF.Tests
{
    /// <summary>
    /// Writes small PNRF recordings through the NSS stand-in in the layout the merge reads
    /// (System/RecordingInfo.xml, "Mainframe 1"/Administration, recorder "Recorder A" with its
    /// Administration, Continuous Data and Sweeps), runs merges and reads what comes out.
    /// </summary>
    internal static class Pnrf
    {
        /// <summary>
        /// Path prefix of the only recorder storage that Write creates.
        /// </summary>
        internal const string Rec = "Mainframe 1/Recorder A/";
        /// <summary>
        /// A fresh GUID per run keeps the files of separate test runs apart.
        /// </summary>
        private static readonly string s_Dir = Path.Combine(Path.GetTempPath(), "pnrf-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Recording info with one mainframe and one group. The parameters set the fields the tests
        /// vary, and the rest of the text is fixed, so two calls with the same arguments give
        /// identical strings.
        /// </summary>
        internal static string Xml(string net = "mf1", string group = "G", int utcTime = 100, string serial = "S1") =>
            "<RecordingInfo><UTCYear>2024</UTCYear><UTCDay>10</UTCDay><UTCTime>" + utcTime + "</UTCTime><Mainframes><Mainframe><Name>MF</Name>" +
            $"<NetworkName>{net}</NetworkName><SerialNumber>{serial}</SerialNumber><IPAdress>127.0.0.2</IPAdress><StorageInfo><Storage>Mainframe 1</Storage></StorageInfo>" +
            $"</Mainframe></Mainframes><Groups><Group><GroupName>{group}</GroupName><Recorder><Name>Rec</Name><PhysicalName>Recorder A</PhysicalName><SerialNumber>R1</SerialNumber>" +
            $"<MainframeNetworkName>{net}</MainframeNetworkName><MainframeSerialNumber>{serial}</MainframeSerialNumber></Recorder></Group></Groups></RecordingInfo>";

        /// <summary>
        /// Little-endian UTF-16 prefixed with the FF FE byte order mark, which ReadText strips
        /// again.
        /// </summary>
        internal static byte[] Text(string text) => new byte[] { 0xFF, 0xFE }.Concat(Encoding.Unicode.GetBytes(text)).ToArray();

        /// <summary>
        /// Packs values in order: double and long as 8 bytes, bool as a 4-byte 1 or 0, byte arrays
        /// as they are, and anything else unboxed as int to 4 bytes. So Bytes(10.0, 20.0) gives 16
        /// bytes, and a value of any other type throws InvalidCastException.
        /// </summary>
        internal static byte[] Bytes(params object[] values) => values.SelectMany(v =>
            v is double d ? BitConverter.GetBytes(d) : v is long l ? BitConverter.GetBytes(l) : v is bool b ? new[] { b ? (byte)1 : (byte)0, (byte)0, (byte)0, (byte)0 } :
            v is byte[] a ? a : BitConverter.GetBytes((int)v)).ToArray();

        /// <summary>A recording whose recorder starts at start (a workbench when xml is null); more streams by path, with the record size (0: none) for their property block.</summary>
        internal static string Write(string name, string xml, double start, params (string Path, byte[] Data, int RecordSize)[] more)
        {
            Directory.CreateDirectory(s_Dir);
            string file = Path.Combine(s_Dir, name);
            // Every file starts with these streams. The segment name is built from the start, so a
            // start of 10.0 gives "Segment 10".
            var streams = new List<(string Path, byte[] Data, int RecordSize)>
            {
                ("System/RecordingInfo.xml", xml == null ? null : Text(xml), 0),
                ("Mainframe 1/Administration/MainframeInfo.xml", Text("<MainframeInfo><Recorder><Name>Rec</Name><PhysicalName>Recorder A</PhysicalName><SerialNumber>R1</SerialNumber></Recorder></MainframeInfo>"), 0),
                (Rec + "Administration/ChannelInfo.xml", Text("<Channels/>"), 0),
                (Rec + "Administration/ContinuousDataInfo", Bytes(start), 0),
                (Rec + "Continuous Data/Segment " + start, Bytes(start), 0),
            };
            new NSSFiles().CreateStorage(file, nssFlags.nssCREATE_NEW | nssFlags.nssACCESS_READ_WRITE, out INSSStorage root);
            // Streams with null data are skipped, which is how a null xml leaves out
            // RecordingInfo.xml.
            foreach (var s in streams.Concat(more).Where(s => s.Data != null))
            {
                INSSStorage storage = root;
                string[] parts = s.Path.Split('/');
                // Every path segment but the last names a storage, created and descended into in
                // turn; the last segment names the stream.
                foreach (string part in parts.Take(parts.Length - 1))
                    storage.CreateStorage(part, nssFlags.nssCREATE_NEW, out storage);
                storage.CreateStream(parts.Last(), nssFlags.nssCREATE_NEW, out INSSStream stream);
                int written = 0;
                stream.Write(s.Data, s.Data.Length, ref written);
                // The property block is six ints, 24 bytes in all, with the record size first.
                if (s.RecordSize > 0)
                    stream.SetProperties(24, Bytes(s.RecordSize, 0, 0, 0, 0, 0));
            }
            ((IDisposable)root).Dispose();
            return file;
        }

        internal static string Output(string name) => Path.Combine(s_Dir, name);

        /// <summary>Merges the files into output (in that order) and waits for the merge to finish.</summary>
        internal static IMergeProgress RunMerge(string output, bool cancel, params string[] files)
        {
            var merge = new PNRFMerge();
            foreach (string file in files)
                merge.Add(file);
            return RunMerge(merge, output, cancel);
        }

        /// <summary>Saves the merge into output and waits for it to finish.</summary>
        internal static IMergeProgress RunMerge(PNRFMerge merge, string output, bool cancel)
        {
            var token = new CancellationTokenSource();
            // Cancelling before SaveInto lets the cancellation test see the merge abort from its
            // start.
            if (cancel)
                token.Cancel();
            IMergeProgress progress = merge.SaveInto(Output(output), token.Token);
            // Waits at most 30 seconds. On timeout the progress comes back without Finished, and
            // the callers' state assertions fail.
            SpinWait.SpinUntil(() => progress.State.HasFlag(ProgressState.Finished), 30000);
            return progress;
        }

        /// <summary>The bytes of the stream at path in the output file, null when absent.</summary>
        internal static byte[] Read(string file, string path)
        {
            new NSSFiles().OpenStorage(Output(file), nssFlags.nssACCESS_READ_ONLY, out INSSStorage root);
            using (var helper = new NSSStorageHelper(root, file))
            {
                NSSStorageHelper storage = helper;
                string[] parts = path.Split('/');
                foreach (string part in parts.Take(parts.Length - 1))
                    storage = storage?.OpenStorage(part);
                INSSStream stream = storage?.OpenStream(parts.Last());
                if (stream == null)
                    return null;
                string n = null; nssFlags f = 0; long size = 0, c = 0;
                // GetInfo fills in the stream size, which sizes the buffer; the other out values
                // are not used.
                stream.GetInfo(ref n, ref f, ref size, ref c);
                byte[] data = new byte[size];
                stream.Read(data, data.Length, out _);
                return data;
            }
        }

        /// <summary>
        /// Encoding.Unicode decodes the FF FE prefix written by Text as U+FEFF, which TrimStart
        /// removes.
        /// </summary>
        internal static string ReadText(string file, string path) => Encoding.Unicode.GetString(Read(file, path)).TrimStart('\uFEFF');
    }
}
