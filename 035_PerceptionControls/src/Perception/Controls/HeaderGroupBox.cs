/*
 * Paints a group box through GroupBoxPainter in the active caption colour and places child
 * controls below a header bar one text line plus 4 pixels high.
 */
namespace Perception.Controls
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A group box whose caption stands in a coloured header bar across its top.
    /// </summary>
    public class HeaderGroupBox : GroupBox
    {
        public HeaderGroupBox()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public override Rectangle DisplayRectangle
        {
            get
            {
                // With a font height of 13, children start at y 17 plus Padding.Top, inset 1 pixel
                // left, right and bottom.
                int bar = Font.Height + 4;
                return new Rectangle(Padding.Left + 1, bar + Padding.Top, Width - Padding.Horizontal - 2, Height - bar - Padding.Vertical - 1);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            GroupBoxPainter.Paint(e.Graphics, this, SystemColors.ActiveCaption, true);
        }
    }
}
