namespace Perception.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A split container that paints through a back buffer and, when Collapsable is set, folds
    /// the fixed panel (Panel1 unless FixedPanel says Panel2) away on a double click on the
    /// splitter and back out on the next. A small arrow on the splitter shows the direction.
    /// </summary>
    public class DoubleBufferedCollapsableSplitContainer : SplitContainer
    {
        private bool m_Collapsable;

        public DoubleBufferedCollapsableSplitContainer()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
        }

        public bool Collapsable
        {
            get { return m_Collapsable; }
            set { m_Collapsable = value; Invalidate(); }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            if (m_Collapsable && SplitterRectangle.Contains(PointToClient(Cursor.Position)))
                ToggleCollapsed();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_Collapsable)
                SplitterArrow.Draw(e.Graphics, SplitterRectangle, Orientation, ArrowTowardsPanel1());
        }

        /// <summary>
        /// Folds the fixed panel away or brings it back.
        /// </summary>
        protected virtual void ToggleCollapsed()
        {
            if (FixedPanel == FixedPanel.Panel2)
                Panel2Collapsed = !Panel2Collapsed;
            else
                Panel1Collapsed = !Panel1Collapsed;
        }

        private bool ArrowTowardsPanel1()
        {
            return FixedPanel == FixedPanel.Panel2 ? Panel2Collapsed : !Panel1Collapsed;
        }
    }

    /// <summary>
    /// The small direction arrow drawn in the middle of a collapsable splitter.
    /// </summary>
    internal static class SplitterArrow
    {
        internal static void Draw(Graphics g, Rectangle splitter, Orientation orientation, bool towardsPanel1)
        {
            if (splitter.Width <= 0 || splitter.Height <= 0)
                return;
            Point c = new Point(splitter.Left + splitter.Width / 2, splitter.Top + splitter.Height / 2);
            const int s = 3;
            Point[] arrow;
            if (orientation == Orientation.Vertical)
                arrow = towardsPanel1
                    ? new[] { new Point(c.X - s, c.Y), new Point(c.X + s - 1, c.Y - s), new Point(c.X + s - 1, c.Y + s) }
                    : new[] { new Point(c.X + s, c.Y), new Point(c.X - s + 1, c.Y - s), new Point(c.X - s + 1, c.Y + s) };
            else
                arrow = towardsPanel1
                    ? new[] { new Point(c.X, c.Y - s), new Point(c.X - s, c.Y + s - 1), new Point(c.X + s, c.Y + s - 1) }
                    : new[] { new Point(c.X, c.Y + s), new Point(c.X - s, c.Y - s + 1), new Point(c.X + s, c.Y - s + 1) };
            g.FillPolygon(SystemBrushes.ControlDarkDark, arrow);
        }
    }
}
