using System.Collections.Generic;
using RecordingInterface;

namespace Perception.ManagedExport.ExportFramework.Interfaces
{
    /// <summary>
    /// An export format that exports data sources between two times into a file, with its setup
    /// (file name, resampling, overwrite, auto number) kept as a setup string.
    /// </summary>
    public interface IExporterEx : IExporter
    {
        event CompletionChangedEventHandler CompletionChanged;

        event ProgressStatusChangedEventHandler ProgressStatusChanged;

        string FormattedFileName { get; set; }

        string OutputFileName { get; }

        bool OverwriteFiles { get; set; }

        int AutoNumberValue { get; set; }

        bool ShowStandardForm { get; set; }

        bool ResamplingEnabled { get; set; }

        ResampleMode ResampleMode { get; set; }

        double CustomResampleRate { get; set; }

        double SyncExportXStep { get; set; }

        bool ResampleAsync { get; set; }

        double AsyncExportXStep { get; set; }

        ExportStatus Status { get; }

        ExportResult Result { get; }

        void LoadSettings(string settings);

        void SaveSettings(out string settings);

        /// <summary>Keeps the current setup as the format's last used one.</summary>
        void SaveSettings();

        void Export(IRecording recording, IDataSrc[] dataSources, double xBegin, double xEnd, Dictionary<string, string> placeHolders);

        void Abort();
    }
}
