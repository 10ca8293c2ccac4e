namespace Perception.Controls.Extended_Controls
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Draws a caption with a line beside it, shared by the lined labels.
    /// </summary>
    internal static class LinedLabelPainter
    {
        private const int c_Gap = 4;

        internal static void Paint(Graphics g, Control label, Color lineColor, Color shadowColor, HorizontalAlignment caption)
        {
            Rectangle client = label.ClientRectangle;
            const TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter;
            Size textSize = string.IsNullOrEmpty(label.Text) ? Size.Empty : TextRenderer.MeasureText(g, label.Text, label.Font, client.Size, flags);
            int textLeft = caption == HorizontalAlignment.Left ? 0
                : caption == HorizontalAlignment.Right ? client.Width - textSize.Width
                : (client.Width - textSize.Width) / 2;
            if (textSize.Width > 0)
                TextRenderer.DrawText(g, label.Text, label.Font, new Rectangle(textLeft, 0, textSize.Width, client.Height), label.Enabled ? label.ForeColor : SystemColors.GrayText, flags);

            int y = client.Height / 2;
            using (Pen line = new Pen(lineColor))
            using (Pen shadow = new Pen(shadowColor))
            {
                if (textSize.Width == 0)
                {
                    DrawLine(g, line, shadow, 0, client.Width - 1, y);
                    return;
                }
                if (textLeft - c_Gap > 0)
                    DrawLine(g, line, shadow, 0, textLeft - c_Gap, y);
                if (textLeft + textSize.Width + c_Gap < client.Width - 1)
                    DrawLine(g, line, shadow, textLeft + textSize.Width + c_Gap, client.Width - 1, y);
            }
        }

        private static void DrawLine(Graphics g, Pen line, Pen shadow, int x1, int x2, int y)
        {
            g.DrawLine(line, x1, y, x2, y);
            g.DrawLine(shadow, x1, y + 1, x2, y + 1);
        }
    }
}
