namespace Perception.Controls.Extended_Controls
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    /// <summary>
    /// A panel filled with a linear gradient from GradientColor1 to GradientColor2 in the direction
    /// LinearGradientMode gives, framed in BorderColor (no frame while that is empty or transparent).
    /// </summary>
    public class GradientPanel : Panel
    {
        private Color m_GradientColor1 = SystemColors.Control;
        private Color m_GradientColor2 = SystemColors.ControlDark;
        private Color m_BorderColor = Color.Empty;
        private LinearGradientMode m_LinearGradientMode = LinearGradientMode.Vertical;

        public GradientPanel()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public Color GradientColor1
        {
            get { return m_GradientColor1; }
            set { m_GradientColor1 = value; Invalidate(); }
        }

        public Color GradientColor2
        {
            get { return m_GradientColor2; }
            set { m_GradientColor2 = value; Invalidate(); }
        }

        public Color BorderColor
        {
            get { return m_BorderColor; }
            set { m_BorderColor = value; Invalidate(); }
        }

        public LinearGradientMode LinearGradientMode
        {
            get { return m_LinearGradientMode; }
            set { m_LinearGradientMode = value; Invalidate(); }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Rectangle rect = ClientRectangle;
            if (rect.Width <= 0 || rect.Height <= 0)
                return;
            using (LinearGradientBrush brush = new LinearGradientBrush(rect, m_GradientColor1, m_GradientColor2, m_LinearGradientMode))
            {
                e.Graphics.FillRectangle(brush, rect);
            }
            if (!m_BorderColor.IsEmpty && m_BorderColor.A > 0)
            {
                using (Pen pen = new Pen(m_BorderColor))
                {
                    e.Graphics.DrawRectangle(pen, 0, 0, rect.Width - 1, rect.Height - 1);
                }
            }
        }
    }
}
