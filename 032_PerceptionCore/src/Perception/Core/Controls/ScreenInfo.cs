namespace Perception.Core.Controls
{
    using System.Drawing;

    /// <summary>
    /// The resolution of the screen in dots per inch.
    /// </summary>
    public static class ScreenInfo
    {
        public static float DpiX
        {
            get { return Measure(g => g.DpiX); }
        }

        public static float DpiY
        {
            get { return Measure(g => g.DpiY); }
        }

        private static float Measure(System.Func<Graphics, float> dpi)
        {
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                // A bitmap's graphics have the screen's resolution of this machine.
                return dpi(graphics);
            }
        }
    }
}
