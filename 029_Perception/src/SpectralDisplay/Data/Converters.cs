/*
 * Helpers that turn a hex colour string into a WPF Color and copy a GDI+ bitmap into a WPF
 * BitmapSource.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System;
using static Perception.Win32.percLib32;

namespace Perception.SpectralDisplay.Data
{
	internal class Converters
	{
		/// <summary>
		/// Strips every '#' and reads two hex digits per channel. An 8-digit string carries alpha
		/// first; any other length gets alpha 255 and RGB from the start. E.g. "#80FF0000" gives
		/// a=0x80, r=0xFF, g=0, b=0; fewer than 6 digits make Substring throw.
		/// </summary>
		internal static Color ColorFromString(string hex)
		{
			hex = hex.Replace("#", "");
			byte a = 255;
			byte offset = 0;

			if (hex.Length == 8)
			{
				a = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
				offset = 2;
			}

			byte r = byte.Parse(hex.Substring(0 + offset, 2), System.Globalization.NumberStyles.HexNumber);
			byte g = byte.Parse(hex.Substring(2 + offset, 2), System.Globalization.NumberStyles.HexNumber);
			byte b = byte.Parse(hex.Substring(4 + offset, 2), System.Globalization.NumberStyles.HexNumber);

			return Color.FromArgb(a, r, g, b);
		}

		/// <summary>
		/// Copies through a GDI bitmap handle that is deleted afterwards; on an exception it
		/// reports through PERC_ASSERT_FAILURE_EXCEPTION and returns null.
		/// </summary>
		internal static BitmapSource ConvertBitmap(System.Drawing.Bitmap bmp)
		{
			BitmapSource bitmapSource = null;
			try
			{
				IntPtr hBitmap = bmp.GetHbitmap();
				bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(
					hBitmap, IntPtr.Zero, Int32Rect.Empty,
					BitmapSizeOptions.FromWidthAndHeight(bmp.Width, bmp.Height));

				Win32.Gdi.DeleteObject(hBitmap);
			}
			catch (Exception ex)
			{
				PERC_ASSERT_FAILURE_EXCEPTION(ex);
			}

			return bitmapSource;
		}
	}
}
