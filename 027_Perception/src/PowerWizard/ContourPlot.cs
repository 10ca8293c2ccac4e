using Perception.Core.Diagnostics;
using Perception.Core.Extensions;
using Perception.MATLAB;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Collects the values of channels 0, 1 and 2 of each setpoint as x, y and z, and has MATLAB
    /// render them as a contour image on a background task. Setpoint changes only store data and
    /// signal that task. The rendered bytes are decoded on each read of Image.
    /// </summary>
    public class ContourPlot : Core.Property.PropertyChanged, IPWSetpointProcessor
    {
        #region Fields

        /// <summary>
        /// The three lists are parallel, so entry i of each belongs to the same setpoint.
        /// StoreSetpoint appends to all three together under m_LockObject.
        /// </summary>
        private List<IPWSetpointSingleValue> m_lstXAxis = new List<IPWSetpointSingleValue>();
        private List<IPWSetpointSingleValue> m_lstYAxis = new List<IPWSetpointSingleValue>();
        private List<IPWSetpointSingleValue> m_lstZAxis = new List<IPWSetpointSingleValue>();

        /// <summary>
        /// This is an auto-reset event, so each Set releases the render loop once. Several Sets
        /// made while a render is running collapse into a single further render.
        /// </summary>
        private EventWaitHandle m_WaitForDataHandle = null;
        private object m_LockObject = new object();

        private MatlabContourPlot m_DeployedMatLabComponent;
        private string m_strCreatePlotExceptionMessage = string.Empty;

        private Task MatlabRenderer;

        private CancellationTokenSource m_tokenSource;
        private CancellationToken m_CancelToken;

        /// <summary>
        /// The encoded image returned by MATLAB, read as an N-by-1 array. It is null until the
        /// first render completes and after ClearSetpoints.
        /// </summary>
        private byte[,] m_imageByteStream = null;

        private bool m_earlyReturn = false;
        private bool m_InvalidData = false;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating if fixed X values are used for Scaling
        /// </summary>
        public bool UseFixedXValues { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if fixed Y values are used for Scaling
        /// </summary>
        public bool UseFixedYValues { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if fixed Z values are used for Scaling
        /// </summary>
        public bool UseFixedZValues { get; set; }

        /// <summary>
        /// Gets or sets the Minimum X Size
        /// </summary>
        public double FixedXMin { get; set; }

        /// <summary>
        /// Gets or sets the Maximum X Size
        /// </summary>
        public double FixedXMax { get; set; } = 1000;

        /// <summary>
        /// Gets or sets the Minimum Y Size
        /// </summary>
        public double FixedYMin { get; set; }

        /// <summary>
        /// Gets or sets the Maximum Y Size
        /// </summary>
        public double FixedYMax { get; set; } = 1000;

        /// <summary>
        /// Gets or sets the Minimum Z Size
        /// </summary>
        public double FixedZMin { get; set; }

        /// <summary>
        /// Gets or sets the Maximum Z Size
        /// </summary>
        public double FixedZMax { get; set; } = 100;

        /// <summary>
        /// Gets or sets the x-intervals between contour lines.
        /// </summary>
        public int IsoLineInterval { get; set; } = 2;

        /// <summary>
        /// Gets or sets a value indicating if the data points are shown.
        /// </summary>
        public bool ShowPoints { get; set; } = false;

        private Size ImageSize { get; set; } = new Size(width: 800, height: 600);

        /// <summary>
        /// Gets or sets the x-axis label.
        /// </summary>
        public string XAxisLabel { get; set; } = Resources.IDS_CONTOURPLOT_XAXIS;

        /// <summary>
        /// Gets or sets the y-axis label.
        /// </summary>
        public string YAxisLabel { get; set; } = Resources.IDS_CONTOURPLOT_YAXIS;

        /// <summary>
        /// Gets or sets the z-axis label.
        /// </summary>
        public string ZAxisLabel { get; set; } = Resources.IDS_CONTOURPLOT_ZAXIS;

        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ContourPlot()
            : base()
        {
            // When MATLAB isn't supported, no component, event or task is created. Every later
            // m_WaitForDataHandle?.Set() then does nothing, and Image stays null.
            try
            {
                if (MatlabSupport.IsMATLABSupported == true)
                {
                    m_DeployedMatLabComponent = new MatlabContourPlot
                    {
                        LabelXAxis = this.XAxisLabel,
                        LabelYAxis = this.YAxisLabel,
                        LabelZAxis = this.ZAxisLabel
                    };
                    m_tokenSource = new CancellationTokenSource();
                    m_CancelToken = m_tokenSource.Token;
                    // Named events are visible system-wide. The Guid keeps two ContourPlot
                    // instances from signalling each other's render loop.
                    m_WaitForDataHandle = new EventWaitHandle(false, EventResetMode.AutoReset, $"MatlabMapperDataWait_{Guid.NewGuid().ToString()}");
                    // The loop checks for cancellation after each wake-up and before rendering.
                    // The Set in DisposeInternal therefore ends the loop instead of starting
                    // another render.
                    MatlabRenderer = Task.Factory.StartNew(() =>
                        {
                            while (m_WaitForDataHandle.WaitOne())
                            {
                                if (m_CancelToken.IsCancellationRequested)
                                {
                                    break;
                                }
                                UpdateEffMap();
                            }
                        }, m_CancelToken);
                }
            }
            catch { }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Disposes all the dependencies of this class
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            // The continuation is attached before the loop is told to stop. This way the MATLAB
            // component, event and token source are released only after the loop has exited and no
            // longer uses them.
            if (MatlabRenderer != null)
            {
                MatlabRenderer.ContinueWith(t =>
                {
                    m_DeployedMatLabComponent.Dispose();
                    MatlabRenderer?.Dispose();
                    m_WaitForDataHandle?.Close();
                    m_tokenSource?.Dispose();
                });
            }
            // Cancel must come before Set, so the woken loop sees the request and breaks rather
            // than rendering and waiting again.
            m_tokenSource?.Cancel();
            m_WaitForDataHandle?.Set();
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Gets whether MATLAB is properly supported, this occurs when matlab is configured
        /// properly and the correct MATLAB DLLs are located.
        /// </summary>
        public bool MatlabInitialized => MatlabSupport.IsMATLABSupported;

        /// <summary>
        /// Gets the count of setpoints contained in this setpoint processor for debug purposes
        /// </summary>
        /// <returns>The current number of stored setpoints</returns>
        public int SetpointCount
        {
            get
            {
                lock (m_LockObject)
                {
                    // Only setpoints whose three values were all non-NaN are counted.
                    return m_lstXAxis.Count;
                }
            }
        }

        /// <summary>
        /// Gets whether matlab will not render the effmap
        /// </summary>
        public bool EarlyReturn
        {
            // Reflects the second output of the last successful CreatePlot: true when its [0, 0]
            // element is nonzero.
            get
            {
                lock (m_LockObject)
                {
                    return m_earlyReturn;
                }
            }
        }

        /// <summary>
        /// Gets whether or not EffMap data within the pw points is valid for plotting
        /// </summary>
        public bool InvalidData
        {
            get
            {
                lock (m_LockObject)
                {
                    return m_InvalidData;
                }
            }
            // The assigned value is ignored; this only raises the notification. m_InvalidData must
            // be written under the lock before this setter is called.
            private set
            {
                NotifyPropertyChanged(nameof(InvalidData));
            }
        }

        /// <summary>
        /// An unchanged size returns early, so no render is requested. A new size triggers a
        /// re-render at that size.
        /// </summary>
        public void SetImageSize(ushort width, ushort height)
        {
            if(ImageSize.Height == height && ImageSize.Width == width)
            {
                return;
            }

            ImageSize = new Size(width, height);
            m_WaitForDataHandle?.Set();
        }

        /// <summary>
        /// Clears the storage of all setpoints currently known, as well as
        /// clearing the UX of any remaining results
        /// </summary>
        private void ClearSetpoints()
        {
            // The renderer is not signalled here. Clearing the bytes makes the Image getter return
            // null until the next render.
            lock (m_LockObject)
            {
                m_lstXAxis.Clear();
                m_lstYAxis.Clear();
                m_lstZAxis.Clear();
                m_imageByteStream = null;
                m_InvalidData = false;
            }
            Image = null;
        }

        /// <summary>
        /// Stores a setpoint in the results, if the value associated with the
        /// x, y, or z aren't NaN.
        /// </summary>
        /// <param name="xValue">The X Setpoint</param>
        /// <param name="yValue">the Y Setpoint</param>
        /// <param name="zValue">the Z Setpoint</param>
        private void StoreSetpoint(IPWSetpointSingleValue xValue, IPWSetpointSingleValue yValue, IPWSetpointSingleValue zValue)
        {
            // A null or NaN value in any channel drops the whole setpoint, so the three lists keep
            // equal lengths.
            if (xValue == null || double.IsNaN(xValue.Value))
            {
                return;
            }

            if (yValue == null || double.IsNaN(yValue.Value))
            {
                return;
            }

            if (zValue == null || double.IsNaN(zValue.Value))
            {
                return;
            }

            lock (m_LockObject)
            {
                m_lstXAxis.Add(xValue);
                m_lstYAxis.Add(yValue);
                m_lstZAxis.Add(zValue);
            }
        }

        /// <summary>
        /// Removes a setpoint's values within the current storage bank of x, y, and z values.  Searches
        /// for the setpoint by the x, y, and z values.
        /// </summary>
        /// <param name="xValue">The X Value Setpoint</param>
        /// <param name="yValue">The Y Value Setpoint</param>
        /// <param name="zValue">The Z Value Setpoint</param>
        private void RemoveSetpoint(IPWSetpointSingleValue xValue, IPWSetpointSingleValue yValue, IPWSetpointSingleValue zValue)
        {
            // Nothing is removed unless each value is found in its own list. List.Remove then
            // drops only the first matching entry in each.
            lock (m_LockObject)
            {
                if (!m_lstXAxis.Contains(xValue))
                {
                    return;
                }
                else if (!m_lstYAxis.Contains(yValue))
                {
                    return;
                }
                else if (!m_lstZAxis.Contains(zValue))
                {
                    return;
                }
                m_lstXAxis.Remove(xValue);
                m_lstYAxis.Remove(yValue);
                m_lstZAxis.Remove(zValue);
            }
        }

        /// <summary>
        /// Recreates the eff map currently plotted of all known setpoints, and set into
        /// the UX
        /// </summary>
        private void UpdateEffMap()
        {
            try
            {
                // Settings are copied on every render. Changing a property alone doesn't redraw;
                // it takes effect on the next signal.
                if (MatlabInitialized == true)
                {
                    m_DeployedMatLabComponent.LabelXAxis = this.XAxisLabel;
                    m_DeployedMatLabComponent.LabelYAxis = this.YAxisLabel;
                    m_DeployedMatLabComponent.LabelZAxis = this.ZAxisLabel;

                    m_DeployedMatLabComponent.UseFixedXValues = UseFixedXValues;
                    m_DeployedMatLabComponent.UseFixedYValues = UseFixedYValues;
                    m_DeployedMatLabComponent.UseFixedZValues = UseFixedZValues;

                    m_DeployedMatLabComponent.FixedXMin = FixedXMin;
                    m_DeployedMatLabComponent.FixedXMax = FixedXMax;

                    m_DeployedMatLabComponent.FixedYMin = FixedYMin;
                    m_DeployedMatLabComponent.FixedYMax = FixedYMax;

                    m_DeployedMatLabComponent.FixedZMin = FixedZMin;
                    m_DeployedMatLabComponent.FixedZMax = FixedZMax;

                    m_DeployedMatLabComponent.IsoLineInterval = IsoLineInterval;
                    m_DeployedMatLabComponent.ShowPoints = ShowPoints;

                    double[] x;
                    double[] y;
                    double[] z;
                    // Snapshots are taken under the lock so the slow CreatePlot call runs without
                    // holding it. Setpoints added meanwhile appear in the following render.
                    lock (m_LockObject)
                    {
                        x = GetValuesArray(m_lstXAxis);
                        y = GetValuesArray(m_lstYAxis);
                        z = GetValuesArray(m_lstZAxis);
                    }

                    // result[0] holds the image bytes; result[1] holds a 1-by-1 double flag.
                    var result = m_DeployedMatLabComponent.CreatePlot(x, y, z, ImageSize.Width, ImageSize.Height);
                    lock (m_LockObject)
                    {
                        m_imageByteStream = (byte[,])result[0];
                        m_earlyReturn = ((double[,])result[1])[0, 0] == 0.0 ? false : true;
                        m_InvalidData = false;
                    }

                    // These assignments only raise PropertyChanged. Listeners then read the
                    // getter, which decodes the new bytes.
                    InvalidData = false;
                    m_strCreatePlotExceptionMessage = string.Empty;
                    Image = null;
                }
                else
                {
                    DiagnosticsLogger.Assert(false, "Perception.MATLAB: Matlab not initialized");
                }
            }
            catch (Exception ex)
            {
                // With fewer than three points, a failure is neither flagged nor reported.
                if (m_lstXAxis.Count >= 3)  //As a minimum a triangle is required. Prevent exceptions in MATLAB
                {
                    lock (m_LockObject)
                    {
                        m_InvalidData = true;
                    }
                    InvalidData = true;
                    // The remembered message is cleared only by a successful render.
                    if (m_strCreatePlotExceptionMessage != ex.Message) //Don't report the same exception again.
                    {
                        DiagnosticsLogger.Assert(false, "Perception.MATLAB: Error creating contour plot");
                        DiagnosticsLogger.ReportException(ex);
                    }
                    m_strCreatePlotExceptionMessage = ex.Message;
                }
                // The bytes returned for null data replace the last rendered image.
                try //Needed to clear the old image
                {
                    var result = m_DeployedMatLabComponent.CreatePlot(null, null, null, ImageSize.Width, ImageSize.Height);
                    lock (m_LockObject)
                    {
                        m_imageByteStream = (byte[,])result[0];
                    }
                    Image = null;
                }
                catch (Exception ex1)
                {
                    percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex1);
                }
            }
        }

        /// <summary>
        /// A null list yields an empty array. Callers hold m_LockObject while passing the shared
        /// lists.
        /// </summary>
        private double[] GetValuesArray(List<IPWSetpointSingleValue> setpointSingleValues)
        {
            List<double> lstValues = new List<double>();
            if(setpointSingleValues == null)
            {
                return lstValues.ToArray();
            }

            foreach(var value in setpointSingleValues)
            {
                lstValues.Add(value.Value);
            }
            return lstValues.ToArray();
        }

        /// <summary>
        /// Gets or sets the eff map image.
        /// </summary>
        public Image Image
        {
            get
            {
                byte[,] imageByte = null;
                lock (m_LockObject)
                {
                    imageByte = m_imageByteStream;
                }

                if (imageByte == null || imageByte.Length == 0)
                {
                    return null;
                }

                // For an N-by-1 array, Length is N. For example, 2048 encoded bytes give Length
                // 2048.
                int length = imageByte.Length;

                Byte[] byteStream = new Byte[length];
                for (int i = 0; i < length; i++)
                {
                    byteStream[i] = imageByte[i, 0];
                }

                // GDI+ needs the source stream for as long as an image decoded from it lives. The
                // clone is independent of the stream disposed here. Every read decodes a new
                // Image.
                using (MemoryStream ms = new MemoryStream(byteStream, 0, byteStream.Length))
                {
                    ms.Write(byteStream, 0, byteStream.Length);
                    ms.Position = 0;
                    if (Image.FromStream(ms, true) is Image image)
                    {
                        return image.Clone() as Image;
                    }
                    return null;
                }
            }
            private set
            {
                NotifyPropertyChanged("Image");
            }
        }

        #endregion

        #region IPWSetpointProcessor Members

        /// <summary>
        /// Creates and sets a setpoint containing the X Value of the per unit torque,
        /// the Y Value of the Per unit speed, and the z value of efficiency expressed
        /// as a ratio of input to output in the setpoint data.  Will redraw the
        /// effeciency map when executed.
        /// </summary>
        /// <param name="setpoint">The setpoint to add to the efficiency map</param>
        void IPWSetpointProcessor.AddSetpoint(IPWSetpoint setpoint)
        {
            // Channel 0 supplies x, channel 1 supplies y and channel 2 supplies z.
            var xValue = setpoint[PWSetpointValue.X];
            var yValue = setpoint[PWSetpointValue.Y];
            var zValue = setpoint[PWSetpointValue.Z];
            StoreSetpoint(xValue, yValue, zValue);
            m_WaitForDataHandle?.Set();
        }

        /// <summary>
        /// Creates and sets all setpoints at once, or contained in the read only
        /// list of setpoints, containing the X Value of the per unit torque,
        /// the Y Value of the Per unit speed, and the z value of efficiency expressed
        /// as a ratio of input to output in the setpoint data.  Will redraw the
        /// effeciency map when executed.
        /// </summary>
        /// <param name="setpoints">The setpoints to add to the efficiency map</param>
        void IPWSetpointProcessor.AddSetpoints(IReadOnlyList<IPWSetpoint> setpoints)
        {
            // The renderer is signalled once for the whole batch, not per setpoint.
            foreach (IPWSetpoint setpoint in setpoints)
            {
                var xValue = setpoint[PWSetpointValue.X];
                var yValue = setpoint[PWSetpointValue.Y];
                var zValue = setpoint[PWSetpointValue.Z];
                StoreSetpoint(xValue, yValue, zValue);
            }
            m_WaitForDataHandle?.Set();
        }

        /// <summary>
        /// Removes a setpoint from the list of setpoints used for the allocation
        /// map, and redraws the efficiency map
        /// </summary>
        /// <param name="setpoint">The setpoint to remove</param>
        void IPWSetpointProcessor.RemoveSetpoint(IPWSetpoint setpoint)
        {
            var xValue = setpoint[PWSetpointValue.X];
            var yValue = setpoint[PWSetpointValue.Y];
            var zValue = setpoint[PWSetpointValue.Z];
            RemoveSetpoint(xValue, yValue, zValue);
            m_WaitForDataHandle?.Set();
        }

        /// <summary>
        /// Removes a read only list of setpoints from the list of setpoints used 
        /// for the allocation map, and likewise redraws the efficiency map
        /// when done.
        /// </summary>
        /// <param name="setpoints">The setpoints to remove</param>
        void IPWSetpointProcessor.RemoveSetpoints(IReadOnlyList<IPWSetpoint> setpoints)
        {
            foreach (IPWSetpoint setpoint in setpoints)
            {
                var xValue = setpoint[PWSetpointValue.X];
                var yValue = setpoint[PWSetpointValue.Y];
                var zValue = setpoint[PWSetpointValue.Z];
                RemoveSetpoint(xValue, yValue, zValue);
            }
            m_WaitForDataHandle?.Set();
        }

        /// <summary>
        /// Removes all setpoints from the efficiency map
        /// </summary>
        void IPWSetpointProcessor.RemoveAllSetpoints()
        {
            // The renderer is not signalled, so the contour image is not redrawn here.
            ClearSetpoints();
        }
        #endregion

    }
}
