/*
 * Tests MatlabContourPlot, which needs the MATLAB runtime; the six points form a 3×2 grid of speed
 * against torque, each with an efficiency value. CreatePlot returns an object array whose first
 * element is the image as a single-column byte matrix and whose second holds a status flag, 0 for
 * a drawn map. A disposed plot returns null instead.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace Perception.MATLAB.Tests
{
    public class MatlabContourPlotTests
    {
        private static readonly double[] s_speed = { 0, 1000, 2000, 0, 1000, 2000 };
        private static readonly double[] s_torque = { 0, 0, 0, 100, 100, 100 };
        private static readonly double[] s_efficiency = { 70, 85, 90, 75, 92, 95 };

        /// <summary>
        /// Reads the status from the 1×1 double matrix in the second result slot.
        /// </summary>
        private static double Flag(object[] result)
        {
            return ((double[,])result[1])[0, 0];
        }

        [Fact]
        public void ContourPlot_WithTheRuntime_DrawsTheMap()
        {
            // Fails outright when the runtime is missing, so the plot calls are never reached
            // without it.
            Assert.True(MatlabSupport.IsMATLABSupported);
            using (var plot = new MatlabContourPlot())
            {
                plot.LabelXAxis = "Speed";
                plot.LabelYAxis = "Torque";
                plot.LabelZAxis = "Efficiency";
                plot.IsoLineInterval = 5;
                plot.ShowPoints = true;

                object[] result = plot.CreatePlot(s_speed, s_torque, s_efficiency, 400, 300);

                Assert.Equal(0, Flag(result));
                var bytes = (byte[,])result[0];
                // Copies column 0 of the byte matrix into a flat array so that Bitmap can decode
                // the encoded image.
                using (var bitmap = new Bitmap(new MemoryStream(Enumerable.Range(0, bytes.GetLength(0)).Select(i => bytes[i, 0]).ToArray())))
                {
                    Assert.Equal(new Size(400, 300), bitmap.Size);
                }
            }
        }

        [Fact]
        public void ContourPlot_FixedRangesAndEmptySeries()
        {
            using (var plot = new MatlabContourPlot())
            {
                // An empty series is swapped for a flat triangle, which still spans an area.
                Assert.Equal(0, Flag(plot.CreatePlot(new double[0], s_torque, s_efficiency, 200, 150)));

                // Fixed ranges replace the data's: a fixed x range of no width leaves no map to draw.
                plot.UseFixedXValues = true;
                plot.FixedXMin = 500;
                plot.FixedXMax = 500;
                // A minimum and maximum of 500 give the x range no width, and the flag reports 1.
                Assert.Equal(1, Flag(plot.CreatePlot(s_speed, s_torque, s_efficiency, 200, 150)));
            }
        }

        [Fact]
        public void ContourPlot_AfterDispose_ReturnsNull()
        {
            var plot = new MatlabContourPlot();
            ((System.IDisposable)plot).Dispose();

            // After Dispose through IDisposable, CreatePlot returns null and does not throw.
            Assert.Null(plot.CreatePlot(s_speed, s_torque, s_efficiency, 200, 150));
        }
    }
}
