namespace Perception.Controls
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Draws a group box frame with its caption, shared by the group boxes of this library.
    /// </summary>
    internal static class GroupBoxPainter
    {
        internal static void Paint(Graphics g, GroupBox box, Color borderColor, bool captionBar)
        {
            g.Clear(box.BackColor);
            Size text = TextRenderer.MeasureText(g, box.Text, box.Font);
            int top = captionBar ? 0 : text.Height / 2;
            Rectangle frame = new Rectangle(0, top, box.Width - 1, box.Height - top - 1);
            using (Pen pen = new Pen(borderColor))
            {
                if (captionBar)
                {
                    using (Brush bar = new SolidBrush(borderColor))
                        g.FillRectangle(bar, 0, 0, box.Width, text.Height + 2);
                    g.DrawRectangle(pen, frame);
                    TextRenderer.DrawText(g, box.Text, box.Font, new Point(4, 1), SystemColors.HighlightText);
                    return;
                }
                g.DrawRectangle(pen, frame);
            }
            if (!string.IsNullOrEmpty(box.Text))
            {
                Rectangle caption = new Rectangle(6, 0, text.Width + 2, text.Height);
                using (Brush back = new SolidBrush(box.BackColor))
                    g.FillRectangle(back, caption);
                TextRenderer.DrawText(g, box.Text, box.Font, caption, box.Enabled ? box.ForeColor : SystemColors.GrayText);
            }
        }
    }
}
