namespace Perception.Controls
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A group box whose frame is drawn in BorderColor.
    /// </summary>
    public class GroupBoxEx : GroupBox
    {
        private Color m_BorderColor = SystemColors.ControlDark;

        public GroupBoxEx()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public Color BorderColor
        {
            get { return m_BorderColor; }
            set { m_BorderColor = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            GroupBoxPainter.Paint(e.Graphics, this, m_BorderColor, false);
        }
    }
}
