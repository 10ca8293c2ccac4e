// Part of the TimeView stand-in: the layout of a display (pages, panes, traces and their
// properties, cursors, time span, zoom rectangles), held in memory. Every change is raised through
// the layout's Changed event, as the native layout raises it.
using System;
using System.Collections;
using DataSrcManager;
using RecordingInterface;

namespace TimeView
{
    public class DLayoutClass : DLayout
    {
        internal readonly PageList PageItems;
        private readonly LayoutProp m_Prop;
        private readonly CursorList m_Cursors = new CursorList(2);
        private readonly CursorList m_SlopeCursors = new CursorList(3);
        internal readonly TimeControllerObject Time;
        private readonly ZoomObject m_Zoom = new ZoomObject();

        public DLayoutClass()
        {
            PageItems = new PageList(this);
            m_Prop = new LayoutProp(this);
            Time = new TimeControllerObject(this);
            InitLayout();
        }

        public event _IDLayoutEvents_ChangedEventHandler Changed;

        internal void Fire(LayoutEventSourceType source, LayoutEventChangedType changed, object param1, EventChangedMask mask)
        {
            _IDLayoutEvents_ChangedEventHandler h = Changed;
            if (h != null)
                h(this, source, changed, param1, null, mask);
        }

        public DPages Pages { get { return PageItems; } }
        public DLayoutProp LayoutProp { get { return m_Prop; } }
        public CDCursors Cursors { get { return m_Cursors; } }
        public CDCursors SlopeCursors { get { return m_SlopeCursors; } }
        public ITimeController TimeController { get { return Time; } }
        public IZoomObject ZoomObject { get { return m_Zoom; } }

        /// <summary>The zoom rectangle set for Index (0 zoom, 1 alternate zoom), if any.</summary>
        public bool GetZoomRect(int Index, out FloatRect Rect)
        {
            FloatRect? r = m_Zoom.Rects[Index];
            Rect = r.GetValueOrDefault();
            return r.HasValue;
        }
        public ReviewModeType ReviewMode { get; set; }
        public int SweepID { get; set; } = 1;
        public DPage ActivePage { get { return PageItems.ActivePage; } }
        public DPane ActivePane { get { DPage p = ActivePage; return p == null ? null : p.Panes.ActivePane; } }
        public DTrace ActiveTrace { get { DPane p = ActivePane; return p == null ? null : p.Traces.ActiveTrace; } }
        public LiveDisplayMode LiveDisplayMode { get; set; }
        public LiveTriggerModeType LiveTriggerMode { get; set; }
        public bool FetchDataSynchronous { get; set; }
        public ActiveTraceIndicationMode ActiveTraceIndication { get; set; }
        public bool AutoLayout { get; set; }
        public int AutoLayoutTracesPerPane { get; set; } = 1;

        public void InitLayout()
        {
            PageItems.Clear();
            PageItems.AddPage().Panes.AddPane();
            Fire(LayoutEventSourceType.LES_Layout, LayoutEventChangedType.LYT_SETLAYOUT, this, 0);
        }

        /// <summary>The data span of every trace's source, or NaN when no trace has data.</summary>
        internal void GetDataSpan(out double start, out double end)
        {
            start = double.NaN;
            end = double.NaN;
            foreach (PageObject page in PageItems)
                foreach (PaneObject pane in page.PaneItems)
                    foreach (TraceObject trace in pane.TraceItems)
                    {
                        IDataSrc src = trace.Prop.DataSrc;
                        IDataSweeps sweeps = src == null ? null : src.Sweeps;
                        if (sweeps == null || sweeps.Count == 0)
                            continue;
                        double s, e;
                        sweeps.GetStartAndEndTime(out s, out e);
                        start = double.IsNaN(start) ? s : Math.Min(start, s);
                        end = double.IsNaN(end) ? e : Math.Max(end, e);
                    }
        }
    }

    internal class PageList : ItemList<PageObject>, DPages
    {
        private readonly DLayoutClass m_Layout;

        internal PageList(DLayoutClass layout) : base(p => p.Name)
        {
            m_Layout = layout;
        }

        public DPage this[object IndexOrName] { get { return Get(IndexOrName); } }
        public DPage ActivePage { get { return Active; } }

        public int ActivePageIndex
        {
            get { return ActiveIndex; }
            set { ActiveIndex = value; }
        }

        public DPage AddPage()
        {
            PageObject page = new PageObject(m_Layout, "Page " + (Count + 1));
            Add(page);
            m_Layout.Fire(LayoutEventSourceType.LES_Page, LayoutEventChangedType.MsgChangConfigure, page, 0);
            return page;
        }

        public void InitPages()
        {
            m_Layout.InitLayout();
        }

        internal void Clear()
        {
            foreach (PageObject p in Items.ToArray())
                Remove(p);
        }
    }

    internal class PageObject : DPage
    {
        internal readonly DLayoutClass Layout;
        internal readonly PaneList PaneItems;
        private readonly PageProp m_Prop;
        private string m_Name;

        internal PageObject(DLayoutClass layout, string name)
        {
            Layout = layout;
            m_Name = name;
            PaneItems = new PaneList(this);
            m_Prop = new PageProp(layout, (PageProp)layout.LayoutProp.PageProp);
        }

        public string Name
        {
            get { return m_Name; }
            set
            {
                m_Name = value;
                Layout.Fire(LayoutEventSourceType.LES_Page, LayoutEventChangedType.MsgChangConfigure, this, EventChangedMask.MSG_CHANG_CONFIG_TITLE);
            }
        }

        public DPanes Panes { get { return PaneItems; } }
        public DPageProp PageProp { get { return m_Prop; } }

        public void Activate()
        {
            Layout.PageItems.Active = this;
            Layout.Fire(LayoutEventSourceType.LES_Page, LayoutEventChangedType.MsgChangConfigure, this, 0);
        }

        public void Delete()
        {
            Layout.PageItems.Remove(this);
            Layout.Fire(LayoutEventSourceType.LES_Page, LayoutEventChangedType.MsgChangConfigure, this, 0);
        }
    }

    internal class PaneList : ItemList<PaneObject>, DPanes
    {
        private readonly PageObject m_Page;

        internal PaneList(PageObject page) : base(p => p.Name)
        {
            m_Page = page;
        }

        public DPane this[object IndexOrName] { get { return Get(IndexOrName); } }
        public DPane ActivePane { get { return Active; } }

        public int ActivePaneIndex
        {
            get { return ActiveIndex; }
            set { ActiveIndex = value; }
        }

        public DPane AddPane()
        {
            PaneObject pane = new PaneObject(m_Page, "Pane " + (Count + 1));
            Add(pane);
            m_Page.Layout.Fire(LayoutEventSourceType.LES_Pane, LayoutEventChangedType.MsgNewPane, pane, 0);
            return pane;
        }
    }

    internal class PaneObject : DPane
    {
        internal readonly PageObject PageItem;
        internal readonly TraceList TraceItems;

        internal PaneObject(PageObject page, string name)
        {
            PageItem = page;
            Name = name;
            TraceItems = new TraceList(this);
        }

        public string Name { get; set; }
        public DTraces Traces { get { return TraceItems; } }
        public DPage Page { get { return PageItem; } }

        public void Activate()
        {
            PageItem.PaneItems.Active = this;
            PageItem.Layout.Fire(LayoutEventSourceType.LES_Pane, LayoutEventChangedType.MsgChangPane, this, 0);
        }

        public void InitPane()
        {
            foreach (TraceObject t in TraceItems.Items.ToArray())
                t.Delete();
        }

        public void GetPositions(ref double Top, ref double Bottom)
        {
            int n = PageItem.PaneItems.Count, i = PageItem.PaneItems.Items.IndexOf(this);
            if (n == 0 || i < 0)
                return;
            Top = 100.0 * i / n;
            Bottom = 100.0 * (i + 1) / n;
        }

        public void Delete()
        {
            PageItem.PaneItems.Remove(this);
            PageItem.Layout.Fire(LayoutEventSourceType.LES_Pane, LayoutEventChangedType.MsgDeletePane, this, 0);
        }
    }

    internal class TraceList : ItemList<TraceObject>, DTraces
    {
        private readonly PaneObject m_Pane;

        internal TraceList(PaneObject pane) : base(t => t.Name)
        {
            m_Pane = pane;
        }

        public DTrace this[object IndexOrName] { get { return Get(IndexOrName); } }
        public DTrace ActiveTrace { get { return Active; } }

        public new int ActiveTraceIndex
        {
            get { return ActiveIndex; }
            set { ActiveIndex = value; }
        }

        public void AddDataSource(out DTrace Trace, string DataSourceName)
        {
            TraceObject t = new TraceObject(m_Pane, DataSourceName);
            Add(t);
            Trace = t;
            m_Pane.PageItem.Layout.Fire(LayoutEventSourceType.LES_Trace, LayoutEventChangedType.MsgNewTrace, t, 0);
        }
    }

    internal class TraceObject : DTrace
    {
        internal readonly PaneObject PaneItem;
        internal readonly TraceProp Prop;

        internal TraceObject(PaneObject pane, string dataSourceName)
        {
            PaneItem = pane;
            Prop = new TraceProp(this, dataSourceName);
        }

        internal DLayoutClass Layout { get { return PaneItem.PageItem.Layout; } }
        public string Name { get { return Prop.Name; } }
        public DTraceProp TraceProp { get { return Prop; } }
        public DPane Pane { get { return PaneItem; } }
        public bool IsEmpty { get { return Prop.DataSrc == null; } }

        public bool IsEventTrace
        {
            get
            {
                IDataSrc src = Prop.DataSrc;
                return src != null && src.TimeInfo == DataSourceTimeInfo.EXPLICIT_TIMES;
            }
        }

        public void Activate()
        {
            PaneItem.TraceItems.Active = this;
            PaneItem.PageItem.PaneItems.Active = PaneItem;
            Layout.PageItems.Active = PaneItem.PageItem;
            Layout.Fire(LayoutEventSourceType.LES_Trace, LayoutEventChangedType.MsgChangTrace, this, 0);
        }

        public void Delete()
        {
            PaneItem.TraceItems.Remove(this);
            Layout.Fire(LayoutEventSourceType.LES_Trace, LayoutEventChangedType.MsgDeleteTrace, this, 0);
        }
    }

    internal class TraceProp : DTraceProp
    {
        private readonly TraceObject m_Trace;
        private string m_Name, m_DataSourceName;
        private bool m_ShowZeroLine, m_OverrideColor;
        private uint m_Color;

        internal TraceProp(TraceObject trace, string dataSourceName)
        {
            m_Trace = trace;
            m_Name = m_DataSourceName = dataSourceName;
        }

        internal double FixedHigh = double.NaN, FixedLow = double.NaN;

        private void Changed(EventChangedMask mask)
        {
            m_Trace.Layout.Fire(LayoutEventSourceType.LES_Trace, LayoutEventChangedType.MsgChangTrace, m_Trace, mask);
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; Changed(EventChangedMask.MSG_CHANG_TRACE_NAME); }
        }

        public string DataSourceName
        {
            get { return m_DataSourceName; }
            set { m_DataSourceName = value; Changed(EventChangedMask.MSG_CHANG_TRACE_DATA_SRC); }
        }

        public IDataSrc DataSrc
        {
            get
            {
                if (string.IsNullOrEmpty(m_DataSourceName))
                    return null;
                PoolEntries entries = new DataManagerClass().PoolEntries;
                return entries.EntryExists(m_DataSourceName) ? entries[m_DataSourceName].DataSource : null;
            }
        }

        public bool ShowZeroLine
        {
            get { return m_ShowZeroLine; }
            set { m_ShowZeroLine = value; Changed(EventChangedMask.MSG_CHANG_TRACE_PEN); }
        }

        public bool OverridePrimaryColor
        {
            get { return m_OverrideColor; }
            set { m_OverrideColor = value; Changed(EventChangedMask.MSG_CHANG_TRACE_PEN); }
        }

        public uint PrimaryColor
        {
            get { return m_Color; }
            set { m_Color = value; Changed(EventChangedMask.MSG_CHANG_TRACE_PEN); }
        }

        public void SetFixedRange(double High, double Low)
        {
            FixedHigh = High;
            FixedLow = Low;
            Changed(EventChangedMask.MSG_CHANG_TRACE_PEN);
        }

        public void GetRange(out double Min, out double Max)
        {
            Min = FixedLow;
            Max = FixedHigh;
            IDataSrc src = DataSrc;
            if ((!double.IsNaN(Min) && !double.IsNaN(Max)) || src == null)
                return;
            double start = double.MinValue, end = double.MaxValue;
            if (src.Sweeps != null && src.Sweeps.Count > 0)
                src.Sweeps.GetStartAndEndTime(out start, out end);
            object data;
            src.Data(start, end, out data);
            IDataSegments segments = data as IDataSegments;
            if (segments == null || segments.Count == 0)
                return;
            double from = double.NaN, to = double.NaN;
            segments[1].DisplayRange(ref from, ref to);
            Min = Math.Min(from, to);
            Max = Math.Max(from, to);
        }
    }

    internal class LayoutProp : DLayoutProp
    {
        private readonly PageProp m_Page;
        private readonly PaneProp m_Pane;

        internal LayoutProp(DLayoutClass layout)
        {
            m_Page = new PageProp(layout, null);
            m_Pane = new PaneProp(layout);
        }

        public DPageProp PageProp { get { return m_Page; } }
        public DPaneProp PaneProp { get { return m_Pane; } }
        public bool OverrangeClipping { get; set; }
    }

    internal class PageProp : DPageProp
    {
        private readonly DLayoutClass m_Layout;
        private uint m_Background;

        /// <summary>A page's properties start as the layout's.</summary>
        internal PageProp(DLayoutClass layout, PageProp from)
        {
            m_Layout = layout;
            if (from == null)
                return;
            m_Background = from.m_Background;
            ForegroundColor = from.ForegroundColor;
            PaneSeparatorColor = from.PaneSeparatorColor;
            FaceName = from.FaceName;
            FontSize = from.FontSize;
            YAnnoWidth = from.YAnnoWidth;
            EventShow = from.EventShow;
            YAnnoCursorMode = from.YAnnoCursorMode;
            XAnnoTimeMode = from.XAnnoTimeMode;
        }

        public uint BackgroundColor
        {
            get { return m_Background; }
            set
            {
                m_Background = value;
                m_Layout.Fire(LayoutEventSourceType.LES_Page, LayoutEventChangedType.MsgChangConfigure, this, EventChangedMask.PAGE_COLOR);
            }
        }

        public uint ForegroundColor { get; set; }
        public uint PaneSeparatorColor { get; set; }
        public string FaceName { get; set; } = "Arial";
        public float FontSize { get; set; } = 8.25f;
        public int YAnnoWidth { get; set; } = 75;
        public bool EventShow { get; set; } = true;
        public YAnnoCursorModeType YAnnoCursorMode { get; set; }
        public XAnnoTimeModeType XAnnoTimeMode { get; set; }
    }

    internal class PaneProp : DPaneProp
    {
        private readonly DLayoutClass m_Layout;
        private uint m_Grid;

        internal PaneProp(DLayoutClass layout)
        {
            m_Layout = layout;
        }

        public uint GridColor
        {
            get { return m_Grid; }
            set
            {
                m_Grid = value;
                m_Layout.Fire(LayoutEventSourceType.LES_Pane, LayoutEventChangedType.MsgChangPane, this, EventChangedMask.PANE_GRIDCOLOR);
            }
        }

        public bool GridShow { get; set; } = true;
        public GridModeType GridMode { get; set; }
        public int GridHeight { get; set; }
    }

    internal class CursorObject : CDCursor
    {
        internal double X1 = double.NaN, Y1 = double.NaN, X2 = double.NaN, Y2 = double.NaN;

        public double time { get; set; } = double.NaN;
        public uint Color { get; set; }
        public bool Show { get; set; } = true;

        public void SetLocation(double X1, double Y1, double X2, double Y2)
        {
            this.X1 = X1;
            this.Y1 = Y1;
            this.X2 = X2;
            this.Y2 = Y2;
        }
    }

    internal class CursorList : CDCursors
    {
        private readonly CursorObject[] m_Cursors;

        internal CursorList(int count)
        {
            m_Cursors = new CursorObject[count];
            for (int i = 0; i < count; i++)
                m_Cursors[i] = new CursorObject();
        }

        public int Count { get { return m_Cursors.Length; } }
        [System.Runtime.CompilerServices.IndexerName("Cursor")]
        public CDCursor this[int Index] { get { return get_Item(Index); } }
        public CDCursor get_Item(int Index) { return Index >= 1 && Index <= m_Cursors.Length ? m_Cursors[Index - 1] : null; }

        public double get_time(int Index)
        {
            CDCursor c = get_Item(Index);
            return c == null ? double.NaN : c.time;
        }

        public CDCursor ActiveItem { get { return get_Item(ActiveIndex); } }
        public int ActiveIndex { get; set; } = 1;
        public bool Visible { get; set; } = true;

        public IEnumerator GetEnumerator()
        {
            return m_Cursors.GetEnumerator();
        }
    }

    /// <summary>The displayed span: as set, else the span of the traces' data.</summary>
    internal class TimeControllerObject : ITimeController
    {
        private readonly DLayoutClass m_Layout;
        private double m_Start = double.NaN, m_End = double.NaN;

        internal TimeControllerObject(DLayoutClass layout)
        {
            m_Layout = layout;
        }

        public void GetTime(out double StartTime, out double EndTime)
        {
            StartTime = m_Start;
            EndTime = m_End;
            if (double.IsNaN(m_Start) || double.IsNaN(m_End))
                m_Layout.GetDataSpan(out StartTime, out EndTime);
        }

        public void SetTime(double StartTime, double EndTime)
        {
            m_Start = Math.Min(StartTime, EndTime);
            m_End = Math.Max(StartTime, EndTime);
        }

        public double StartTime { get { double s, e; GetTime(out s, out e); return s; } }
        public double EndTime { get { double s, e; GetTime(out s, out e); return e; } }

        public double CentralTime
        {
            get { double s, e; GetTime(out s, out e); return (s + e) / 2; }
            set { double s, e; GetTime(out s, out e); SetTime(value - (e - s) / 2, value + (e - s) / 2); }
        }
    }

    internal class ZoomObject : IZoomObject
    {
        internal readonly FloatRect?[] Rects = new FloatRect?[2];

        public void SetZoomRect(int Index, FloatRect Rect)
        {
            Rects[Index] = Rect;
        }
    }
}
