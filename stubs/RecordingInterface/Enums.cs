// Stand-in for the enums of the native recording type library (RecordingInterface).
// One spelling per member; the callers are pointed at it.
using System;

namespace RecordingInterface
{
    public enum DataSourceDataType
    {
        NotDefined = 0,
        Number = 1,
        String = 2,
        LastValid = 3,
        kTSDT_Integer = 4,
    }

    public enum DataSourceResultType
    {
        dsrAny = 0,
        dsrDouble = 1,
        dsrShort = 2,
        MinimumMaximumIRIG = 3,
    }

    public enum DataSourceStatus
    {
        Valid = 0,
        Invalid = 1,
    }

    public enum DataSourceTimeInfo
    {
        EQUIDISTANT = 0,
        EXPLICIT_TIMES = 1,
        TriggerDeltaTime = 2,
    }

    [Flags]
    public enum DataSrcInfoMaskItem
    {
        None = 0,
    }

    public enum DataSourceSelect
    {
        Active = 0,
        rSourceRAW = 1,
    }

    public enum TriggerSourceInfo
    {
        C_TRIGGER_SOURCE_NONE = 0,
        stUnknown = 1,
        Manual = 2,
    }

    public enum SegmentRelation
    {
        NotRelated = 0,
        Continuous = 1,
        MaintainOffset = 2,
    }

    public enum MonitorTriggerMode
    {
        No = 0,
        Immediate = 1,
    }

    public enum MonitorDataMode
    {
        mdmMinMax = 0,
        mdmOneOutOfN = 1,
    }

    [Flags]
    public enum TimeMarkType
    {
        kTimeMarkTrigger = 0x1,
        kTimeMarkMajor = 0x2,
        kTimeMarkMinor = 0x4,
        kTimeMarkVoice = 0x8,
    }

    public enum SaveDataType { Native = 0 }

    [Flags]
    public enum SaveRecordingFlags { None = 0, Sections = 1 }

    public enum SaveStatus { Idle, Saving, Finished, Aborted }

    public enum SaveSegmentType { Area, Sweep }
}
