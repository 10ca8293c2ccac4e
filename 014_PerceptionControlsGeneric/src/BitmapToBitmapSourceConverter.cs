/*
 * Binding converter that turns a GDI+ Bitmap into a frozen WPF BitmapSource by way of a GDI bitmap
 * handle. In the reverse direction it hands the value back unchanged.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Perception.Win32;

namespace Perception.Controls.Generic
{
    [ValueConversion(typeof(Bitmap), typeof(ImageSource))]
    public class BitmapToBitmapSourceConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            BitmapSource bitmapSource = null;
            IntPtr hBitmap = IntPtr.Zero;

            try
            {
                var bitmap = value as Bitmap;
                // GetHbitmap creates a new GDI object on each call; the finally block deletes it
                // whether or not the conversion succeeds.
                hBitmap = bitmap.GetHbitmap();

                // Int32Rect.Empty takes the whole image, and the size options fix the result to
                // the Bitmap's own width and height.
                bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(
                    hBitmap,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromWidthAndHeight(bitmap.Width, bitmap.Height)
                    );

                bitmapSource.Freeze();
            }
            catch (Exception ex)
            {
                // A null or non-Bitmap value fails at GetHbitmap and lands here; if this call
                // returns, Convert returns null.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            finally
            {
                if (hBitmap != IntPtr.Zero)
                {
                    Gdi.DeleteObject(hBitmap);
                }
            }

            return bitmapSource;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
