// Stand-in for the interfaces of the native time-display object model (TimeView). As in the type
// library, each object has its interface (IDLayout) and a class interface (DLayout) the callers
// hold; collections are 1-based and take an index or a name.
using System;
using System.Collections;
using RecordingInterface;

namespace TimeView
{
    public delegate void _IDLayoutEvents_ChangedEventHandler(object iDispOrigin, LayoutEventSourceType source, LayoutEventChangedType Changed, object iDispParam1, object iDispParam2, EventChangedMask lParam3);

    public interface IDLayout
    {
        DPages Pages { get; }
        DLayoutProp LayoutProp { get; }
        CDCursors Cursors { get; }
        CDCursors SlopeCursors { get; }
        ITimeController TimeController { get; }
        IZoomObject ZoomObject { get; }
        ReviewModeType ReviewMode { get; set; }
        /// <summary>The sweep shown in sweep review (1-based).</summary>
        int SweepID { get; set; }
        DPage ActivePage { get; }
        DPane ActivePane { get; }
        DTrace ActiveTrace { get; }
        LiveDisplayMode LiveDisplayMode { get; set; }
        LiveTriggerModeType LiveTriggerMode { get; set; }
        bool FetchDataSynchronous { get; set; }
        ActiveTraceIndicationMode ActiveTraceIndication { get; set; }
        /// <summary>Whether new traces are spread over panes, and how many a pane then takes.</summary>
        bool AutoLayout { get; set; }
        int AutoLayoutTracesPerPane { get; set; }
        /// <summary>Back to one page with one pane.</summary>
        void InitLayout();
        event _IDLayoutEvents_ChangedEventHandler Changed;
    }

    public interface DLayout : IDLayout { }

    public interface IDPages : IEnumerable
    {
        int Count { get; }
        DPage this[object IndexOrName] { get; }
        DPage ActivePage { get; }
        int ActivePageIndex { get; set; }
        DPage AddPage();
        /// <summary>Back to one page with one pane.</summary>
        void InitPages();
    }

    public interface DPages : IDPages { }

    public interface IDPage
    {
        string Name { get; set; }
        DPanes Panes { get; }
        DPageProp PageProp { get; }
        void Activate();
        void Delete();
    }

    public interface DPage : IDPage { }

    public interface IDPanes : IEnumerable
    {
        int Count { get; }
        DPane this[object IndexOrName] { get; }
        DPane ActivePane { get; }
        int ActivePaneIndex { get; set; }
        DPane AddPane();
    }

    public interface DPanes : IDPanes { }

    public interface IDPane
    {
        string Name { get; set; }
        DTraces Traces { get; }
        DPage Page { get; }
        void Activate();
        /// <summary>Sets the pane up as new (empty, default properties).</summary>
        void InitPane();
        void Delete();
        /// <summary>Top and bottom of the pane in percent of the page height.</summary>
        void GetPositions(ref double Top, ref double Bottom);
    }

    public interface DPane : IDPane { }

    public interface IDTraces : IEnumerable
    {
        int Count { get; }
        DTrace this[object IndexOrName] { get; }
        DTrace ActiveTrace { get; }
        int ActiveTraceIndex { get; set; }
        void AddDataSource(out DTrace Trace, string DataSourceName);
    }

    public interface DTraces : IDTraces { }

    public interface IDTrace
    {
        string Name { get; }
        DTraceProp TraceProp { get; }
        DPane Pane { get; }
        /// <summary>True while the trace's data source is not in the pool.</summary>
        bool IsEmpty { get; }
        bool IsEventTrace { get; }
        void Activate();
        void Delete();
    }

    public interface DTrace : IDTrace { }

    public interface IDTraceProp
    {
        string Name { get; set; }
        string DataSourceName { get; set; }
        /// <summary>The pool's data source of DataSourceName, or null.</summary>
        IDataSrc DataSrc { get; }
        bool ShowZeroLine { get; set; }
        bool OverridePrimaryColor { get; set; }
        /// <summary>OLE colour.</summary>
        uint PrimaryColor { get; set; }
        void SetFixedRange(double High, double Low);
        /// <summary>The shown value range: the fixed range, else the data source's display range.</summary>
        void GetRange(out double Min, out double Max);
    }

    public interface DTraceProp : IDTraceProp { }

    public interface IDLayoutProp
    {
        DPageProp PageProp { get; }
        DPaneProp PaneProp { get; }
        bool OverrangeClipping { get; set; }
    }

    public interface DLayoutProp : IDLayoutProp { }

    /// <summary>Page properties; colours are OLE colours.</summary>
    public interface IDPageProp
    {
        uint BackgroundColor { get; set; }
        uint ForegroundColor { get; set; }
        uint PaneSeparatorColor { get; set; }
        string FaceName { get; set; }
        float FontSize { get; set; }
        int YAnnoWidth { get; set; }
        bool EventShow { get; set; }
        YAnnoCursorModeType YAnnoCursorMode { get; set; }
        XAnnoTimeModeType XAnnoTimeMode { get; set; }
    }

    public interface DPageProp : IDPageProp { }

    public interface IDPaneProp
    {
        uint GridColor { get; set; }
        bool GridShow { get; set; }
        GridModeType GridMode { get; set; }
        int GridHeight { get; set; }
    }

    public interface DPaneProp : IDPaneProp { }

    /// <summary>A time cursor; slope cursors also have a colour and a line from (X1,Y1) to (X2,Y2).</summary>
    public interface IDCursor
    {
        double time { get; set; }
        uint Color { get; set; }
        bool Show { get; set; }
        void SetLocation(double X1, double Y1, double X2, double Y2);
    }

    public interface CDCursor : IDCursor { }

    /// <summary>The cursors, numbered from 1: two time cursors, or three slope cursors.</summary>
    public interface CDCursors : IEnumerable
    {
        int Count { get; }
        [System.Runtime.CompilerServices.IndexerName("Cursor")]
        CDCursor this[int Index] { get; }
        CDCursor get_Item(int Index);
        double get_time(int Index);
        CDCursor ActiveItem { get; }
        int ActiveIndex { get; set; }
        bool Visible { get; set; }
    }

    /// <summary>The time span the display shows.</summary>
    public interface ITimeController
    {
        void GetTime(out double StartTime, out double EndTime);
        void SetTime(double StartTime, double EndTime);
        double StartTime { get; }
        double EndTime { get; }
        /// <summary>The middle of the span; setting it moves the span.</summary>
        double CentralTime { get; set; }
    }

    public struct FloatRect
    {
        public double left;
        public double top;
        public double right;
        public double bottom;
    }

    /// <summary>The zoom rectangles (0 zoom, 1 alternate zoom) as fractions of the display.</summary>
    public interface IZoomObject
    {
        void SetZoomRect(int Index, FloatRect Rect);
    }

    /// <summary>One view of a display: a time span, and the commands it carries out.</summary>
    public interface IDView
    {
        void InvokeCommand(ActionType Action, out ActionResultType Result);
        void GetDisplayTime(out double StartTime, out double EndTime);
        void SetDisplayTime(double StartTime, double EndTime);
    }

    public interface IReviewSweep
    {
        /// <summary>The last sweep shown (1-based) and the number of sweeps.</summary>
        void GetSweepsSummary(out int EndSweepInView, out int SumSweeps);
    }
}
