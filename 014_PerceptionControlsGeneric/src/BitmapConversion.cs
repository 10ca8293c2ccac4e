/*
 * Extension methods that move images between a GDI+ Bitmap and a WPF BitmapSource. Each one
 * encodes the image into an in-memory stream and decodes it on the other side. Every result is
 * independent of that stream, which is disposed before the method returns.
 */
using System.Drawing;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Perception.Win32;
using Rectangle = System.Windows.Int32Rect;
using System.IO;
using System.Drawing.Imaging;

namespace Perception.Controls.Generic
{
    public static class BitmapConversion
    {
        public static Bitmap ToWinFormsBitmap(this BitmapSource bitmapsource)
        {
            using (var outStream = new MemoryStream())
            {
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapsource));
                enc.Save(outStream);
                // A GDI+ Bitmap loaded from a stream needs that stream open for its whole
                // lifetime, so it is copied into a new Bitmap with no tie to outStream.
                using (var bitmap = new Bitmap(outStream))
                {
                    return new Bitmap(bitmap);
                }
            }
        }

        public static BitmapSource ToWpfBitmap(this Bitmap bitmap)
        {
            using (var ms = new MemoryStream())
            {
                bitmap.Save(ms, ImageFormat.Png);

                // Saving leaves the stream positioned at its end; rewinding lets the decoder read
                // from the first byte.
                ms.Position = 0;

                var bi = new BitmapImage();
                bi.BeginInit();
                // OnLoad makes EndInit read the whole stream at once, so disposing ms on return
                // does not break the image.
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.StreamSource = ms;
                bi.EndInit();
                // Freezing makes the image immutable and usable from threads other than the one
                // that created it.
                bi.Freeze();

                return bi;
            }
        }

        /// <summary>
        /// Same steps as ToWpfBitmap: PNG into memory, rewound, decoded with OnLoad caching, then
        /// frozen.
        /// </summary>
        public static BitmapSource ToWpfBitmapWithPngStream(this Bitmap bitmap)
        {
            using (var ms = new MemoryStream())
            {
                bitmap.Save(ms, ImageFormat.Png);

                ms.Position = 0;

                var bi = new BitmapImage();
                bi.BeginInit();
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.StreamSource = ms;
                bi.EndInit();
                bi.Freeze();

                return bi;
            }
        }
    }
}
