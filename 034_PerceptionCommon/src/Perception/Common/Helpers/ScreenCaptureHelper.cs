namespace Perception.Common.Helpers
{
    using System.Drawing;
    using System.Windows.Forms;

    public static class ScreenCaptureHelper
    {
        /// <summary>
        /// A picture of the control as it is drawn now; null for no control or one of no size.
        /// </summary>
        public static Bitmap CaptureControl(Control control)
        {
            if (control == null || control.Width <= 0 || control.Height <= 0)
            {
                return null;
            }
            Bitmap bitmap = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
            return bitmap;
        }
    }
}
