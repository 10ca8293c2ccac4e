// Stand-in for the recording contracts of the native recording type library (RecordingInterface):
// a recording with its recorders and channels, the experiment view of a recording, and the loader
// contract that recording-loader plug-ins implement. Collections are 1-based.
using System.Collections;

namespace RecordingInterface
{
    public interface IRecording
    {
        string Filename { get; }
        string Title { get; }
        string Comment { get; }
        string PreferredDisplayLayout { get; }
        void GetUTCTime(out int Year, out int YearDay, out double Seconds);
        IDataRecorders Recorders { get; }
        IDataChannels Channels { get; }
    }

    public interface IDataRecorders : IEnumerable
    {
        int Count { get; }
        IDataRecorder this[int Index] { get; }
    }

    public interface IDataRecorder
    {
        string Name { get; }
        IDataChannels Channels { get; }
    }

    public interface IDataChannels : IEnumerable
    {
        int Count { get; }
        IDataChannel this[int Index] { get; }
    }

    public interface IDataChannel
    {
        string Name { get; }
        IDataSrc get_DataSource(DataSourceSelect Select);
    }

    /// <summary>A recording that is an experiment: it has storages and can be saved.</summary>
    public interface IExperiment
    {
        void GetStorages(out object Root, out object System);
        bool CanSave { get; }
    }

    /// <summary>The contract of a recording-loader plug-in.</summary>
    public interface IRecordingLoader
    {
        int CanLoadRecording(string Name);
        string Description { get; }
        string Extension { get; }
        IRecording LoadRecording(string Name);
    }

    /// <summary>A save of a recording into a file, running in the background.</summary>
    public interface ISaveRecording
    {
        /// <summary>Total and Done are in the same unit (samples); the hours and minutes are the estimated rest.</summary>
        void GetProgress(out SaveStatus Status, out double Total, out double Done, out int RemainingHours, out int RemainingMinutes);
        void Abort();
    }

    /// <summary>A part of a recording to save: a time area or one sweep (1-based).</summary>
    public interface ISaveSegment
    {
        double AreaStartTime { get; set; }
        double AreaEndTime { get; set; }
        int SweepNumber { get; set; }
    }
}
