/*
 * Writes the chosen data sources into one text file and reports progress and status through
 * events. Export resolves the file name from the placeholders and scans every source's segments
 * for the common time range and the finest sample interval. It then picks the step, writes the
 * header, and writes one line per step by asking each source for its value at that time. Settings
 * travel as name=value lines: LoadSettings and SaveSettings(out) convert them, the parameterless
 * SaveSettings stores them for the format, and the constructor reads them back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using Perception.ManagedExport.ExportFramework.Interfaces;
using RecordingInterface;

namespace Perception.ManagedExport.ExportFramework
{
    /// <summary>
    /// The ASCII export format: a tab-separated text file in the Perception text layout that the
    /// text-recording loader reads: eight header lines (file, created, sample rate, start time as
    /// year, day of the year and UTC time of day, title, channel order, names, units), then a time
    /// column and one column per data source, one line per time step between the export's begin and
    /// end. Without resampling the step is the smallest sample interval of the sources; with it, the
    /// synchronous export step.
    /// </summary>
    public class AsciiExporter : IExporterEx
    {
        /// <summary>Registry key under which each format keeps its current setup (value "Setup").</summary>
        public const string REG_EXPORT = @"Software\SELDAVIK\Perception\Export\";

        /// <summary>
        /// Abort sets this, possibly from another thread, and the export reads it once per output
        /// line. Being volatile, the loop sees the change.
        /// </summary>
        private volatile bool m_Abort;

        public AsciiExporter()
        {
            // Default name before any stored setup is applied: the recording's folder and name
            // placeholders plus ".txt". Export fills these in.
            FormattedFileName = Path.Combine(PlaceHolders.RECORDING_STORAGE_LOCATION, PlaceHolders.RECORDING_NAME + Extension);
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_EXPORT + FormatName))
            {
                // A missing key or value leaves the defaults in place; a stored setup overrides
                // them.
                string stored = key?.GetValue("Setup") as string;
                if (!string.IsNullOrEmpty(stored)) LoadSettings(stored);
            }
        }

        public event CompletionChangedEventHandler CompletionChanged;
        public event ProgressStatusChangedEventHandler ProgressStatusChanged;

        public string FormatName { get { return "ASCII"; } }
        public string Extension { get { return ".txt"; } }
        public string FormattedFileName { get; set; }
        public string OutputFileName { get; private set; }
        public bool OverwriteFiles { get; set; }
        public int AutoNumberValue { get; set; } = 1;
        public bool ShowStandardForm { get; set; }
        public bool ResamplingEnabled { get; set; }
        public ResampleMode ResampleMode { get; set; }
        public double CustomResampleRate { get; set; } = 20000;
        public double SyncExportXStep { get; set; }
        public bool ResampleAsync { get; set; }
        public double AsyncExportXStep { get; set; }
        public ExportStatus Status { get; private set; }
        public ExportResult Result { get; private set; } = new ExportResult(false, string.Empty);

        public void LoadSettings(string settings)
        {
            // Each line is split at its first '=', so a value may itself contain '='. Lines with
            // no name and unknown names are skipped. A value that doesn't parse throws, and that
            // exception also escapes the constructor.
            foreach (string line in (settings ?? string.Empty).Split('\n'))
            {
                int eq = line.IndexOf('=');
                if (eq <= 0) continue;
                string name = line.Substring(0, eq), value = line.Substring(eq + 1);
                switch (name)
                {
                    case "FileName": FormattedFileName = value; break;
                    case "Overwrite": OverwriteFiles = bool.Parse(value); break;
                    case "AutoNumber": AutoNumberValue = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "ResampleMode": ResampleMode = (ResampleMode)Enum.Parse(typeof(ResampleMode), value); break;
                    case "CustomRate": CustomResampleRate = double.Parse(value, CultureInfo.InvariantCulture); break;
                }
            }
        }

        public void SaveSettings(out string settings)
        {
            // Numbers use the invariant culture and the rate uses "R", so LoadSettings reads back
            // the same values on any locale. Booleans become True/False and the mode its enum
            // name, and the parse calls accept both.
            settings = string.Join("\n", new[]
            {
                "FileName=" + FormattedFileName, "Overwrite=" + OverwriteFiles, "AutoNumber=" + AutoNumberValue.ToString(CultureInfo.InvariantCulture),
                "ResampleMode=" + ResampleMode, "CustomRate=" + CustomResampleRate.ToString("R", CultureInfo.InvariantCulture),
            });
        }

        public void SaveSettings()
        {
            string settings;
            SaveSettings(out settings);
            // Stored under the format's own subkey as the Setup value, which the constructor reads
            // back.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_EXPORT + FormatName))
                key.SetValue("Setup", settings);
        }

        public void Abort()
        {
            m_Abort = true;
        }

        public void Export(IRecording recording, IDataSrc[] dataSources, double xBegin, double xEnd, Dictionary<string, string> placeHolders)
        {
            // Cleared for each run, so an abort of an earlier export doesn't stop this one.
            m_Abort = false;
            SetStatus(ExportStatus.Running);
            try
            {
                // Null entries are dropped. If no sources remain, the run ends with an error
                // result before any file is touched.
                IDataSrc[] sources = (dataSources ?? new IDataSrc[0]).Where(s => s != null).ToArray();
                if (sources.Length == 0) { Finish(ExportStatus.Error, false, "No data to export."); return; }

                string file = FormattedFileName ?? string.Empty;
                // Each placeholder key is replaced literally by its value. A name still without an
                // extension gets ".txt", so "Run1" becomes "Run1.txt".
                if (placeHolders != null)
                    foreach (KeyValuePair<string, string> pair in placeHolders) file = file.Replace(pair.Key, pair.Value ?? string.Empty);
                if (!Path.HasExtension(file)) file += Extension;
                // An existing file is replaced only when OverwriteFiles is set.
                if (File.Exists(file) && !OverwriteFiles) { Finish(ExportStatus.Error, false, "The file exists: " + file); return; }
                OutputFileName = file;

                // begin and end collect the earliest start and the latest end of all segments, and
                // interval the smallest positive sample interval. Sources whose data isn't
                // segmented add nothing.
                double begin = double.MaxValue, end = double.MinValue, interval = double.MaxValue;
                foreach (IDataSrc source in sources)
                {
                    object data;
                    source.Data(xBegin, xEnd, out data);
                    IDataSegments segments = data as IDataSegments;
                    if (segments == null) continue;
                    foreach (IDataSegment segment in segments)
                    {
                        begin = Math.Min(begin, segment.StartTime);
                        end = Math.Max(end, segment.EndTime);
                        if (segment.SampleInterval > 0) interval = Math.Min(interval, segment.SampleInterval);
                    }
                }
                // If begin is still above end, no segment was seen at all.
                if (begin > end) { Finish(ExportStatus.Error, false, "No data to export."); return; }
                // The span is then cut to the requested range. If the data lies outside that
                // range, end falls below begin, count comes out zero or negative, and only the
                // header is written.
                begin = Math.Max(begin, xBegin);
                end = Math.Min(end, xEnd);
                double step = ResamplingEnabled ? SyncExportXStep : interval;
                // If resampling gives no usable step (zero, negative, NaN or infinite), the finest
                // interval is used instead. If no positive interval was found either, the step is
                // 1.
                if (!(step > 0) || double.IsInfinity(step) || step == double.MaxValue) step = interval == double.MaxValue ? 1 : interval;
                // Both ends are included. With begin 0, end 1 and step 0.25, floor(4 + 1e-9) + 1
                // gives 5 lines at 0, 0.25, 0.5, 0.75 and 1. The 1e-9 keeps a quotient such as
                // 3.9999999999 from losing the last step.
                long count = (long)Math.Floor((end - begin) / step + 1e-9) + 1;

                // The full path yields a folder even for a bare file name, whose own folder part
                // is empty.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
                using (StreamWriter writer = new StreamWriter(file, false, new UTF8Encoding(false)))
                {
                    WriteHeader(writer, recording, sources, Path.GetFullPath(file), step);
                    int lastPercent = -1;
                    for (long i = 0; i < count; i++)
                    {
                        // An abort keeps the lines written so far in the file, and the using block
                        // still closes the writer.
                        if (m_Abort) { Finish(ExportStatus.Aborted, false, "The export was aborted."); return; }
                        double time = begin + i * step;
                        StringBuilder line = new StringBuilder(time.ToString("G9", CultureInfo.InvariantCulture));
                        foreach (IDataSrc source in sources)
                        {
                            // A source with no value at that time gives an empty cell, so every
                            // line keeps one tab per source.
                            object value = source.GetValueAtTime(time);
                            line.Append('\t').Append(value == null ? string.Empty : Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("G9", CultureInfo.InvariantCulture));
                        }
                        writer.WriteLine(line.ToString());
                        // Percent uses integer division. For 1000 lines the events report 0, 1, …
                        // 100, each once, so there are at most 101 events whatever the line count.
                        int percent = (int)(100 * (i + 1) / count);
                        if (percent != lastPercent) { lastPercent = percent; CompletionChanged?.Invoke(percent); }
                    }
                }
                Finish(ExportStatus.Finished, true, OutputFileName);
            }
            catch (Exception e)
            {
                // Any failure, including I/O and parse errors, ends as an error result that
                // carries the exception's message.
                Finish(ExportStatus.Error, false, e.Message);
            }
        }

        /// <summary>
        /// The start time is the sources' (the recording's) UTC time; without one, the time of the
        /// export, as the loader takes a file's creation time.
        /// </summary>
        private static void WriteHeader(StreamWriter writer, IRecording recording, IDataSrc[] sources, string file, double step)
        {
            int year, day;
            double seconds;
            bool valid;
            // The first source's UTC start stands for all sources.
            sources[0].GetUTCTime(out year, out day, out seconds, out valid);
            if (!valid)
            {
                DateTime now = DateTime.UtcNow;
                year = now.Year;
                day = now.DayOfYear;
                seconds = now.TimeOfDay.TotalSeconds;
            }
            CultureInfo invariant = CultureInfo.InvariantCulture;
            writer.WriteLine("File: " + file);
            writer.WriteLine("Created: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", invariant));
            // The sample rate is the step's reciprocal: a step of 0.0001 writes 10000 Hz.
            writer.WriteLine("Sample rate: " + (1 / step).ToString("G9", invariant) + " Hz");
            // The seconds of the day are split into hours, minutes and seconds, so 3725.5 writes
            // "01:02:05.5".
            writer.WriteLine(string.Format(invariant, "Start time: {0} {1} {2:00}:{3:00}:{4:00.#########}", year, day, (int)(seconds / 3600), (int)(seconds % 3600 / 60), seconds % 60));
            writer.WriteLine("Title: " + (recording != null ? recording.Title : Path.GetFileNameWithoutExtension(file)));
            writer.WriteLine("Channel order:\t" + string.Join("\t", Enumerable.Range(1, sources.Length)));
            writer.WriteLine("Time\t" + string.Join("\t", sources.Select(s => s.Name)));
            // The time column's unit is the first source's X unit.
            writer.WriteLine(sources[0].XUnit + "\t" + string.Join("\t", sources.Select(s => s.YUnit)));
        }

        private void Finish(ExportStatus status, bool success, string text)
        {
            // Result is set before the status event, so the event's handlers already see the
            // outcome.
            Result = new ExportResult(success, text);
            SetStatus(status);
        }

        private void SetStatus(ExportStatus status)
        {
            Status = status;
            ProgressStatusChanged?.Invoke(status);
        }
    }
}
