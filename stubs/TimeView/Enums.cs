// Stand-in for the enums of the native time-display object model (TimeView).
// One spelling per member; the callers are pointed at it.
using System;

namespace TimeView
{
    public enum ReviewModeType { ReviewData = 0, ReviewSweeps = 1, Folding = 2, NonSequentialPostEvent = 3 }
    public enum AcquisitionView { AcquisitionViewY = 0, FoldingSliding = 1, Form = 2 }
    public enum LayoutEventSourceType { LES_Layout, LES_Page, LES_Pane, LES_Trace }
    public enum LayoutEventChangedType { LYT_SETLAYOUT, MsgChangConfigure, MsgNewPane, MsgDeletePane, MsgChangPane, MsgNewTrace, MsgDeleteTrace, MsgChangTrace }

    [Flags]
    public enum EventChangedMask
    {
        MSG_CHANG_CONFIG_TITLE = 0x1,
        PAGE_COLOR = 0x2,
        PANE_GRIDCOLOR = 0x4,
        MSG_CHANG_TRACE_NAME = 0x8,
        MSG_CHANG_TRACE_DATA_SRC = 0x10,
        MSG_CHANG_TRACE_PEN = 0x20,
        MSG_CHANG_TRACE_HORZ_COLOR = 0x40,
    }

    /// <summary>Cursor numbers (1-based) as the cursor collection takes them.</summary>
    public enum CursorActiveType { C_CURSOR_1_ACTIVE = 1, C_CURSOR_2_ACTIVE = 2 }
    public enum CursorsConstants { CursorBoxed = 1, CursorFree = 2 }

    public enum LiveDisplayMode { TIME_FIXED, Live_PeakPeak }
    public enum LiveTriggerModeType { TM_OFF, AlwaysAlign }
    public enum ActiveTraceIndicationMode { None, Highlight }
    public enum GridModeType { AnnoSimple }
    public enum YAnnoCursorModeType { Data, Relative }
    /// <summary>Time annotation: from the start of the data or the clock time.</summary>
    public enum XAnnoTimeModeType { Relative, Absolute }
    /// <summary>The zoom views a display offers: none, the zoom, or the zoom and the alternate zoom.</summary>
    public enum ZoomModeType { ZoomModeOff, ZoomModeSingle, ZoomModeDual }

    /// <summary>Commands a view carries out.</summary>
    public enum ActionType
    {
        ZoomIn, ZoomOut,
        kGoToNextTrigger, kGoToPreviousTrigger,
        kGoToNextBookmark, kGoToPreviousBookmark,
        kGoToNextMarker, kGoToPreviousMarker,
        kGoToNextVoiceMark, kGoToPreviousVoiceMark,
    }

    /// <summary>Result of a view command, numbered as the program's navigation results.</summary>
    public enum ActionResultType
    {
        kInvalidAction = -1,
        OK = 0,
        NoNextTrigger = 3, NoPreviousTrigger = 4,
        NoNextBookMark = 5, NoPreviousBookMark = 6,
        NoNextMarker = 7, NoPreviousMarker = 8,
        NoNextVoiceMark = 11, NoPreviousVoiceMark = 12,
        NoCompress = 15, NoExpand = 16,
        Failed = 17,
    }
}
