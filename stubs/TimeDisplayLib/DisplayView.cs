// Part of the TimeDisplayLib stand-in: a view of the display (the displayed span or a zoom of it)
// and the commands it carries out: zoom, and moving the active cursor to the next or previous
// trigger or time mark of the active trace's data.
using System;
using System.Collections.Generic;
using System.Linq;
using DataSrcManager;
using RecordingInterface;
using TimeView;

namespace TimeDisplayLib
{
    internal class DisplayView : IDView
    {
        protected readonly TimeDisplayClass m_Display;
        private readonly int m_Zoom;

        /// <summary>Zoom -1 is the displayed span; 0 and 1 are the zoom rectangles.</summary>
        internal DisplayView(TimeDisplayClass display, int zoom)
        {
            m_Display = display;
            m_Zoom = zoom;
        }

        private DLayoutClass Layout { get { return (DLayoutClass)m_Display.Layout; } }

        public void GetDisplayTime(out double StartTime, out double EndTime)
        {
            Layout.TimeController.GetTime(out StartTime, out EndTime);
            if (m_Zoom < 0)
                return;
            FloatRect r;
            Layout.GetZoomRect(m_Zoom, out r);
            double span = EndTime - StartTime;
            EndTime = StartTime + r.right * span;
            StartTime += r.left * span;
        }

        public void SetDisplayTime(double StartTime, double EndTime)
        {
            if (m_Zoom < 0)
            {
                Layout.TimeController.SetTime(StartTime, EndTime);
                return;
            }
            double s, e;
            Layout.TimeController.GetTime(out s, out e);
            double span = e - s;
            Layout.ZoomObject.SetZoomRect(m_Zoom, new FloatRect { left = (Math.Min(StartTime, EndTime) - s) / span, right = (Math.Max(StartTime, EndTime) - s) / span, top = 0, bottom = 1 });
        }

        public void InvokeCommand(ActionType Action, out ActionResultType Result)
        {
            double s, e;
            GetDisplayTime(out s, out e);
            switch (Action)
            {
                case ActionType.ZoomIn:
                case ActionType.ZoomOut:
                    if (double.IsNaN(s) || double.IsNaN(e) || e <= s)
                    {
                        Result = Action == ActionType.ZoomIn ? ActionResultType.NoExpand : ActionResultType.NoCompress;
                        return;
                    }
                    double half = (e - s) / (Action == ActionType.ZoomIn ? 4 : 1);
                    SetDisplayTime((s + e) / 2 - half, (s + e) / 2 + half);
                    Result = ActionResultType.OK;
                    return;
                case ActionType.kGoToNextTrigger: Result = GoTo(TimeMarkType.kTimeMarkTrigger, true, ActionResultType.NoNextTrigger); return;
                case ActionType.kGoToPreviousTrigger: Result = GoTo(TimeMarkType.kTimeMarkTrigger, false, ActionResultType.NoPreviousTrigger); return;
                case ActionType.kGoToNextBookmark: Result = GoTo(TimeMarkType.kTimeMarkMajor, true, ActionResultType.NoNextBookMark); return;
                case ActionType.kGoToPreviousBookmark: Result = GoTo(TimeMarkType.kTimeMarkMajor, false, ActionResultType.NoPreviousBookMark); return;
                case ActionType.kGoToNextMarker: Result = GoTo(TimeMarkType.kTimeMarkMinor, true, ActionResultType.NoNextMarker); return;
                case ActionType.kGoToPreviousMarker: Result = GoTo(TimeMarkType.kTimeMarkMinor, false, ActionResultType.NoPreviousMarker); return;
                case ActionType.kGoToNextVoiceMark: Result = GoTo(TimeMarkType.kTimeMarkVoice, true, ActionResultType.NoNextVoiceMark); return;
                case ActionType.kGoToPreviousVoiceMark: Result = GoTo(TimeMarkType.kTimeMarkVoice, false, ActionResultType.NoPreviousVoiceMark); return;
            }
            Result = ActionResultType.kInvalidAction;
        }

        /// <summary>Moves the active cursor to the nearest mark of the kind after (or before) it, and the view onto it.</summary>
        private ActionResultType GoTo(TimeMarkType kind, bool forward, ActionResultType none)
        {
            DTrace trace = m_Display.ActiveTrace;
            CDCursor cursor = m_Display.Cursors.ActiveItem;
            IDataSrc src = trace == null ? null : trace.TraceProp.DataSrc;
            if (src == null || cursor == null)
                return ActionResultType.Failed;
            double now;
            m_Display.ConvertDisplayTimeToRelativeTraceTime(trace, double.IsNaN(cursor.time) ? double.MinValue : cursor.time, out now);
            List<double> times = MarkTimes(src, kind);
            double[] found = forward ? times.Where(t => t > now).OrderBy(t => t).Take(1).ToArray() : times.Where(t => t < now).OrderByDescending(t => t).Take(1).ToArray();
            if (found.Length == 0)
                return none;
            double display;
            m_Display.ConvertRelativeTraceTimeToDisplayTime(trace, found[0], out display);
            cursor.time = display;
            double s, e;
            GetDisplayTime(out s, out e);
            if (!double.IsNaN(s) && !double.IsNaN(e) && (display < s || display > e))
                SetDisplayTime(display - (e - s) / 2, display + (e - s) / 2);
            return ActionResultType.OK;
        }

        /// <summary>The trigger times of the sweeps, and the marks of the source's time-marks source ("TimeMarksDS").</summary>
        private static List<double> MarkTimes(IDataSrc src, TimeMarkType kind)
        {
            List<double> times = new List<double>();
            if (kind == TimeMarkType.kTimeMarkTrigger && src.Sweeps != null)
                for (int i = 1; i <= src.Sweeps.Count; i++)
                    if (src.Sweeps[i].TriggerSource != TriggerSourceInfo.C_TRIGGER_SOURCE_NONE)
                        times.Add(src.Sweeps[i].TriggerTime);
            IProperty p = src.Properties == null ? null : src.Properties["TimeMarksDS"];
            string name = p == null ? null : p.Value as string;
            PoolEntries pool = new DataManagerClass().PoolEntries;
            if (string.IsNullOrEmpty(name) || !pool.EntryExists(name))
                return times;
            object data;
            pool[name].DataSource.Data(double.MinValue, double.MaxValue, out data);
            ITimeMarks marks = data as ITimeMarks;
            if (marks == null)
                return times;
            Array t, k;
            marks.TimesAndTypes(out t, out k);
            for (int i = 0; i < t.Length && i < k.Length; i++)
                if (((TimeMarkType)Convert.ToInt32(k.GetValue(i)) & kind) != 0)
                    times.Add(Convert.ToDouble(t.GetValue(i)));
            return times;
        }
    }

    /// <summary>A view in sweep review: it also tells which sweeps it shows.</summary>
    internal class SweepView : DisplayView, IReviewSweep
    {
        internal SweepView(TimeDisplayClass display, int zoom) : base(display, zoom)
        {
        }

        public void GetSweepsSummary(out int EndSweepInView, out int SumSweeps)
        {
            DTrace trace = m_Display.ActiveTrace;
            IDataSrc src = trace == null ? null : trace.TraceProp.DataSrc;
            SumSweeps = src == null || src.Sweeps == null ? 0 : src.Sweeps.Count;
            EndSweepInView = Math.Min(m_Display.Layout.SweepID, SumSweeps);
        }
    }
}
