/*
 * Draws its caption and separator through LinedLabelPainter, choosing the alignment from
 * CaptionPosition.
 */
namespace Perception.AcquisitionControls
{
    using System.Drawing;
    using System.Windows.Forms;
    using Perception.Controls.Extended_Controls;

    /// <summary>
    /// A separator line with a caption on it, at the left, in the middle or at the right.
    /// </summary>
    public class LinedLabel : Label
    {
        private CaptionPosition m_CaptionPosition = CaptionPosition.Left;

        public LinedLabel()
        {
            // ResizeRedraw repaints the whole control on resize so the line spans the new width.
            // Turning AutoSize off keeps the set size instead of shrinking to the text.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            AutoSize = false;
        }

        public CaptionPosition CaptionPosition
        {
            get { return m_CaptionPosition; }
            set { m_CaptionPosition = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Any position other than Center or Right is drawn left-aligned.
            HorizontalAlignment align = m_CaptionPosition == CaptionPosition.Center ? HorizontalAlignment.Center
                : m_CaptionPosition == CaptionPosition.Right ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            LinedLabelPainter.Paint(e.Graphics, this, SystemColors.ControlDark, SystemColors.ControlLightLight, align);
        }
    }
}
