// Part of the TimeDisplayLib stand-in: the display object. It holds a layout (TimeView), its views
// and review settings, and converts between display time and a trace's own time; in sweep review the
// display time counts from the trigger of the shown sweep. It saves and loads its setup (IPersistStreamInit, see
// DisplaySetup) and keeps its active sweep in the data pool under its user name (see ActiveSweepSource).
using System.Runtime.InteropServices.ComTypes;
using Perception.Core.Serialization;
using RecordingInterface;
using TimeView;

namespace TimeDisplayLib
{
    public class TimeDisplayClass : TimeDisplay, IPersistStreamInit
    {
        private readonly DLayoutClass m_Layout = new DLayoutClass();
        private readonly ActiveSweepSource m_ActiveSweep;
        private string m_UserName;

        public TimeDisplayClass()
        {
            m_ActiveSweep = new ActiveSweepSource(this);
        }

        public DLayout Layout { get { return m_Layout; } }
        public CDCursors Cursors { get { return m_Layout.Cursors; } }
        public DPage ActivePage { get { return m_Layout.ActivePage; } }
        public DPane ActivePane { get { return m_Layout.ActivePane; } }
        public DTrace ActiveTrace { get { return m_Layout.ActiveTrace; } }

        public ReviewModeType ReviewType
        {
            get { return m_Layout.ReviewMode; }
            set { m_Layout.ReviewMode = value; }
        }

        public AcquisitionState AcquisitionState { get; set; }
        public VerticalCursorSizeType VerticalCursorSize { get; set; }
        public string UserName
        {
            get { return m_UserName; }
            set
            {
                m_ActiveSweep.Rename(m_UserName, value);
                m_UserName = value;
            }
        }
        public bool SingleView { get; set; }
        public bool ShowCursorValues { get; set; } = true;
        public bool ShowPageSelect { get; set; } = true;
        public bool ShowReplayControls { get; set; } = true;
        public bool ShowTimeScaleIndicator { get; set; } = true;
        public int IconSize { get; set; } = 16;
        public ZoomModeType ZoomMode { get; set; } = ZoomModeType.ZoomModeSingle;
        /// <summary>The view shown in the display area.</summary>
        internal DisplayModeType ShownView { get; private set; }

        /// <summary>Zoom rectangle index of a mode: -1 the displayed span, 0 zoom, 1 alternate zoom, null no view.</summary>
        private static int? ZoomIndex(DisplayModeType mode)
        {
            switch (mode)
            {
                case DisplayModeType.Primary: return 0;
                case DisplayModeType.Alternate: return 1;
                case DisplayModeType.UserTemp:
                case DisplayModeType.UserAltTemp: return null;
                default: return -1;
            }
        }

        public void GetView(DisplayModeType Mode, out IDView View)
        {
            View = null;
            int? zoom = ZoomIndex(Mode);
            FloatRect r;
            if (zoom == null || (zoom >= 0 && !m_Layout.GetZoomRect(zoom.Value, out r)))
                return;
            View = m_Layout.ReviewMode == ReviewModeType.ReviewSweeps ? new SweepView(this, zoom.Value) : new DisplayView(this, zoom.Value);
        }

        public void GetViewTime(DisplayModeType Mode, ref double StartTime, ref double EndTime)
        {
            IDView view;
            GetView(Mode, out view);
            if (view != null)
                view.GetDisplayTime(out StartTime, out EndTime);
        }

        public void CreateZoomView(DisplayZoomType Type, out IDView View)
        {
            int index = Type == DisplayZoomType.dztAltZoom ? 1 : 0;
            FloatRect r;
            if (!m_Layout.GetZoomRect(index, out r))
                m_Layout.ZoomObject.SetZoomRect(index, new FloatRect { left = 0.25, right = 0.75, top = 0, bottom = 1 });
            GetView(index == 1 ? DisplayModeType.Alternate : DisplayModeType.Primary, out View);
        }

        public void SwitchViews(DisplayModeType Mode)
        {
            ShownView = Mode;
        }

        private double SweepOffset(DTrace trace)
        {
            if (m_Layout.ReviewMode != ReviewModeType.ReviewSweeps || trace == null || trace.TraceProp.DataSrc == null)
                return 0;
            IDataSweeps sweeps = trace.TraceProp.DataSrc.Sweeps;
            if (sweeps == null || m_Layout.SweepID < 1 || m_Layout.SweepID > sweeps.Count)
                return 0;
            return sweeps[m_Layout.SweepID].TriggerTime;
        }

        public void ConvertDisplayTimeToRelativeTraceTime(DTrace Trace, double DisplayTime, out double RelativeTime)
        {
            RelativeTime = DisplayTime + SweepOffset(Trace);
        }

        public void Save(IStream stream, bool clearDirty)
        {
            DisplaySetup.Save(this, stream);
        }

        public void Load(IStream stream)
        {
            DisplaySetup.Load(this, stream);
        }

        public void ConvertRelativeTraceTimeToDisplayTime(DTrace Trace, double RelativeTime, out double DisplayTime)
        {
            DisplayTime = RelativeTime - SweepOffset(Trace);
        }
    }
}
