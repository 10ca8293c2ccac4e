/*
 * Holds the export choices in static fields, so every instance reads and writes the same values
 * and a new callback sees what an earlier one kept, until the process ends. It serves both the
 * plain choices and the resampling choices; the resampling ones are not part of
 * IExportSerializationCallback.
 */
using System.Collections.Generic;
using Perception.ManagedExport.ExportFramework.Enums;

namespace Perception.ManagedExport.ExportFramework.Interfaces
{
    /// <summary>
    /// The choices of File > Export recording, kept for the program's run (ASCII, the complete
    /// recording, all its channels by default).
    /// </summary>
    public class ExportSerializationCallback : IExportSerializationCallback, IExportResampleSerializationCallback
    {
        private static string s_Format = "ASCII";
        /// <summary>
        /// An empty setup makes ExportDialog.Setup keep the exporter's own stored settings.
        /// </summary>
        private static string s_Setup = string.Empty;
        private static ExportPartStyle s_PartStyle = ExportPartStyle.CompleteRecording;
        private static ExportChannelsStyle s_ChannelsStyle = ExportChannelsStyle.AllChannelsOnTheActiveRecording;
        private static IReadOnlyCollection<string> s_Channels = new List<string>();
        private static ExportResampleStyle s_SyncStyle = ExportResampleStyle.Default;
        /// <summary>
        /// Both resampling rates start at 20000, the same value as AsciiExporter's custom rate.
        /// </summary>
        private static double s_SyncRate = 20000;
        private static ExportResampleAsyncStyle s_AsyncStyle = ExportResampleAsyncStyle.Forward;
        private static double s_AsyncRate = 20000;

        public string SelectedExportFormat { get { return s_Format; } set { s_Format = value; } }
        public string SelectedExportSetup { get { return s_Setup; } set { s_Setup = value; } }
        public ExportPartStyle PartStyle { get { return s_PartStyle; } set { s_PartStyle = value; } }
        public ExportChannelsStyle ChannelsStyle { get { return s_ChannelsStyle; } set { s_ChannelsStyle = value; } }
        public IReadOnlyCollection<string> SelectedChannels { get { return s_Channels; } set { s_Channels = value; } }
        public ExportResampleStyle SyncResampleStyle { get { return s_SyncStyle; } set { s_SyncStyle = value; } }
        public double SyncResampleCustomRate { get { return s_SyncRate; } set { s_SyncRate = value; } }
        public ExportResampleAsyncStyle AsyncResampleStyle { get { return s_AsyncStyle; } set { s_AsyncStyle = value; } }
        public double AsyncResampleCustomRate { get { return s_AsyncRate; } set { s_AsyncRate = value; } }
    }
}
