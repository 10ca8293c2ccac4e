/*
 * Writes small ASCII files in several header layouts, loads them with ASCIIRecordingLoader, and
 * reads back channel names and units, the time base, the samples and the recording's time and
 * text. The helpers Load, Names, Samples and TimeBase go through the recording interfaces as any
 * caller would. Each helper reads the first segment of a channel's active data source. Channels
 * and segments are indexed from 1.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Perception.Recording.Loader.Base;
using RecordingInterface;
using Xunit;

namespace Perception.Recording.Loader.ASCII.Tests
{
    public class ASCIILoaderTests
    {
        /// <summary>
        /// A single folder per test run holds every file written, and the GUID keeps separate runs
        /// from sharing it.
        /// </summary>
        private static readonly string s_Folder = Path.Combine(Path.GetTempPath(), "ASCIILoaderTests", Guid.NewGuid().ToString("N"));

        public ASCIILoaderTests()
        {
            // xUnit creates a fresh instance for each test, so every test runs with the invariant
            // culture and '.' as the decimal point.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// The file name matters, because the loader chooses by extension.
        /// </summary>
        private static IRecording Load(string name, params string[] lines)
        {
            Directory.CreateDirectory(s_Folder);
            string path = Path.Combine(s_Folder, name);
            File.WriteAllLines(path, lines);
            return new ASCIIRecordingLoader().LoadRecording(path);
        }

        /// <summary>Lines "x;y1;y2..." of count samples: x from x0 in steps, each column a function of the index.</summary>
        private static string[] Data(int count, double x0, double step, string separator, params Func<int, double>[] columns) =>
            Enumerable.Range(0, count).Select(i => string.Join(separator,
                new[] { x0 + i * step }.Concat(columns.Select(c => c(i))).Select(v => v.ToString(CultureInfo.InvariantCulture)))).ToArray();

        /// <summary>
        /// Each channel is rendered as "Name[unit]", taking the unit from its active source's
        /// YUnit, for channels 1 to Count.
        /// </summary>
        private static string[] Names(IRecording recording) =>
            Enumerable.Range(1, recording.Channels.Count).Select(i => recording.Channels[i].Name + "[" + recording.Channels[i].get_DataSource(DataSourceSelect.Active).YUnit + "]").ToArray();

        /// <summary>
        /// The method asks for all data between double.MinValue and double.MaxValue, then reads the
        /// whole first segment as doubles.
        /// </summary>
        private static double[] Samples(IDataChannel channel)
        {
            channel.get_DataSource(DataSourceSelect.Active).Data(double.MinValue, double.MaxValue, out object data);
            IDataSegment segment = ((IDataSegments)data)[1];
            segment.Waveform(DataSourceResultType.dsrDouble, 1, segment.NumberOfSamples, 1, out object samples);
            return (double[])samples;
        }

        /// <summary>
        /// Start time and interval are rounded to 9 decimals so that floating error does not break
        /// equality, and they are returned with the sample count.
        /// </summary>
        private static (double, double, double) TimeBase(IDataChannel channel)
        {
            IDataSrc source = channel.get_DataSource(DataSourceSelect.Active);
            IDataSweep sweep = source.Sweeps[1];
            source.Data(double.MinValue, double.MaxValue, out object data);
            return (Math.Round(sweep.StartTime, 9), Math.Round(((IDataSegments)data)[1].SampleInterval, 9), ((IDataSegments)data)[1].NumberOfSamples);
        }

        /// <summary>
        /// Local time is shifted to UTC by the whole hours of the local standard offset only;
        /// daylight saving is not applied.
        /// </summary>
        private static DateTime Utc(int year, int month, int day, int hour, int minute, int second) =>
            new DateTime(year, month, day, hour, minute, second).AddHours(-TimeZoneInfo.Local.BaseUtcOffset.Hours);

        [Fact]
        public void TxtAndAscFilesAreLoadedAndTwelveNumericLinesHaveNoHeader()
        {
            var loader = new ASCIIRecordingLoader();
            // .txt and .ASC, in either case, score 50, while .csv or no extension scores 0.
            Assert.Equal(new[] { 50, 50, 0, 0 }, new[] { "a.txt", "a.ASC", "a.csv", "a" }.Select(loader.CanLoadRecording));
            Assert.Equal("txt|asc", loader.Extension);

            // With 12 numeric lines and no header, the channels get the default names U1 and U2
            // with unit V, and the first column gives a start of 0 and an interval of 0.5.
            IRecording recording = Load("plain.txt", Data(12, 0, 0.5, "\t", i => i, i => -i));

            Assert.Equal(new[] { "U1[V]", "U2[V]" }, Names(recording));
            Assert.Equal((0, 0.5, 12), TimeBase(recording.Channels[1]));
            Assert.Equal(Enumerable.Range(0, 12).Select(i => -(double)i), Samples(recording.Channels[2]));
        }

        [Fact]
        public void APerceptionFileGivesItsTimeTitleNamesUnitsAndCommaDecimals()
        {
            // "Time: 2020 15 10:30:05.5" means year 2020, day 15, and 10·3600 + 30·60 + 5.5 =
            // 37805.5 seconds.
            string[] header = { "Path: C:\\Data\\bench.pnrf", "Created: today", "Sample rate: 1000", "Time: 2020 15 10:30:05.5", "Title: Bench", "Order: 1;2", "Time;Voltage;Current", "s;V;A" };
            // Decimals are written with commas, for example "1,001;0,5;0".
            string[] data = Data(12, 1, 0.001, ";", i => i + 0.5, i => 2 * i).Select(l => l.Replace('.', ',')).ToArray();

            IRecording recording = Load("Bench.txt", header.Concat(data).ToArray());

            // The title "Bench" is also used as the comment.
            Assert.Equal(("Bench", "Bench"), (recording.Title, recording.Comment));
            recording.GetUTCTime(out int year, out int day, out double seconds);
            Assert.Equal((2020, 15, 37805.5), (year, day, seconds));
            Assert.Equal(new[] { "Voltage[V]", "Current[A]" }, Names(recording));
            // The x column starts at 1 and steps by 0.001.
            Assert.Equal((1, 0.001, 12), TimeBase(recording.Channels[2]));
            Assert.Equal(Enumerable.Range(0, 12).Select(i => i + 0.5), Samples(recording.Channels[1]));
            ((DataChannel)recording.Channels[2]).Waveform(null, 11, 5, out object tail);
            // Start 11 is the eleventh sample (i = 10), and the count of 5 runs past the end, so
            // only the values 20 and 22 come back.
            Assert.Equal(new[] { 20.0, 22 }, (double[])tail);
            recording.Channels[2].get_DataSource(DataSourceSelect.Active).Data(double.MinValue, double.MaxValue, out object segments);
            double from = 0, to = 0;
            ((IDataSegments)segments)[1].DisplayRange(ref from, ref to);
            // Current spans 0 to 22, and a margin of 10% of 22 (2.2) gives an upper bound of 24.2
            // in from and a lower bound of -2.2 in to.
            Assert.Equal((24.2, -2.2), (Math.Round(from, 9), Math.Round(to, 9)));
        }

        [Fact]
        public void ATdg12FileScalesEachColumnAndReadsItsSampleCount()
        {
            string[] header = { "12", ";", "14", "2020-01-15", "10:30:05", "-", "Signal", "1;2;0,5", "s;V;A", "Time;U1;I1", "FW 1.0", "TDG 3" };

            IRecording recording = Load("tdg12.asc", header.Concat(Data(16, 0, 0.01, ";", i => i, i => 10)).ToArray());

            Assert.Equal("Signal", recording.Comment);
            recording.GetUTCTime(out int year, out int day, out double seconds);
            DateTime utc = Utc(2020, 1, 15, 10, 30, 5);
            // The file's time is taken as local time, so the expected value is passed through Utc.
            Assert.Equal((utc.Year, utc.DayOfYear, utc.TimeOfDay.TotalSeconds), (year, day, seconds));
            Assert.Equal(new[] { "U1[V]", "I1[A]" }, Names(recording));
            Assert.Equal((0, 0.01, 14), TimeBase(recording.Channels[1]));
            Assert.Equal(Enumerable.Range(0, 14).Select(i => 2.0 * i), Samples(recording.Channels[1]));
            Assert.Equal(Enumerable.Repeat(5.0, 14), Samples(recording.Channels[2]));
        }

        [Fact]
        public void ATdg5FileTakesItsSeparatorFromLineTwoAndNamesFromTheUnits()
        {
            string[] header = { "5", "\t", "12", "1\t1\t1", "s\tA\tV" };

            IRecording recording = Load("tdg5.txt", header.Concat(Data(12, 0, 0.1, "\t", i => i, i => -i)).ToArray());

            Assert.Equal(new[] { "I[A]", "U[V]" }, Names(recording));
            Assert.Equal(Enumerable.Range(0, 12).Select(i => -(double)i), Samples(recording.Channels[2]));
        }

        [Fact]
        public void ATdgVersionFileReadsTheSampleCountOfItsBitsLine()
        {
            // "12samples" on the bits line limits the channel to 12 of the 15 lines written, and
            // with no units line the name is U with an empty unit.
            string[] header = { "TDG Version 2.1", "Export", "2020-01-15 10:30", "0x0004 000c; 24bits 12samples 1 segments" };

            IRecording recording = Load("tdgv.txt", header.Concat(Data(15, 0, 0.5, "\t", i => i)).ToArray());

            Assert.Equal(new[] { "U[]" }, Names(recording));
            Assert.Equal((0, 0.5, 12), TimeBase(recording.Channels[1]));
        }

        [Fact]
        public void ACatmanFileKeepsTheColumnsOfTheFirstRateWhereverItsHeaderEnds()
        {
            // The rate line gives 0.001 to Time and Strain, so only Strain is kept, and the extra
            // line and the blank line after it still count as header.
            string[] header = { "catman ASCII export", "Comment", "2020-01-15", "10:30:05", "Version:2", "Separator:59", "Samples:12", "Resolution",
                "Time;Force;Strain;Temp", "s;N;um/m;C", "-", "-", "-", "0.001;0.002;0.001;0.002", "Extra header line", "" };

            IRecording recording = Load("catman.txt", header.Concat(Data(12, 0, 0.001, ";", i => 100 + i, i => i, i => 20)).ToArray());

            Assert.Equal(new[] { "Strain[um/m]" }, Names(recording));
            Assert.Equal((0, 0.001, 12), TimeBase(recording.Channels[1]));
            // The Strain column carries the values i.
            Assert.Equal(Enumerable.Range(0, 12).Select(i => (double)i), Samples(recording.Channels[1]));
        }
    }
}
