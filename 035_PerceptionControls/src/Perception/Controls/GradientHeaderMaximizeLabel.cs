namespace Perception.Controls
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    /// <summary>
    /// The caption bar of a sheet component: its text on a dark-blue gradient, with a maximize /
    /// restore button and a close button at the right. The buttons raise MaximizeRequested,
    /// RestoreRequested and CloseRequested; Maximize, Restore and Close do the same from code.
    /// Each button can be hidden (Show...) or greyed out (Enable...).
    /// </summary>
    public class GradientHeaderMaximizeLabel : Label
    {
        private const int c_ButtonMargin = 2;

        private bool m_ShowMaximizeButton = true;
        private bool m_EnableMaximizeButton = true;
        private bool m_ShowCloseButton = true;
        private bool m_EnableCloseButton = true;
        private bool m_Maximized;
        private Rectangle m_HotButton = Rectangle.Empty;

        public event EventHandler MaximizeRequested;
        public event EventHandler RestoreRequested;
        public event EventHandler CloseRequested;

        public GradientHeaderMaximizeLabel()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            AutoSize = false;
            ForeColor = Color.White;
            TextAlign = ContentAlignment.MiddleLeft;
            Height = 22;
        }

        public bool ShowMaximizeButton { get { return m_ShowMaximizeButton; } set { m_ShowMaximizeButton = value; Invalidate(); } }
        public bool EnableMaximizeButton { get { return m_EnableMaximizeButton; } set { m_EnableMaximizeButton = value; Invalidate(); } }
        public bool ShowCloseButton { get { return m_ShowCloseButton; } set { m_ShowCloseButton = value; Invalidate(); } }
        public bool EnableCloseButton { get { return m_EnableCloseButton; } set { m_EnableCloseButton = value; Invalidate(); } }

        /// <summary>
        /// The left edge of the leftmost visible header button (the right edge when none shows),
        /// so that a caller can place its own buttons beside them.
        /// </summary>
        public int LastHeaderButtonLeft
        {
            get
            {
                int left = ClientSize.Width;
                if (m_ShowCloseButton)
                    left = CloseButtonBounds.Left;
                if (m_ShowMaximizeButton)
                    left = MaximizeButtonBounds.Left;
                return left - c_ButtonMargin;
            }
        }

        public void Maximize(object sender, EventArgs e)
        {
            m_Maximized = true;
            Invalidate();
            MaximizeRequested?.Invoke(this, e);
        }

        public void Restore(object sender, EventArgs e)
        {
            m_Maximized = false;
            Invalidate();
            RestoreRequested?.Invoke(this, e);
        }

        public void Close(object sender, EventArgs e)
        {
            CloseRequested?.Invoke(this, e);
        }

        private int ButtonSize
        {
            get { return Math.Max(8, ClientSize.Height - 2 * c_ButtonMargin); }
        }

        private Rectangle CloseButtonBounds
        {
            get { return new Rectangle(ClientSize.Width - c_ButtonMargin - ButtonSize, c_ButtonMargin, ButtonSize, ButtonSize); }
        }

        private Rectangle MaximizeButtonBounds
        {
            get
            {
                int right = m_ShowCloseButton ? CloseButtonBounds.Left - c_ButtonMargin : ClientSize.Width - c_ButtonMargin;
                return new Rectangle(right - ButtonSize, c_ButtonMargin, ButtonSize, ButtonSize);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Rectangle hot = HitButton(e.Location);
            if (hot != m_HotButton)
            {
                m_HotButton = hot;
                Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            m_HotButton = Rectangle.Empty;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button != MouseButtons.Left)
                return;
            if (m_ShowCloseButton && m_EnableCloseButton && CloseButtonBounds.Contains(e.Location))
                Close(this, EventArgs.Empty);
            else if (m_ShowMaximizeButton && m_EnableMaximizeButton && MaximizeButtonBounds.Contains(e.Location))
            {
                if (m_Maximized)
                    Restore(this, EventArgs.Empty);
                else
                    Maximize(this, EventArgs.Empty);
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            if (!m_ShowMaximizeButton || !m_EnableMaximizeButton || HitButton(PointToClient(Cursor.Position)) != Rectangle.Empty)
                return;
            if (m_Maximized)
                Restore(this, EventArgs.Empty);
            else
                Maximize(this, EventArgs.Empty);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle client = ClientRectangle;
            if (client.Width <= 0 || client.Height <= 0)
                return;
            Graphics g = e.Graphics;
            using (LinearGradientBrush brush = new LinearGradientBrush(client, Color.FromArgb(58, 137, 201), Color.FromArgb(27, 50, 95), LinearGradientMode.Vertical))
            {
                g.FillRectangle(brush, client);
            }
            Rectangle textRoom = new Rectangle(4, 0, Math.Max(0, LastHeaderButtonLeft - 4), client.Height);
            TextRenderer.DrawText(g, Text, Font, textRoom, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);

            if (m_ShowMaximizeButton)
                DrawButton(g, MaximizeButtonBounds, m_EnableMaximizeButton, false);
            if (m_ShowCloseButton)
                DrawButton(g, CloseButtonBounds, m_EnableCloseButton, true);
        }

        private Rectangle HitButton(Point location)
        {
            if (m_ShowCloseButton && CloseButtonBounds.Contains(location))
                return CloseButtonBounds;
            if (m_ShowMaximizeButton && MaximizeButtonBounds.Contains(location))
                return MaximizeButtonBounds;
            return Rectangle.Empty;
        }

        private void DrawButton(Graphics g, Rectangle bounds, bool enabled, bool close)
        {
            if (enabled && bounds == m_HotButton)
            {
                using (Brush hot = new SolidBrush(Color.FromArgb(80, Color.White)))
                    g.FillRectangle(hot, bounds);
            }
            Rectangle glyph = Rectangle.Inflate(bounds, -bounds.Width / 4, -bounds.Height / 4);
            using (Pen pen = new Pen(enabled ? ForeColor : Color.Gray, 2))
            {
                if (close)
                {
                    g.DrawLine(pen, glyph.Left, glyph.Top, glyph.Right, glyph.Bottom);
                    g.DrawLine(pen, glyph.Left, glyph.Bottom, glyph.Right, glyph.Top);
                }
                else if (m_Maximized)
                {
                    Rectangle back = new Rectangle(glyph.Left + glyph.Width / 3, glyph.Top, glyph.Width * 2 / 3, glyph.Height * 2 / 3);
                    Rectangle front = new Rectangle(glyph.Left, glyph.Top + glyph.Height / 3, glyph.Width * 2 / 3, glyph.Height * 2 / 3);
                    g.DrawRectangle(pen, back);
                    g.DrawRectangle(pen, front);
                }
                else
                {
                    g.DrawRectangle(pen, glyph);
                }
            }
        }
    }
}
