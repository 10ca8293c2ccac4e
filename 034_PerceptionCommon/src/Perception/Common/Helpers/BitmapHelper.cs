namespace Perception.Common.Helpers
{
    using System.Drawing;
    using System.Drawing.Imaging;

    public static class BitmapHelper
    {
        /// <summary>
        /// A copy of the image drawn with the given opacity (0 transparent to 1 opaque), e.g. the
        /// picture dragged with the mouse.
        /// </summary>
        public static Bitmap SetBitmapOpacity(Image image, float opacity)
        {
            Bitmap result = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            using (Graphics graphics = Graphics.FromImage(result))
            using (ImageAttributes attributes = new ImageAttributes())
            {
                ColorMatrix matrix = new ColorMatrix();
                matrix.Matrix33 = opacity;
                attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
            return result;
        }
    }
}
