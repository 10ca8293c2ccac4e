// Stand-in for the WinForms host of the native time-display control (AxTimeDisplayLib.AxTimeDisplay).
// It holds a TimeDisplayLib display object (GetOcx) and draws only the names of the active page's
// traces with the displayed span: the native renderer is not rebuilt. Disposed, it takes the display's pool
// variables out of the data pool.
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using TimeDisplayLib;
using TimeView;

namespace AxTimeDisplayLib
{
    public class AxTimeDisplay : Control
    {
        private readonly TimeDisplayClass m_Ocx = new TimeDisplayClass();

        public AxTimeDisplay()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            m_Ocx.Layout.Changed += (o, s, c, p1, p2, m) => Invalidate();
        }

        /// <summary>The display object behind the control.</summary>
        public object GetOcx()
        {
            return m_Ocx;
        }

        public DLayout CtlLayout { get { return m_Ocx.Layout; } }
        public DTrace ActiveTrace { get { return m_Ocx.ActiveTrace; } }
        public ITimeController TimeController { get { return m_Ocx.Layout.TimeController; } }

        public ReviewModeType ReviewType
        {
            get { return m_Ocx.ReviewType; }
            set { m_Ocx.ReviewType = value; Invalidate(); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_Ocx.UserName = null;
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            StringBuilder text = new StringBuilder();
            DPage page = m_Ocx.ActivePage;
            if (page != null)
                foreach (DPane pane in page.Panes)
                    foreach (DTrace trace in pane.Traces)
                        text.AppendLine(trace.Name);
            double s, end;
            TimeController.GetTime(out s, out end);
            text.AppendLine(string.Format("{0} .. {1} s", s, end));
            TextRenderer.DrawText(e.Graphics, text.ToString(), Font, ClientRectangle, ForeColor, TextFormatFlags.Left | TextFormatFlags.Top);
        }
    }
}
