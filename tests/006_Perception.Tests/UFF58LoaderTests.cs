/*
 * Tests the UFF58 recording loader against small files built in a temporary form: which files it
 * accepts, what a loaded recording takes from the dataset headers, how ASCII and binary samples in
 * single and double precision are read, and how an ASCII block with no end line is handled. Header
 * builds a dataset header around the shared seven samples, starting at 0.5 s with 0.25 s between
 * samples. Samples reads a channel's whole first segment back as doubles, so the tests compare it
 * with the values written.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Perception.Recording.Loader.Base;
using RecordingInterface;
using Xunit;

namespace Perception.Recording.Loader.UFF58.Tests
{
    public class UFF58LoaderTests
    {
        private static readonly double[] s_Samples = { 1.5, -2, 3.25, 8, -4, 0.5, 7 };

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. It makes
        /// number formatting and parsing on the test thread use the invariant culture, whatever the
        /// machine's settings.
        /// </summary>
        public UFF58LoaderTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        private static byte[] Header(string marker, bool single, string name, string title = "Test", string record2 = "NONE", string date = "NONE") =>
            Uff.Header(marker, title, record2, date, single, s_Samples, 0.5, 0.25, name, "V");

        /// <summary>
        /// Asks for data over the widest span, takes segment 1 (segments count from 1) and reads
        /// all its samples as doubles.
        /// </summary>
        private static double[] Samples(IDataChannel channel)
        {
            channel.get_DataSource(DataSourceSelect.Active).Data(double.MinValue, double.MaxValue, out object data);
            IDataSegment segment = ((IDataSegments)data)[1];
            segment.Waveform(DataSourceResultType.dsrDouble, 1, segment.NumberOfSamples, 1, out object samples);
            return (double[])samples;
        }

        [Fact]
        public void OnlyUffAndUnvFilesStartingWithADataset58AreLoaded()
        {
            var loader = new UFF58RecordingLoader();
            byte[] dataset = Header("    58", true, "A");

            // The score is 50 for .uff and .unv files, whatever the extension's case, when the
            // first dataset after the "-1" line is a 58. It is 0 for another extension, for a
            // dataset of type 55, for an empty file and for a file with only the delimiter line.
            Assert.Equal(50, loader.CanLoadRecording(Uff.Write("a.uff", dataset)));
            Assert.Equal(50, loader.CanLoadRecording(Uff.Write("a.UNV", dataset)));
            Assert.Equal(0, loader.CanLoadRecording(Uff.Write("a.txt", dataset)));
            Assert.Equal(0, loader.CanLoadRecording(Uff.Write("b.uff", Uff.Text("    -1", "    55"))));
            Assert.Equal(0, loader.CanLoadRecording(Uff.Write("empty.uff")));
            Assert.Equal(0, loader.CanLoadRecording(Uff.Write("oneline.unv", Uff.Text("    -1"))));
            Assert.Equal("uff|unv", loader.Extension);
        }

        [Fact]
        public void ARecordingHasTheFileTitleRecordTextsTimeAChannelPerDatasetAndOneSweep()
        {
            string path = Uff.Write("Bench run.uff",
                Header("    58", true, "Force", "Shaker", "Run 4", "2024-01-15 10:30:05.25"), Uff.AsciiData(true, s_Samples),
                Header("    58", false, "Accel", "Shaker", "NONE  "), Uff.AsciiData(false, s_Samples));

            // A read handle that allows other readers stays open while loading, so the loader must
            // open the file in a way that works alongside it.
            IRecording recording;
            // Another program that reads the file doesn't keep it from loading.
            using (new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                recording = new UFF58RecordingLoader().LoadRecording(path);

            Assert.Equal("Bench run", recording.Title);
            Assert.Equal("Shaker", recording.Comment);
            recording.GetUTCTime(out int year, out int day, out double seconds);
            // The header date is local time. The expected UTC value subtracts the zone's standard
            // offset in whole hours, and the seconds keep the .25 fraction. For example, with an
            // offset of +1, 10:30:05.25 becomes 09:30:05.25, which is 34205.25 s of the day.
            DateTime utc = new DateTime(2024, 1, 15, 10, 30, 5).AddHours(-TimeZoneInfo.Local.BaseUtcOffset.Hours);
            Assert.Equal((utc.Year, utc.DayOfYear, utc.TimeOfDay.TotalSeconds + 0.25), (year, day, seconds));
            Assert.Equal(new[] { "Force", "Accel" }, new[] { recording.Channels[1].Name, recording.Channels[2].Name });
            IDataSrc source = recording.Channels[2].get_DataSource(DataSourceSelect.Active);
            Assert.Equal("V", source.YUnit);
            Assert.Equal(1, source.Sweeps.Count);
            // Seven samples 0.25 s apart, starting at 0.5, end at 0.5 + 7 × 0.25 = 2.25.
            Assert.Equal((0.5, 0.5 + 7 * 0.25), (source.Sweeps.StartTime, source.Sweeps.EndTime));
            source.Data(double.MinValue, double.MaxValue, out object data);
            double from = 0, to = 0;
            ((IDataSegments)data)[1].DisplayRange(ref from, ref to);
            // The samples run from -4 to 8, a span of 12. The display range adds 10% of that span
            // (1.2) at each end, top first: 9.2 down to -5.2.
            Assert.Equal((8 + 1.2, -4 - 1.2), (from, to), new ToleranceComparer());
        }

        [Fact]
        public void WithoutADateTheRecordingTakesTheFileCreationTime()
        {
            string path = Uff.Write("undated.uff", Header("    58", true, "A"), Uff.AsciiData(true, s_Samples));

            new UFF58RecordingLoader().LoadRecording(path).GetUTCTime(out int year, out int day, out double seconds);

            // The creation time is converted the same way. Only the year and day are compared,
            // since the time of day depends on when the file was written, and the seconds need
            // only be a number.
            DateTime created = System.IO.File.GetCreationTime(path).AddHours(-TimeZoneInfo.Local.BaseUtcOffset.Hours);
            Assert.Equal((created.Year, created.DayOfYear), (year, day));
            Assert.False(double.IsNaN(seconds));
        }

        [Fact]
        public void AsciiAndBinarySamplesOfSingleAndDoublePrecisionAreRead()
        {
            // One channel per combination: ASCII single, ASCII double, binary single and binary
            // double. Binary datasets are marked by the longer "58b" header line.
            string path = Uff.Write("mixed.unv",
                Header("    58", true, "S"), Uff.AsciiData(true, s_Samples),
                Header("    58", false, "D"), Uff.AsciiData(false, s_Samples),
                Header("    58b     1     2        11", true, "BS"), Uff.BinaryData(true, s_Samples),
                Header("    58b     1     2        11", false, "BD"), Uff.BinaryData(false, s_Samples));

            IRecording recording = new UFF58RecordingLoader().LoadRecording(path);

            Assert.Equal(4, recording.Channels.Count);
            for (int i = 1; i <= 4; i++)
                Assert.Equal(s_Samples, Samples(recording.Channels[i]));
            ((DataChannel)recording.Channels[3]).Waveform(null, 6, 5, out object tail);
            Assert.Equal(new[] { 0.5, 7 }, (double[])tail);

            // A dataset shorter than the last one gives its own samples.
            double[] shorter = { 4, 5, 6 };
            // A 3-sample dataset followed by a 7-sample one. Channel 1 must hold exactly its own
            // three values.
            path = Uff.Write("shorter.uff", Uff.Header("    58", "Test", "NONE", "NONE", true, shorter, 0.5, 0.25, "Short", "V"), Uff.AsciiData(true, shorter),
                Header("    58", true, "Long"), Uff.AsciiData(true, s_Samples));
            Assert.Equal(shorter, Samples(new UFF58RecordingLoader().LoadRecording(path).Channels[1]));
        }

        [Fact]
        public async Task AnAsciiBlockWithoutItsEndLineEndsAtTheEndOfTheFile()
        {
            // The "closed: false" argument leaves out the line that ends the ASCII data block.
            string path = Uff.Write("open.uff", Header("    58", true, "A"), Uff.AsciiData(true, s_Samples, closed: false));

            Task<double[]> load = Task.Run(() => Samples(new UFF58RecordingLoader().LoadRecording(path).Channels[1]));

            // Running the load on its own task with a 20 s limit turns a load that never returns
            // into a failure instead of a hung test run.
            Assert.Same(load, await Task.WhenAny(load, Task.Delay(TimeSpan.FromSeconds(20))));
            Assert.Equal(s_Samples, await load);
        }

        /// <summary>
        /// Compares both items within 1e-9, which allows for rounding in the display-range
        /// arithmetic. GetHashCode returns 0 for every pair, so equality is decided only by Equals.
        /// </summary>
        private class ToleranceComparer : System.Collections.Generic.IEqualityComparer<(double, double)>
        {
            public bool Equals((double, double) x, (double, double) y) => Math.Abs(x.Item1 - y.Item1) < 1e-9 && Math.Abs(x.Item2 - y.Item2) < 1e-9;
            public int GetHashCode((double, double) obj) => 0;
        }
    }
}
