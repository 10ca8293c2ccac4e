// Part of the MATLAB Runtime stand-in (MWMCR): a plain drawing of the compiled M-function
// eDriveContour(IsVisible, interpolationMethod, X, Y, Z, xsize, ysize, xLabel, yLabel, zLabel, isolineStep,
// bShowPoints, xMin, xMax, yMin, yMax, zMin, zMax). Outputs: [0] a PNG image of xsize x ysize pixels as a
// byte[N, 1]; [1] a double[1, 1] that is 1 when no map could be drawn (fewer than three points, X, Y and Z
// of different lengths, points or limits that span no area) and 0 otherwise. The map colours Z between the
// points by inverse-distance weighting (whatever interpolation method is named), from blue at zMin to red
// at zMax, draws an iso-line every isolineStep (none when 0), marks the points when bShowPoints is not 0,
// and writes the limits and the three labels around it. IsVisible is ignored: no figure window is opened.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace MathWorks.MATLAB.NET.Utility
{
    internal static class ContourFigure
    {
        private const int LEFT = 60;
        private const int RIGHT = 80;
        private const int TOP = 15;
        private const int BOTTOM = 45;

        internal static object[] Evaluate(int numArgsOut, object[] args)
        {
            if (args.Length < 18)
            {
                throw new ArgumentException("Not enough input arguments.");
            }
            if (numArgsOut > 2)
            {
                throw new ArgumentException("Too many output arguments.");
            }
            double[] x = ToDoubles(args[2]);
            double[] y = ToDoubles(args[3]);
            double[] z = ToDoubles(args[4]);
            double[] limits = args.Skip(12).Take(6).Select(Convert.ToDouble).ToArray();
            bool early = x.Length < 3 || y.Length != x.Length || z.Length != x.Length
                || x.Min() == x.Max() || y.Min() == y.Max() || !(limits[1] > limits[0]) || !(limits[3] > limits[2]);

            byte[] png;
            using (var bitmap = new Bitmap(Convert.ToInt32(args[5]), Convert.ToInt32(args[6]), PixelFormat.Format32bppArgb))
            {
                var plot = new Rectangle(LEFT, TOP, bitmap.Width - LEFT - RIGHT, bitmap.Height - TOP - BOTTOM);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                }
                if (!early && plot.Width > 0 && plot.Height > 0)
                {
                    DrawMap(bitmap, plot, x, y, z, limits, Convert.ToDouble(args[10]));
                }
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    DrawFrame(g, plot, early ? null : Convert.ToDouble(args[11]) != 0 ? new[] { x, y } : null, limits,
                        Convert.ToString(args[7]), Convert.ToString(args[8]), Convert.ToString(args[9]));
                }
                using (var stream = new MemoryStream())
                {
                    bitmap.Save(stream, ImageFormat.Png);
                    png = stream.ToArray();
                }
            }

            var image = new byte[png.Length, 1];
            for (int i = 0; i < png.Length; i++)
            {
                image[i, 0] = png[i];
            }
            var outputs = new object[] { image, new double[,] { { early ? 1 : 0 } } };
            return outputs.Take(Math.Max(1, numArgsOut)).ToArray();
        }

        private static double[] ToDoubles(object value)
        {
            return value is Array array ? array.Cast<object>().Select(Convert.ToDouble).ToArray() : new[] { Convert.ToDouble(value) };
        }

        private static void DrawMap(Bitmap bitmap, Rectangle plot, double[] x, double[] y, double[] z, double[] limits, double isolineStep)
        {
            double xSpan = x.Max() - x.Min();
            double ySpan = y.Max() - y.Min();
            var grid = new double[plot.Width, plot.Height];
            for (int px = 0; px < plot.Width; px++)
            {
                double gx = limits[0] + (px + 0.5) / plot.Width * (limits[1] - limits[0]);
                for (int py = 0; py < plot.Height; py++)
                {
                    double gy = limits[3] - (py + 0.5) / plot.Height * (limits[3] - limits[2]);
                    double weights = 0;
                    double sum = 0;
                    for (int i = 0; i < x.Length; i++)
                    {
                        double dx = (gx - x[i]) / xSpan;
                        double dy = (gy - y[i]) / ySpan;
                        double w = 1 / Math.Max(dx * dx + dy * dy, 1e-12);
                        weights += w;
                        sum += w * z[i];
                    }
                    grid[px, py] = sum / weights;
                }
            }

            int[] pixels = new int[bitmap.Width * bitmap.Height];
            BitmapData data = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
            for (int px = 0; px < plot.Width; px++)
            {
                for (int py = 0; py < plot.Height; py++)
                {
                    bool isoline = isolineStep > 0 && ((px + 1 < plot.Width && Band(grid[px + 1, py], limits[4], isolineStep) != Band(grid[px, py], limits[4], isolineStep))
                        || (py + 1 < plot.Height && Band(grid[px, py + 1], limits[4], isolineStep) != Band(grid[px, py], limits[4], isolineStep)));
                    Color color = isoline ? Color.Black : MapColor(grid[px, py], limits[4], limits[5]);
                    pixels[(plot.Top + py) * bitmap.Width + plot.Left + px] = color.ToArgb();
                }
            }
            Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
            bitmap.UnlockBits(data);
        }

        private static double Band(double z, double zMin, double step)
        {
            return Math.Floor((z - zMin) / step);
        }

        /// <summary>
        /// Blue at zMin through green to red at zMax.
        /// </summary>
        private static Color MapColor(double z, double zMin, double zMax)
        {
            double t = zMax > zMin ? Math.Max(0, Math.Min(1, (z - zMin) / (zMax - zMin))) : 0.5;
            Func<double, int> channel = centre => (int)(255 * Math.Max(0, Math.Min(1, 1.5 - Math.Abs(4 * t - centre))));
            return Color.FromArgb(channel(3), channel(2), channel(1));
        }

        private static void DrawFrame(Graphics g, Rectangle plot, double[][] points, double[] limits, string xLabel, string yLabel, string zLabel)
        {
            using (var font = new Font(FontFamily.GenericSansSerif, 8))
            {
                if (points != null)
                {
                    for (int i = 0; i < points[0].Length; i++)
                    {
                        float px = plot.Left + (float)((points[0][i] - limits[0]) / (limits[1] - limits[0]) * plot.Width);
                        float py = plot.Bottom - (float)((points[1][i] - limits[2]) / (limits[3] - limits[2]) * plot.Height);
                        g.FillEllipse(Brushes.Black, px - 2, py - 2, 4, 4);
                    }
                }
                g.DrawRectangle(Pens.Black, plot);
                g.DrawString(limits[0].ToString("G4"), font, Brushes.Black, plot.Left, plot.Bottom + 2);
                string xMax = limits[1].ToString("G4");
                g.DrawString(xMax, font, Brushes.Black, plot.Right - g.MeasureString(xMax, font).Width, plot.Bottom + 2);
                g.DrawString(xLabel, font, Brushes.Black, plot.Left + (plot.Width - g.MeasureString(xLabel, font).Width) / 2, plot.Bottom + 20);
                g.DrawString(limits[3].ToString("G4"), font, Brushes.Black, 18, plot.Top);
                g.DrawString(limits[2].ToString("G4"), font, Brushes.Black, 18, plot.Bottom - font.Height);
                DrawUpwards(g, yLabel, font, 2, plot.Top + plot.Height / 2);

                // Colour bar: zMax at its top, zMin at its bottom.
                var bar = new Rectangle(plot.Right + 10, plot.Top, 12, plot.Height);
                for (int py = 0; py < bar.Height; py++)
                {
                    double z = limits[5] - (py + 0.5) / bar.Height * (limits[5] - limits[4]);
                    using (var pen = new Pen(MapColor(z, limits[4], limits[5])))
                    {
                        g.DrawLine(pen, bar.Left, bar.Top + py, bar.Right, bar.Top + py);
                    }
                }
                g.DrawRectangle(Pens.Black, bar);
                g.DrawString(limits[5].ToString("G4"), font, Brushes.Black, bar.Right + 2, bar.Top);
                g.DrawString(limits[4].ToString("G4"), font, Brushes.Black, bar.Right + 2, bar.Bottom - font.Height);
                DrawUpwards(g, zLabel, font, bar.Right + 2 + font.Height * 2, bar.Top + bar.Height / 2);
            }
        }

        /// <summary>
        /// Writes text turned a quarter to the left, centred on y, its top at x.
        /// </summary>
        private static void DrawUpwards(Graphics g, string text, Font font, float x, float y)
        {
            var state = g.Save();
            g.TranslateTransform(x, y);
            g.RotateTransform(-90);
            g.DrawString(text, font, Brushes.Black, -g.MeasureString(text, font).Width / 2, 0);
            g.Restore(state);
        }
    }
}
