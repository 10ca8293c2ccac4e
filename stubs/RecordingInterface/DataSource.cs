// Stand-in for the data-source contracts of the native recording type library (RecordingInterface):
// a data source with its sweeps, segments and properties, its events and its live subscriptions.
// Collections are 1-based, as in the type library.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace RecordingInterface
{
    [Guid("5B1E7A21-3C4D-4E8F-9A10-2B3C4D5E6F01")]
    public interface IDataSrc
    {
        void Data(double StartTime, double EndTime, out object Data);
        DataSourceDataType DataType { get; }
        void GetUTCTime(out int Year, out int YearDay, out double Time, out bool Valid);
        object GetValueAtTime(double Time);
        string Name { get; }
        IProperties Properties { get; }
        DataSourceStatus Status { get; }
        IDataSweeps Sweeps { get; }
        DataSourceTimeInfo TimeInfo { get; }
        object Value { get; }
        string XUnit { get; }
        string YUnit { get; }
    }

    /// <summary>Events of a data source, raised through IConnectionPointContainer.</summary>
    [Guid("5B1E7A21-3C4D-4E8F-9A10-2B3C4D5E6F02")]
    public interface _IDataSrcEvents
    {
        void DataAdded(double StartTime, double EndTime);
        void DataChanged();
        void InfoChanged(DataSrcInfoMaskItem Mask);
        void PropertiesChanged();
    }

    public interface IDataSweeps : IEnumerable
    {
        int Count { get; }
        IDataSweep this[long Index] { get; }
        double StartTime { get; }
        double EndTime { get; }
        IDataSweep FindLastStartingBefore(double Time);
        void GetStartAndEndTime(out double StartTime, out double EndTime);
    }

    public interface IDataSweep
    {
        double StartTime { get; }
        double EndTime { get; }
        double TriggerTime { get; }
        bool Finished { get; }
        TriggerSourceInfo TriggerSource { get; }
    }

    /// <summary>A sweep that can be thrown away.</summary>
    public interface IDiscardable
    {
        void Discard();
    }

    public interface IDataSegments : IEnumerable
    {
        int Count { get; }
        IDataSegment this[int Index] { get; }
    }

    public interface IDataSegment
    {
        int NumberOfSamples { get; }
        double SampleInterval { get; }
        double StartTime { get; }
        double EndTime { get; }
        SegmentRelation RelationToPrevious { get; }
        void Waveform(DataSourceResultType ResultType, int FirstSample, int ResultCount, int Reduction, out object Data);
        void WaveformWithTimes(DataSourceResultType ResultType, int FirstSample, int ResultCount, int Reduction, out object Data, out object Times);
        void DisplayRange(ref double DisplayFrom, ref double DisplayTo);
        void XRange(ref double XStart, ref double XEnd, ref double SampleInterval, ref int Samples);
    }

    /// <summary>A segment whose samples are binary blocks.</summary>
    public interface IBlobSegment
    {
        int BlobCount { get; }
        object GetBlob(int Index);
    }

    /// <summary>The data of a time-marks source: times (double) and kinds (TimeMarkType), pairwise.</summary>
    public interface ITimeMarks
    {
        void TimesAndTypes(out Array Times, out Array Types);
    }

    public interface IProperties : IEnumerable
    {
        new IEnumerator GetEnumerator();
        void AddProperty(string Name, out IProperty Result);
        IProperty this[object IndexOrName] { get; }
        int Count { get; }
        Array Names { get; }
    }

    public interface IProperty
    {
        void Delete();
        string Name { get; }
        object Value { get; set; }
        int Index { get; }
    }

    /// <summary>A live source that hands out monitor subscriptions as new pool entries.</summary>
    public interface ISubscribeMonitor
    {
        object SubscribeMonitorData(int ResultCount, double TimeFrame, MonitorTriggerMode TriggerMode, double TriggerPosition, double History, MonitorDataMode Mode, int Reduction);
        void ModifySubscription(int ResultCount, double TimeFrame, MonitorTriggerMode TriggerMode, double TriggerPosition, double History, MonitorDataMode Mode, int Reduction);
        void CancelSubscription();
    }

    /// <summary>A live source that hands out parameter subscriptions as new pool entries.</summary>
    public interface ISubscribeParameter
    {
        object SubscribeParameterData(double Interval);
        void ModifySubscription(double Interval);
        void CancelSubscription();
    }
}
