namespace Perception.Common
{
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// Scales icons and images to the sizes of menus, buttons and dialogs.
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// The icon's image of the size closest to width x height, scaled to exactly that size; null for
        /// no icon.
        /// </summary>
        public static Image GetResizedImageFromIcon(Icon icon, int width, int height)
        {
            if (icon == null)
            {
                return null;
            }
            using (Icon sized = new Icon(icon, width, height))
            using (Bitmap bitmap = sized.ToBitmap())
            {
                return GetResizedImage(bitmap, width, height);
            }
        }

        public static Image GetResizedImageFromIcon(Icon icon, Size size)
        {
            return GetResizedImageFromIcon(icon, size.Width, size.Height);
        }

        /// <summary>
        /// A new bitmap of width x height with the image drawn into it; null for no image.
        /// </summary>
        public static Image GetResizedImage(Image image, int width, int height)
        {
            if (image == null)
            {
                return null;
            }
            Bitmap result = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(result))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, 0, 0, width, height);
            }
            return result;
        }
    }
}
