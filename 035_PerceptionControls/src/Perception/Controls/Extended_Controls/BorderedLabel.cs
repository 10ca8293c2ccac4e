namespace Perception.Controls.Extended_Controls
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A label with a one-pixel frame in BorderColor around its client area.
    /// </summary>
    public class BorderedLabel : Label
    {
        private Color m_BorderColor = Color.Black;

        public BorderedLabel()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            Padding = new Padding(3);
        }

        public Color BorderColor
        {
            get { return m_BorderColor; }
            set
            {
                m_BorderColor = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(m_BorderColor))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            }
        }
    }
}
