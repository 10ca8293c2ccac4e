/*
 * Checks the ASCII exporter by exporting two synthetic ramp sources into a temporary folder and
 * reading the text file back. The file name is a placeholder pattern that the exporter fills from
 * the dictionary given to Export. The test checks the result, status, output name, sample-rate
 * line, columns and final progress. A second export to the same name with overwriting off must
 * fail, and an unknown format name must give no exporter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Perception.ManagedExport.ExportFramework.Helpers;
using Perception.ManagedExport.ExportFramework.Interfaces;
using RecordingInterface;
using Xunit;

namespace Perception.Tests
{
    /// <summary>Export (File > Export recording and the export script action): the ASCII format writes the sources between two times, after the Perception text header.</summary>
    public sealed class ExportTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "Perception.Tests.Export." + Guid.NewGuid().ToString("N"));

        /// <summary>A data source of one segment: value = 10 * time, sampled every 0.5 s from 0 to 2 s.</summary>
        private sealed class Ramp : IDataSrc, IDataSegments, IDataSegment
        {
            public Ramp(string name) { Name = name; }
            public string Name { get; }
            /// <summary>
            /// Ignores the requested times and always hands back itself as the segment collection.
            /// </summary>
            public void Data(double StartTime, double EndTime, out object Data) { Data = this; }
            public object GetValueAtTime(double Time) { return 10 * Time; }
            public int Count => 1;
            /// <summary>
            /// Indexing is one-based: 1 gives the only segment, and any other index gives null.
            /// </summary>
            public IDataSegment this[int Index] => Index == 1 ? this : null;
            public IEnumerator GetEnumerator() { yield return this; }
            /// <summary>
            /// Five samples at 0, 0.5, 1, 1.5 and 2 s, with values 0 to 20.
            /// </summary>
            public int NumberOfSamples => 5;
            public double SampleInterval => 0.5;
            public double StartTime => 0;
            public double EndTime => 2;
            public DataSourceDataType DataType => default(DataSourceDataType);
            public IProperties Properties => null;
            public DataSourceStatus Status => default(DataSourceStatus);
            public IDataSweeps Sweeps => null;
            public DataSourceTimeInfo TimeInfo => default(DataSourceTimeInfo);
            public object Value => null;
            public string XUnit => "s";
            public string YUnit => "V";
            public SegmentRelation RelationToPrevious => default(SegmentRelation);
            public void GetUTCTime(out int Year, out int YearDay, out double Time, out bool Valid) { Year = YearDay = 0; Time = 0; Valid = false; }
            /// <summary>
            /// Reads by sample index are not supported; values come only through GetValueAtTime.
            /// </summary>
            public void Waveform(DataSourceResultType ResultType, int FirstSample, int ResultCount, int Reduction, out object Data) { throw new NotSupportedException(); }
            public void WaveformWithTimes(DataSourceResultType ResultType, int FirstSample, int ResultCount, int Reduction, out object Data, out object Times) { throw new NotSupportedException(); }
            public void DisplayRange(ref double DisplayFrom, ref double DisplayTo) { }
            public void XRange(ref double XStart, ref double XEnd, ref double SampleInterval, ref int Samples) { }
        }

        public ExportTests() { Directory.CreateDirectory(m_Folder); }

        public void Dispose() { Directory.Delete(m_Folder, true); }

        [Fact]
        public void Ascii_WritesTimeAndSourceColumnsBetweenTheTimes_WithTheRecordingsNameForItsPlaceholder()
        {
            var exporter = (IExporterEx)ExportFactory.Create(ExportToHelper.CreateExportFormatName("ASCII Export"));
            // The path holds placeholders, not real folders; Export replaces them from the
            // dictionary.
            exporter.FormattedFileName = Path.Combine(PlaceHolders.RECORDING_STORAGE_LOCATION, PlaceHolders.RECORDING_NAME);
            exporter.OverwriteFiles = false;
            var completion = new List<int>();
            // Records every progress percentage the exporter reports, in order.
            exporter.CompletionChanged += completion.Add;
            var placeHolders = new Dictionary<string, string> { { PlaceHolders.RECORDING_STORAGE_LOCATION, m_Folder }, { PlaceHolders.RECORDING_NAME, "run1" } };

            // Exports only 0.5 to 1.5 s of the two ramps.
            exporter.Export(null, new IDataSrc[] { new Ramp("A"), new Ramp("B") }, 0.5, 1.5, placeHolders);

            Assert.True(exporter.Result.Success, exporter.Result.LocalDescription);
            Assert.Equal(ExportStatus.Finished, exporter.Status);
            // The recording name from the dictionary becomes the file name, and the format adds
            // ".txt".
            Assert.Equal(Path.Combine(m_Folder, "run1.txt"), exporter.OutputFileName);
            string[] lines = File.ReadAllLines(exporter.OutputFileName);
            // One sample every 0.5 s gives 2 Hz.
            Assert.Equal("Sample rate: 2 Hz", lines[2]);
            // After the six header lines come the name row, the unit row and three samples, each
            // value being 10 times its time.
            Assert.Equal(new[] { "Time\tA\tB", "s\tV\tV", "0.5\t5\t5", "1\t10\t10", "1.5\t15\t15" }, lines.Skip(6));
            Assert.Equal(100, completion[completion.Count - 1]);

            // Without overwrite an existing file is refused; an unknown format has no exporter.
            exporter.Export(null, new IDataSrc[] { new Ramp("A") }, 0, 2, placeHolders);
            Assert.False(exporter.Result.Success);
            Assert.Equal(ExportStatus.Error, exporter.Status);
            Assert.Null(ExportFactory.Create("Unknown"));
        }
    }
}
