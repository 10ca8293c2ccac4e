/*
 * Builds a WinForms cursor from a bitmap by writing a one-image cursor file into memory and
 * loading it back. CreateCursor owns the stream, and WriteCursorFile fills it but leaves it open.
 * The stream is rewound before the Cursor constructor reads it.
 */
namespace Perception.Common.Helpers
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Forms;

    public static class CursorHelper
    {
        /// <summary>
        /// A mouse cursor of the bitmap whose hot spot (the point that clicks) is at x, y.
        /// </summary>
        public static Cursor CreateCursor(Bitmap bitmap, int xHotSpot, int yHotSpot)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                WriteCursorFile(stream, bitmap, xHotSpot, yHotSpot);
                // The writer left the position at the end; without rewinding, the Cursor
                // constructor would read nothing.
                stream.Position = 0;
                return new Cursor(stream);
            }
        }

        /// <summary>
        /// Writes a cursor file (.cur) of one 32-bit image: the header with the hot spot, then the
        /// image as a bottom-up device-independent bitmap with its transparency mask.
        /// </summary>
        private static void WriteCursorFile(Stream stream, Bitmap bitmap, int xHotSpot, int yHotSpot)
        {
            int width = bitmap.Width;
            int height = bitmap.Height;
            // Mask rows hold one bit per pixel, padded to 4 bytes: width 20 gives (51 / 32) * 4 =
            // 4 bytes, width 40 gives 8.
            int maskStride = ((width + 31) / 32) * 4;
            // 40-byte info header, 4 bytes per pixel, then the mask: 32 x 32 gives 40 + 4096 + 128
            // = 4264.
            int imageSize = 40 + width * height * 4 + maskStride * height;
            BinaryWriter writer = new BinaryWriter(stream);
            // File header: reserved 0, type 2 for a cursor, one image.
            writer.Write((short)0);
            writer.Write((short)2);
            writer.Write((short)1);
            // Directory entry; width and height are cast to a byte, so only the low 8 bits remain
            // (256 becomes 0).
            writer.Write((byte)width);
            writer.Write((byte)height);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((short)xHotSpot);
            writer.Write((short)yHotSpot);
            writer.Write(imageSize);
            // The image starts after the 6-byte file header and the single 16-byte directory
            // entry.
            writer.Write(6 + 16);
            writer.Write(40);
            writer.Write(width);
            // The bitmap header counts the colour rows and the mask rows together, hence twice the
            // height.
            writer.Write(height * 2);
            writer.Write((short)1);
            writer.Write((short)32);
            writer.Write(0);
            writer.Write(width * height * 4 + maskStride * height);
            writer.Write(0);
            writer.Write(0);
            writer.Write(0);
            writer.Write(0);
            byte[] mask = new byte[maskStride * height];
            // Rows go out bottom to top, as a bottom-up bitmap requires, each pixel as B, G, R, A.
            for (int y = height - 1; y >= 0; y--)
            {
                for (int x = 0; x < width; x++)
                {
                    Color color = bitmap.GetPixel(x, y);
                    writer.Write(color.B);
                    writer.Write(color.G);
                    writer.Write(color.R);
                    writer.Write(color.A);
                    if (color.A == 0)
                    {
                        // Fully transparent pixels set their mask bit, high bit first, in the same
                        // bottom-up row order: x 10 on the bottom row sets byte 1, bit 0x20.
                        mask[(height - 1 - y) * maskStride + x / 8] |= (byte)(0x80 >> (x % 8));
                    }
                }
            }
            writer.Write(mask);
            // Flushed, not disposed, because disposing the writer would close the stream that
            // CreateCursor still reads.
            writer.Flush();
        }
    }
}
