// Stand-in for the contracts of the native time-display control (TimeDisplayLib): the display and
// its enums. One spelling per enum member; the callers are pointed at it.
using TimeView;

namespace TimeDisplayLib
{
    /// <summary>The views of a display: the displayed span, the zooms, temporary user zooms, the form view.</summary>
    public enum DisplayModeType { Display, Primary, Alternate, UserTemp, UserAltTemp, Copy, FormView, defaultMode }
    public enum DisplayZoomType { dztZoom, dztAltZoom }
    public enum VerticalCursorSizeType { Single, Dual }
    public enum AcquisitionState { Offline, Online }

    public interface ITimeDisplay
    {
        DLayout Layout { get; }
        CDCursors Cursors { get; }
        DPage ActivePage { get; }
        DPane ActivePane { get; }
        DTrace ActiveTrace { get; }
        ReviewModeType ReviewType { get; set; }
        AcquisitionState AcquisitionState { get; set; }
        VerticalCursorSizeType VerticalCursorSize { get; set; }
        string UserName { get; set; }
        bool SingleView { get; set; }
        bool ShowCursorValues { get; set; }
        bool ShowPageSelect { get; set; }
        bool ShowReplayControls { get; set; }
        bool ShowTimeScaleIndicator { get; set; }
        /// <summary>Pixel size of the control area's icons.</summary>
        int IconSize { get; set; }
        ZoomModeType ZoomMode { get; set; }
        /// <summary>View is null when the display has no such view.</summary>
        void GetView(DisplayModeType Mode, out IDView View);
        /// <summary>Leaves the times as they are when the display has no such view.</summary>
        void GetViewTime(DisplayModeType Mode, ref double StartTime, ref double EndTime);
        void CreateZoomView(DisplayZoomType Type, out IDView View);
        void SwitchViews(DisplayModeType Mode);
        void ConvertDisplayTimeToRelativeTraceTime(DTrace Trace, double DisplayTime, out double RelativeTime);
        void ConvertRelativeTraceTimeToDisplayTime(DTrace Trace, double RelativeTime, out double DisplayTime);
    }

    public interface TimeDisplay : ITimeDisplay { }
}
