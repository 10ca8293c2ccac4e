namespace Perception.Controls.Extended_Controls
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A section caption on a transparent background: the text, then a line in LineColor with a
    /// one-pixel shadow line in LineShadowColor below it, running from the text to the right edge.
    /// </summary>
    public class TransparentLinedLabel : Label
    {
        private Color m_LineColor = SystemColors.ControlDark;
        private Color m_LineShadowColor = SystemColors.ControlLightLight;

        public TransparentLinedLabel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Transparent;
            AutoSize = false;
            TextAlign = ContentAlignment.MiddleLeft;
        }

        public Color LineColor
        {
            get { return m_LineColor; }
            set { m_LineColor = value; Invalidate(); }
        }

        public Color LineShadowColor
        {
            get { return m_LineShadowColor; }
            set { m_LineShadowColor = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            LinedLabelPainter.Paint(e.Graphics, this, m_LineColor, m_LineShadowColor, HorizontalAlignment.Left);
        }
    }
}
