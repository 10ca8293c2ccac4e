namespace Perception.Common.Helpers
{
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    public static class WindowsHelper
    {
        /// <summary>
        /// True when the point lies in the working area of one of the screens, so a window restored there can
        /// be seen.
        /// </summary>
        public static bool IsOnScreen(Point point)
        {
            return Screen.AllScreens.Any(screen => screen.WorkingArea.Contains(point));
        }
    }
}
