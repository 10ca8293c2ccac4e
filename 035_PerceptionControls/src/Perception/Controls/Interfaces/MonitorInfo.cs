namespace Perception.Controls.Interfaces
{
    /// <summary>
    /// What the video test found about one monitor.
    /// </summary>
    public class MonitorInfo
    {
        public string Name { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int BitsPerPixel { get; set; }
        public bool Primary { get; set; }

        /// <summary>
        /// Full-screen frames drawn per second in the test.
        /// </summary>
        public double FramesPerSecond { get; set; }
    }
}
