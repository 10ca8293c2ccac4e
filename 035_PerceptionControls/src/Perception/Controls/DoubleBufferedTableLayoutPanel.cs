namespace Perception.Controls
{
    using System.Windows.Forms;

    /// <summary>
    /// A table layout panel that paints through a back buffer, so rows added and removed at run
    /// time redraw without flicker.
    /// </summary>
    public class DoubleBufferedTableLayoutPanel : TableLayoutPanel
    {
        public DoubleBufferedTableLayoutPanel()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
        }
    }
}
