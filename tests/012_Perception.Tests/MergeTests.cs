/*
 * Checks auto-merge on recordings that the test builds itself as NSS compound storages. Recording
 * writes the system, mainframe and recorder info streams and one continuous segment, nesting
 * storages as the stream paths say. Merge runs the merger and waits up to 30 s for its finished
 * event. The test merges two valid recordings into one file, then merges a plain text file and
 * expects the merge to report failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Perception.AutoMerge;
using Perception.NSS;
using Xunit;

namespace Perception.Tests
{
    /// <summary>Auto-merge: the mainframes' recordings of one run are merged into one file, and the merge reports when it has finished.</summary>
    public sealed class MergeTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "Perception.Tests.Merge." + Guid.NewGuid().ToString("N"));

        public MergeTests() { Directory.CreateDirectory(m_Folder); }

        public void Dispose() { Directory.Delete(m_Folder, true); }

        /// <summary>
        /// Prefixes the UTF-16 little-endian byte order mark to the UTF-16LE bytes of the text.
        /// </summary>
        private static byte[] Text(string text) => new byte[] { 0xFF, 0xFE }.Concat(Encoding.Unicode.GetBytes(text)).ToArray();

        /// <summary>A recording of one mainframe and recorder with one continuous segment from start.</summary>
        private string Recording(string name, double start)
        {
            // The storage path of the one recorder, below which its info and data streams go.
            const string rec = "Mainframe 1/Recorder A/";
            // The recording info ties the recorder to its mainframe by network name and serial
            // number; the same names appear in the mainframe info.
            string xml = "<RecordingInfo><UTCYear>2024</UTCYear><UTCDay>10</UTCDay><UTCTime>100</UTCTime><Mainframes><Mainframe><Name>MF</Name><NetworkName>mf1</NetworkName>" +
                "<SerialNumber>S1</SerialNumber><IPAdress>127.0.0.2</IPAdress><StorageInfo><Storage>Mainframe 1</Storage></StorageInfo></Mainframe></Mainframes><Groups><Group>" +
                "<GroupName>G</GroupName><Recorder><Name>Rec</Name><PhysicalName>Recorder A</PhysicalName><SerialNumber>R1</SerialNumber><MainframeNetworkName>mf1</MainframeNetworkName>" +
                "<MainframeSerialNumber>S1</MainframeSerialNumber></Recorder></Group></Groups></RecordingInfo>";
            var streams = new[]
            {
                ("System/RecordingInfo.xml", Text(xml)),
                ("Mainframe 1/Administration/MainframeInfo.xml", Text("<MainframeInfo><Recorder><Name>Rec</Name><PhysicalName>Recorder A</PhysicalName><SerialNumber>R1</SerialNumber></Recorder></MainframeInfo>")),
                (rec + "Administration/ChannelInfo.xml", Text("<Channels/>")),
                (rec + "Administration/ContinuousDataInfo", BitConverter.GetBytes(start)),
                (rec + "Continuous Data/Segment " + start, BitConverter.GetBytes(start)),
            };
            string file = Path.Combine(m_Folder, name);
            // Creates a new storage file, which must not exist yet, open for reading and writing.
            new NSSFiles().CreateStorage(file, nssFlags.nssCREATE_NEW | nssFlags.nssACCESS_READ_WRITE, out INSSStorage root);
            foreach (var (path, data) in streams)
            {
                INSSStorage storage = root;
                // All parts but the last are nested storages, and the last is the stream:
                // "Mainframe 1/Administration/MainframeInfo.xml" gives two storages and one
                // stream.
                string[] parts = path.Split('/');
                foreach (string part in parts.Take(parts.Length - 1))
                    storage.CreateStorage(part, nssFlags.nssCREATE_NEW, out storage);
                storage.CreateStream(parts.Last(), nssFlags.nssCREATE_NEW, out INSSStream stream);
                int written = 0;
                stream.Write(data, data.Length, ref written);
            }
            ((IDisposable)root).Dispose();
            return file;
        }

        private static AutoMergeProgressEventArgs Merge(List<string> files, string output)
        {
            // With SingleFile on, everything goes into the one output file.
            var merger = new RecordingsMerger { RecordingName = "run", SingleFile = true };
            AutoMergeProgressEventArgs finished = null;
            using (var done = new ManualResetEventSlim())
            {
                // finished is set before done is signalled, so it holds the result after Wait.
                merger.MergeFinished += (s, e) => { finished = e; done.Set(); };
                merger.Merge(files, output);
                Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            }
            return finished;
        }

        [Fact]
        public void Recordings_AreMergedIntoOneFile_AndAnUnreadableOneEndsTheMergeAsFailed()
        {
            string output = Path.Combine(m_Folder, "run.pnrf");
            // The files are passed out of start order: b starts at 20 and a at 10.
            AutoMergeProgressEventArgs result = Merge(new List<string> { Recording("b.pnrf", 20.0), Recording("a.pnrf", 10.0) }, output);
            Assert.Equal("run", result.RecordingName);
            Assert.True(result.MergeSucceeded);
            Assert.True(File.Exists(output));

            string broken = Path.Combine(m_Folder, "broken.pnrf");
            File.WriteAllText(broken, "not a recording");
            // A file that is not a storage must finish the merge with MergeSucceeded false, not
            // hang or throw.
            Assert.False(Merge(new List<string> { broken }, Path.Combine(m_Folder, "failed.pnrf")).MergeSucceeded);
        }
    }
}
