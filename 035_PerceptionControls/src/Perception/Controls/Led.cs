/*
 * Draws a round status light. Setting LedColor or LedState stores the value and invalidates the
 * control; OnPaint then picks the lit or darkened color from both and draws a centered circle with
 * an outline, plus a white highlight while the light is on.
 */
namespace Perception.Controls
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    /// <summary>
    /// A round status light: lit in LedColor while LedState is On, a dark shade of it while Off.
    /// </summary>
    public class Led : Control
    {
        private LedColor m_LedColor = LedColor.Green;
        private LedState m_LedState = LedState.Off;

        public Led()
        {
            // Double-buffered custom painting with repaint on resize, so the circle is redrawn
            // whole whenever the size changes; a transparent BackColor is allowed.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            Size = new Size(16, 16);
        }

        public LedColor LedColor
        {
            get { return m_LedColor; }
            set { m_LedColor = value; Invalidate(); }
        }

        public LedState LedState
        {
            get { return m_LedState; }
            set { m_LedState = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // One less than the smaller side keeps the one-pixel outline inside the client area; a
            // 16 x 16 control gives 15, placed at (0, 0) because (16 - 15) / 2 is 0.
            int size = System.Math.Min(ClientSize.Width, ClientSize.Height) - 1;
            if (size <= 2)
                return;
            // Any value other than Red or Orange shows as lime green.
            Color lit = m_LedColor == LedColor.Red ? Color.Red : m_LedColor == LedColor.Orange ? Color.Orange : Color.LimeGreen;
            Color color = m_LedState == LedState.On ? lit : ControlPaint.Dark(lit, 0.5f);
            Rectangle bounds = new Rectangle((ClientSize.Width - size) / 2, (ClientSize.Height - size) / 2, size, size);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (Brush brush = new SolidBrush(color))
                e.Graphics.FillEllipse(brush, bounds);
            e.Graphics.DrawEllipse(Pens.DimGray, bounds);
            if (m_LedState == LedState.On)
            {
                // The highlight sits in the upper left of the circle; for size 15 it starts 3
                // pixels in and 3 down and is 5 wide and 3 high.
                Rectangle shine = new Rectangle(bounds.Left + size / 4, bounds.Top + size / 5, size / 3, size / 4);
                using (Brush brush = new SolidBrush(Color.FromArgb(160, Color.White)))
                    e.Graphics.FillEllipse(brush, shine);
            }
        }
    }
}
