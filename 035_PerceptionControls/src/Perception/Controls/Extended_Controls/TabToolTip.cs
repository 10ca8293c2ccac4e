namespace Perception.Controls.Extended_Controls
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A tool tip whose text may hold tab characters: when OwnerDraw is set it lays the text out
    /// with its tabs expanded, so that tab-separated columns line up.
    /// </summary>
    public class TabToolTip : ToolTip
    {
        private const TextFormatFlags c_Format = TextFormatFlags.ExpandTabs | TextFormatFlags.NoPrefix | TextFormatFlags.Left | TextFormatFlags.Top;
        private const int c_Margin = 4;

        public TabToolTip()
        {
            Popup += TabToolTip_Popup;
            Draw += TabToolTip_Draw;
        }

        private void TabToolTip_Popup(object sender, PopupEventArgs e)
        {
            if (!OwnerDraw)
                return;
            string text = GetToolTip(e.AssociatedControl);
            Size size = TextRenderer.MeasureText(text, SystemFonts.StatusFont, Size.Empty, c_Format);
            e.ToolTipSize = new Size(size.Width + 2 * c_Margin, size.Height + 2 * c_Margin);
        }

        private void TabToolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            e.DrawBackground();
            e.DrawBorder();
            Rectangle room = Rectangle.Inflate(e.Bounds, -c_Margin, -c_Margin);
            TextRenderer.DrawText(e.Graphics, e.ToolTipText, SystemFonts.StatusFont, room, SystemColors.InfoText, c_Format);
        }
    }
}
