/*
 * Wraps a native MATLAB plotter to draw a contour plot from x, y and z point arrays. The
 * constructor builds the plotter on a background task, but only when the MATLAB runtime library
 * has loaded. CreatePlot and Dispose both wait on that task before they use or drop the plotter.
 * CreatePlot replaces missing input with a flat three-point placeholder and takes axis ranges from
 * the data or from the fixed settings. It returns the plotter's result, or null when the object is
 * disposed or no plotter exists.
 */
using PerceptionMATLABNative;
using System;
using System.Threading.Tasks;
using System.Linq;
using Perception.Core.Diagnostics;

namespace Perception.MATLAB
{
    public class MatlabContourPlot : IDisposable
    {
        private MatlabPlotter _plotter = null;
        private Task _plotterCreationTask = null;
        private object _lock = new object();
        public MatlabContourPlot()
        {
            if (MatlabSupport.IsMATLABSupported)
            {
                // Creation runs off the calling thread. If it fails, _plotter stays null, so later
                // CreatePlot calls return null instead of throwing.
                _plotterCreationTask = Task.Factory.StartNew(() =>
                {
                    try
                    {
                        _plotter = new MatlabPlotter();
                    }
                    catch (Exception e)
                    {
                        DiagnosticsLogger.ReportException(e);
                        DiagnosticsLogger.Assert(false, @"Delete the cache folder: %TEMP%\USER\mcrCacheX.X");
                        // MATLAB is installed but the matlab license is missing.  Attempting to use MATLAB will cause the application to crash.
                    }
                });
            }
        }
        public int IsoLineInterval { get; set; }
        public string LabelXAxis { get; set; }
        public string LabelYAxis { get; set; }
        public string LabelZAxis { get; set; }
        public bool ShowMatlabWindow { get; set; }
        public double FixedXMin { get; set; }
        public double FixedXMax { get; set; }
        public double FixedYMin { get; set; }
        public double FixedYMax { get; set; }
        public double FixedZMin { get; set; }
        public double FixedZMax { get; set; }
        public bool ShowPoints { get; set; }
        public bool UseFixedXValues { get; set; }
        public bool UseFixedYValues { get; set; }
        public bool UseFixedZValues { get; set; }

        public object[] CreatePlot(double[] x, double[] y, double[] z, int width, int height)
        {
            if (disposedValue)
            {
                return null;
            }

            // Blocks until the background creation has finished, so _plotter holds its final
            // value. When MATLAB is unsupported the task is null and nothing waits.
            _plotterCreationTask?.Wait();

            int isoLineInterval = IsoLineInterval;
            int showPoints = ShowPoints ? 1 : 0;
            double exandXByFactor = 1.05;
            // Any null or empty array swaps in a triangle with all-zero z values and turns off iso
            // lines and points. This keeps Min and Max below from running on an empty array.
            if (x == null || x.Length == 0 || y == null || y.Length == 0 || z == null || z.Length == 0)
            {
                x = new double[] { 0, 1, 1 };
                y = new double[] { 0, 0, 1 };
                z = new double[3];
                isoLineInterval = 0;
                showPoints = 0;
            }
            double xmin;
            double xmax;
            if (UseFixedXValues)
            {
                xmin = FixedXMin;
                xmax = FixedXMax;
            }
            else
            {
                xmin = x.Min();
                // Pushes each bound outward by 5%. For example, a min of 2 becomes 2/1.05 ≈ 1.905,
                // a min of -2 becomes -2.1, and a max of 10 becomes 10.5. A bound of exactly 0
                // stays 0.
                xmin = xmin <= 0 ? xmin*exandXByFactor : xmin / exandXByFactor;
                xmax = x.Max();
                xmax = xmax >= 0 ? xmax*exandXByFactor : xmax / exandXByFactor;
            }
            double ymin;
            double ymax;
            if (UseFixedYValues)
            {
                ymin = FixedYMin;
                ymax = FixedYMax;
            }
            else
            {
                ymin = y.Min();
                ymin = ymin <= 0 ? ymin*exandXByFactor : ymin / exandXByFactor;
                ymax = y.Max();
                ymax = ymax >= 0 ? ymax*exandXByFactor : ymax / exandXByFactor;
            }
            double zmin;
            double zmax;
            if (UseFixedZValues)
            {
                zmin = FixedZMin;
                zmax = FixedZMax;
            }
            else
            {
                // Unlike x and y, the z range is used as-is, without padding.
                zmin = z.Min();
                zmax = z.Max();
            }
            // The null-conditional call returns null when the plotter was never created, either
            // because MATLAB is unsupported or because construction failed.
            return _plotter?.eDriveContour(2,
                       ShowMatlabWindow ? 1 : 0,
                       "linear",
                       x,
                       y,
                       z,
                       width,
                       height,
                       LabelXAxis,
                       LabelYAxis,
                       LabelZAxis,
                       isoLineInterval,
                       showPoints,
                       xmin,
                       xmax,
                       ymin,
                       ymax,
                       zmin,
                       zmax);
        }


        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_plotterCreationTask != null)
                    {
                        // Waits for creation to finish before disposing the task, since a Task
                        // cannot be disposed while it is still running.
                        _plotterCreationTask.Wait();
                        _plotterCreationTask.Dispose();
                    }
                    _plotterCreationTask = null;
                    _plotter = null;
                }

                // Set on every path, so any later CreatePlot call returns null at once.
                disposedValue = true;
            }
        }


        // This code added to correctly implement the disposable pattern.
        void IDisposable.Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
