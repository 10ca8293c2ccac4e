namespace Perception.Controls.DigitalMeter
{
    using System.Drawing;

    /// <summary>
    /// Draws a digit (or '-' / ' ') as seven segments, the lit ones in one colour and the others
    /// in another (transparent: not drawn).
    /// </summary>
    internal static class SevenSegment
    {
        // Segments a..g: top, upper right, lower right, bottom, lower left, upper left, middle.
        private static readonly byte[] s_Digits = { 0x3F, 0x06, 0x5B, 0x4F, 0x66, 0x6D, 0x7D, 0x07, 0x7F, 0x6F };

        internal static void Draw(Graphics g, char c, RectangleF box, Color on, Color off)
        {
            int mask = c >= '0' && c <= '9' ? s_Digits[c - '0'] : c == '-' ? 0x40 : 0;
            float t = System.Math.Max(1.5f, box.Width * 0.16f);
            float x0 = box.Left, x1 = box.Right, y0 = box.Top, ym = box.Top + box.Height / 2, y1 = box.Bottom;
            RectangleF[] segments =
            {
                new RectangleF(x0 + t, y0, x1 - x0 - 2 * t, t),
                new RectangleF(x1 - t, y0 + t, t, ym - y0 - 1.5f * t),
                new RectangleF(x1 - t, ym + t / 2, t, y1 - ym - 1.5f * t),
                new RectangleF(x0 + t, y1 - t, x1 - x0 - 2 * t, t),
                new RectangleF(x0, ym + t / 2, t, y1 - ym - 1.5f * t),
                new RectangleF(x0, y0 + t, t, ym - y0 - 1.5f * t),
                new RectangleF(x0 + t, ym - t / 2, x1 - x0 - 2 * t, t),
            };
            using (Brush lit = new SolidBrush(on))
            using (Brush unlit = new SolidBrush(off))
            {
                for (int i = 0; i < segments.Length; i++)
                {
                    bool isOn = (mask & (1 << i)) != 0;
                    if (!isOn && off.A == 0)
                        continue;
                    g.FillRectangle(isOn ? lit : unlit, segments[i]);
                }
            }
        }
    }
}
