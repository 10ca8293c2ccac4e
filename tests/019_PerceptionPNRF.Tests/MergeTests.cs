/*
 * Builds small recordings on disk with the Pnrf helpers, merges them through PNRFMerge and checks
 * the streams and recording info of the output. Inputs with identical RecordingInfo text are
 * joined into one mainframe in start-time order, with repeated records written once. Inputs whose
 * text differs get their own mainframe with renamed network and group names. Further tests cover a
 * workbench file that supplies the System storage, cancellation and unreadable input (each leaving
 * no output file), and record streams whose trailing partial records are dropped.
 */
using System.IO;
using System.Linq;
using System.Xml;
using Perception.PNRF.Merge;
using Xunit;
using static Perception.PNRF.Tests.Pnrf;

namespace Perception.PNRF.Tests
{
    public class MergeTests
    {
        /// <summary>
        /// Twenty-four bytes (an 8-byte time, an 8-byte id and two ints), which is why the
        /// TriggerInfo streams below declare a record size of 24.
        /// </summary>
        private static byte[] Trigger(double time, long id) => Bytes(time, id, 1, 0);
        /// <summary>
        /// Sixteen bytes (an int, a bool padded to four bytes and a double), matching the record
        /// size 16 given to the VNorms streams.
        /// </summary>
        private static byte[] VNorm(int channel, bool valid, double time) => Bytes(channel, valid, time);
        /// <summary>
        /// Twelve bytes, three ints; the Timemarks streams declare no record size.
        /// </summary>
        private static byte[] Mark(int id) => Bytes(12, id, 0);

        [Fact]
        public void FilesOfOneSetupAreJoinedInStartTimeOrderWithoutRepeats()
        {
            // Passed to the merge first but starting at 20, so the expected ContinuousDataInfo
            // lists it after the earlier file's 10. Its Trigger(2, 2) and Mark(1) repeat records
            // of the earlier file and appear only once in the output.
            string later = Write("later.pnrf", Xml(), 20.0,
                ("Mainframe 1/Administration/TriggerInfo", Trigger(2, 2).Concat(Trigger(3, 3)).ToArray(), 24),
                ("Mainframe 1/Administration/Timemarks", Mark(1).Concat(Mark(2)).ToArray(), 0),
                (Rec + "Administration/VNorms", VNorm(1, true, 1), 16),
                (Rec + "Administration/Linearization", Bytes(8, 7), 0));
            // Only this file has a sweep, and its VNorms hold a second record that the later file
            // lacks. The expected output keeps only VNorm(1, true, 1), the record that both inputs
            // hold.
            string earlier = Write("earlier.pnrf", Xml(), 10.0,
                ("Mainframe 1/Administration/TriggerInfo", Trigger(1, 1).Concat(Trigger(2, 2)).ToArray(), 24),
                ("Mainframe 1/Administration/Timemarks", Mark(1), 0),
                (Rec + "Administration/VNorms", VNorm(1, true, 1).Concat(VNorm(2, false, 1)).ToArray(), 16),
                (Rec + "Administration/Linearization", Bytes(8, 7), 0),
                (Rec + "Sweeps/Sweep 1", Bytes(5), 0));

            IMergeProgress progress = RunMerge("joined.pnrf", false, later, earlier);

            Assert.Equal(ProgressState.Processing | ProgressState.Finished, progress.State);
            // Processed reaching TotalSize shows that the merge accounted for all the work it
            // counted before it finished.
            Assert.Equal(progress.TotalSize, progress.Processed);
            Assert.Equal(Bytes(10.0, 20.0), Read("joined.pnrf", Rec + "Administration/ContinuousDataInfo"));
            // Each input keeps its own segment stream, named by Write after that input's start.
            Assert.Equal(Bytes(10.0), Read("joined.pnrf", Rec + "Continuous Data/Segment 10"));
            Assert.Equal(Bytes(20.0), Read("joined.pnrf", Rec + "Continuous Data/Segment 20"));
            Assert.Equal(Bytes(5), Read("joined.pnrf", Rec + "Sweeps/Sweep 1"));
            // Triggers 1, 2 from the earlier file and 2, 3 from the later one become 1, 2, 3:
            // start order, with the shared Trigger(2, 2) written once.
            Assert.Equal(new[] { Trigger(1, 1), Trigger(2, 2), Trigger(3, 3) }.SelectMany(b => b), Read("joined.pnrf", "Mainframe 1/Administration/TriggerInfo"));
            Assert.Equal(Mark(1).Concat(Mark(2)), Read("joined.pnrf", "Mainframe 1/Administration/Timemarks"));
            Assert.Equal(VNorm(1, true, 1), Read("joined.pnrf", Rec + "Administration/VNorms"));
            // Identical Linearization streams in both inputs come out as a single copy.
            Assert.Equal(Bytes(8, 7), Read("joined.pnrf", Rec + "Administration/Linearization"));
            Assert.Contains("MainframeInfo", ReadText("joined.pnrf", "Mainframe 1/Administration/MainframeInfo.xml"));
            Assert.Equal(Xml(), ReadText("joined.pnrf", "System/RecordingInfo.xml"));
        }

        [Fact]
        public void FilesOfDifferentSetupsStandSideBySideWithUniqueNames()
        {
            // Different serial numbers give different RecordingInfo text, so these are two
            // separate setups; the first one has the later UTCTime.
            string first = Write("first.pnrf", Xml(utcTime: 200), 10.0);
            string second = Write("second.pnrf", Xml(serial: "S2", utcTime: 100), 30.0);

            RunMerge("sideBySide.pnrf", false, first, second);

            var doc = new XmlDocument();
            doc.LoadXml(ReadText("sideBySide.pnrf", "System/RecordingInfo.xml"));
            string Values(string xpath) => string.Join(",", doc.SelectNodes(xpath).Cast<XmlNode>().Select(n => n.InnerText));
            // The output keeps the smaller UTCTime, 100 from the second file, even though the
            // first file keeps the Mainframe 1 storage.
            Assert.Equal("100", Values("/RecordingInfo/UTCTime"));
            Assert.Equal("Mainframe 1,Mainframe 2", Values("//Mainframe/StorageInfo/Storage"));
            // The second setup's network name clashes with the first, so it appears as mf1+1, and
            // its recorder's MainframeNetworkName follows. Its group G likewise becomes
            // G_MergedGroup 1.
            Assert.Equal("mf1,mf1+1", Values("//Mainframe/NetworkName"));
            Assert.Equal("G,G_MergedGroup 1", Values("//Group/GroupName"));
            Assert.Equal("mf1,mf1+1", Values("//Recorder/MainframeNetworkName"));
            Assert.Equal(Bytes(10.0), Read("sideBySide.pnrf", Rec + "Administration/ContinuousDataInfo"));
            // Data of the second file sits under Mainframe 2, the storage named in its renamed
            // mainframe entry.
            Assert.Equal(Bytes(30.0), Read("sideBySide.pnrf", "Mainframe 2/Recorder A/Continuous Data/Segment 30"));
        }

        [Fact]
        public void WorkbenchSystemStorageIsCarriedOver()
        {
            string recording = Write("withSettings.pnrf", Xml(), 10.0, ("System/Settings/Settings.xml", Bytes(1), 0));
            // With xml null, Write leaves out RecordingInfo.xml, which makes this file a workbench
            // holding only System/Experiment.
            string workbench = Write("setup.vwb", null, 0, ("System/Experiment", Bytes(2), 0));

            RunMerge("withWorkbench.pnrf", false, recording, workbench);
            RunMerge("withoutWorkbench.pnrf", false, recording);

            Assert.Equal(Bytes(2), Read("withWorkbench.pnrf", "System/Experiment"));
            // When a workbench is given, the recording's own System/Settings stream is not carried
            // over; the next assertion shows that without a workbench it is kept.
            Assert.Null(Read("withWorkbench.pnrf", "System/Settings/Settings.xml"));
            Assert.Equal(Bytes(1), Read("withoutWorkbench.pnrf", "System/Settings/Settings.xml"));
            // RecordingInfo.xml still comes from the recording, not from the workbench.
            Assert.Equal(Xml(), ReadText("withWorkbench.pnrf", "System/RecordingInfo.xml"));
        }

        [Fact]
        public void AMergeSavedTwiceCarriesTheWorkbenchOverEachTime()
        {
            // Saving one merge object twice checks that the first SaveInto leaves its list of
            // inputs usable for the second.
            var merge = new PNRFMerge();
            merge.Add(Write("savedTwice.pnrf", Xml(), 10.0));
            merge.Add(Write("savedTwice.vwb", null, 0, ("System/Experiment", Bytes(2), 0)));

            foreach (string output in new[] { "firstSave.pnrf", "secondSave.pnrf" })
            {
                IMergeProgress progress = RunMerge(merge, output, false);
                Assert.Equal(ProgressState.Processing | ProgressState.Finished, progress.State);
                Assert.Equal(Bytes(2), Read(output, "System/Experiment"));
            }
        }

        [Fact]
        public void CancelledMergeDeletesTheOutput()
        {
            // The token is cancelled before SaveInto is called, so the merge meets the
            // cancellation from its very start.
            IMergeProgress progress = RunMerge("cancelled.pnrf", true, Write("toCancel.pnrf", Xml(), 10.0));

            // The expected state keeps Processing and Aborting set alongside Finished.
            Assert.Equal(ProgressState.Processing | ProgressState.Aborting | ProgressState.Finished, progress.State);
            Assert.False(File.Exists(Output("cancelled.pnrf")));
        }

        [Fact]
        public void UnreadableInputEndsWithError()
        {
            string broken = Output("broken.pnrf");
            string good = Write("good.pnrf", Xml(), 10.0);
            // Plain text in place of a compound file. It is added after the good input, so the
            // release check below covers an input added before the failing one.
            File.WriteAllText(broken, "no compound file");

            IMergeProgress progress = RunMerge("failed.pnrf", false, good, broken);

            Assert.Equal(ProgressState.Processing | ProgressState.Error | ProgressState.Finished, progress.State);
            Assert.False(string.IsNullOrEmpty(progress.Error));
            // The inputs are closed again and the unfinished output is gone.
            new FileStream(good, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            Assert.False(File.Exists(Output("failed.pnrf")));
        }

        [Fact]
        public void OnlyIdenticalRecordingInfoMakesOneSetupAndEqualStartTimesAreKept()
        {
            string a = Write("sameStartA.pnrf", Xml(), 10.0, (Rec + "Continuous Data/Segment A", Bytes(1), 0));
            string b = Write("sameStartB.pnrf", Xml(), 10.0, (Rec + "Continuous Data/Segment B", Bytes(2), 0));
            // Only a space before <Groups> differs, yet this file is expected under a separate
            // mainframe, so the comparison is on the exact text.
            string c = Write("otherText.pnrf", Xml().Replace("<Groups>", " <Groups>"), 10.0);

            RunMerge("grouping.pnrf", false, a, b, c);

            // Inputs a and b both start at 10, and both entries stay in the joined recorder's
            // ContinuousDataInfo.
            Assert.Equal(Bytes(10.0, 10.0), Read("grouping.pnrf", Rec + "Administration/ContinuousDataInfo"));
            // Segment B of the second file is present in the joined recorder, so an equal start
            // drops no data.
            Assert.Equal(Bytes(2), Read("grouping.pnrf", Rec + "Continuous Data/Segment B"));
            // The file with the altered text lands under Mainframe 2.
            Assert.Equal(Bytes(10.0), Read("grouping.pnrf", "Mainframe 2/Recorder A/Administration/ContinuousDataInfo"));
        }

        [Fact]
        public void AMainframeWithoutAStartLeavesTheOrderToTheOthers()
        {
            // Adds a second mainframe, stored as Mainframe 2, to the recording info of both files.
            string xml = Xml().Replace("</Mainframe></Mainframes>",
                "</Mainframe><Mainframe><Name>MF2</Name><NetworkName>mf2</NetworkName><StorageInfo><Storage>Mainframe 2</Storage></StorageInfo></Mainframe></Mainframes>");
            // This MainframeInfo lists no recorder, so Mainframe 2 offers no start time and the
            // order of the two files must come from Mainframe 1 alone.
            var idle = ("Mainframe 2/Administration/MainframeInfo.xml", Text("<MainframeInfo/>"), 0);
            string earlier = Write("idleEarlier.pnrf", xml, 10.0, idle);
            string later = Write("idleLater.pnrf", xml, 20.0, idle);

            RunMerge("idle.pnrf", false, earlier, later);

            Assert.Equal(Bytes(10.0, 20.0), Read("idle.pnrf", Rec + "Administration/ContinuousDataInfo"));
        }

        [Fact]
        public void BrokenRecordTailsAreLeftOut()
        {
            // The ten stray bytes after one 24-byte trigger are shorter than a record.
            string file = Write("brokenTails.pnrf", Xml(), 10.0,
                ("Mainframe 1/Administration/TriggerInfo", Trigger(1, 1).Concat(new byte[10]).ToArray(), 24),
                ("Mainframe 1/Administration/Timemarks", Mark(1).Concat(Bytes(1000, 0)).ToArray(), 0));

            RunMerge("tails.pnrf", false, file);

            // Only the one whole trigger record remains.
            Assert.Equal(Trigger(1, 1), Read("tails.pnrf", "Mainframe 1/Administration/TriggerInfo"));
            // The eight bytes of Bytes(1000, 0) after the mark are dropped as well, leaving only
            // Mark(1).
            Assert.Equal(Mark(1), Read("tails.pnrf", "Mainframe 1/Administration/Timemarks"));
        }
    }
}
