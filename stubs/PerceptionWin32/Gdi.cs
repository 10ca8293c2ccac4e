// Part of the Windows API stand-in: the gdi32 calls that the parts make. BitBlt hands on to the BitBlt of
// Mono's GDI+ library (libgdiplus, which Mono's configuration maps gdi32 to), where a device context is a
// System.Drawing.Graphics' GetHdc handle. A bitmap handle (Bitmap.GetHbitmap) is a GDI+ image there, so
// DeleteObject disposes that image. GetDeviceCaps answers for the screen, the one device the parts ask about.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Perception.Win32
{
    public static class Gdi
    {
        public enum TernaryRasterOperations : uint
        {
            SRCCOPY = 0x00CC0020
        }

        private const int VERTRES = 10;
        private const int LOGPIXELSY = 90;
        private const int DESKTOPVERTRES = 117;

        [DllImport("gdi32", EntryPoint = "BitBlt")]
        private static extern int NativeBitBlt(IntPtr hdc, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);

        [DllImport("gdiplus")]
        private static extern int GdipDisposeImage(IntPtr image);

        public static bool BitBlt(IntPtr hdc, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop)
        {
            return NativeBitBlt(hdc, nXDest, nYDest, nWidth, nHeight, hdcSrc, nXSrc, nYSrc, dwRop) != 0;
        }

        public static bool DeleteObject(IntPtr hObject)
        {
            return hObject != IntPtr.Zero && GdipDisposeImage(hObject) == 0;
        }

        /// <summary>Screen height in pixels (VERTRES, DESKTOPVERTRES: no scaling here) and dots per inch (LOGPIXELSY); 0 for other indices.</summary>
        public static int GetDeviceCaps(IntPtr hdc, int nIndex)
        {
            switch (nIndex)
            {
                case VERTRES:
                case DESKTOPVERTRES:
                    return Screen.PrimaryScreen.Bounds.Height;
                case LOGPIXELSY:
                    using (Graphics screen = Graphics.FromHwnd(IntPtr.Zero))
                        return (int)Math.Round(screen.DpiY);
                default:
                    return 0;
            }
        }
    }
}
