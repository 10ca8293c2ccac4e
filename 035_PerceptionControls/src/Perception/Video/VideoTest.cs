/*
 * Builds a new MonitorInfoCollection with one entry per screen. Only after every screen has been
 * measured does it swap the collection into s_Results under s_Lock, so Results always returns a
 * complete set, which is empty before the first run. StartTest runs the test either on the calling
 * thread with a wait cursor, or on a background thread that no caller waits for. The frame rate is
 * timed by drawing into an off-screen bitmap; nothing is shown on screen.
 */
namespace Perception.Video
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Threading;
    using System.Windows.Forms;
    using Perception.Controls.Interfaces;

    /// <summary>
    /// The video test: for each monitor it notes size, colour depth and whether it is the
    /// primary one, and measures how many full-screen frames per second can be drawn (into an
    /// image of the monitor's size). Modal runs wait for the result; otherwise the test runs in
    /// the background. Results holds the last complete result.
    /// </summary>
    public static class VideoTest
    {
        /// <summary>
        /// Number of frames drawn per measurement.
        /// </summary>
        private const int c_Frames = 20;

        private static readonly object s_Lock = new object();
        private static MonitorInfoCollection s_Results = new MonitorInfoCollection();

        public static MonitorInfoCollection Results
        {
            get
            {
                lock (s_Lock)
                    return s_Results;
            }
        }

        public static void StartTest(bool modal)
        {
            if (modal)
            {
                Cursor cursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    Run();
                }
                finally
                {
                    // The previous cursor is restored even when the run throws.
                    Cursor.Current = cursor;
                }
                return;
            }
            // A background thread does not keep the process alive. Callers see the new result only
            // by reading Results later.
            Thread thread = new Thread(Run) { IsBackground = true, Name = "VideoTest" };
            thread.Start();
        }

        private static void Run()
        {
            MonitorInfoCollection results = new MonitorInfoCollection();
            Screen[] screens = Screen.AllScreens;
            for (int i = 0; i < screens.Length; i++)
            {
                Screen screen = screens[i];
                // A screen without a device name is named by its position, for example "Monitor 1"
                // for the first.
                results.Add(new MonitorInfo
                {
                    Name = string.IsNullOrEmpty(screen.DeviceName) ? "Monitor " + (i + 1) : screen.DeviceName,
                    Width = screen.Bounds.Width,
                    Height = screen.Bounds.Height,
                    BitsPerPixel = screen.BitsPerPixel,
                    Primary = screen.Primary,
                    FramesPerSecond = MeasureFrameRate(screen.Bounds.Size)
                });
            }
            lock (s_Lock)
                s_Results = results;
        }

        private static double MeasureFrameRate(Size size)
        {
            // An empty size yields 0 instead of creating a bitmap.
            if (size.Width <= 0 || size.Height <= 0)
                return 0;
            using (Bitmap frame = new Bitmap(size.Width, size.Height))
            using (Graphics g = Graphics.FromImage(frame))
            using (Pen pen = new Pen(Color.Blue, 2))
            {
                Stopwatch watch = Stopwatch.StartNew();
                for (int n = 0; n < c_Frames; n++)
                {
                    // The red part of the gradient steps by 10 per frame, from 0 up to 190 over 20
                    // frames, so each frame differs.
                    using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(Point.Empty, size), Color.White, Color.FromArgb(n * 10 % 256, 128, 255), LinearGradientMode.Vertical))
                        g.FillRectangle(brush, 0, 0, size.Width, size.Height);
                    for (int x = 0; x < size.Width; x += 16)
                        g.DrawLine(pen, x, (int)(size.Height / 2 * (1 + Math.Sin((x + n * 8) / 50.0))), x + 16, (int)(size.Height / 2 * (1 + Math.Sin((x + 16 + n * 8) / 50.0))));
                }
                watch.Stop();
                // Example: 20 frames in 0.5 s give 40 frames per second. A zero elapsed time gives
                // 0.
                return watch.Elapsed.TotalSeconds > 0 ? c_Frames / watch.Elapsed.TotalSeconds : 0;
            }
        }
    }
}
