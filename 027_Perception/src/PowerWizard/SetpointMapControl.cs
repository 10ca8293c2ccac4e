/*
 * Shows a contour plot of the collected setpoints as an image in a zooming picture box. It exposes
 * the plot's axis providers, fixed ranges, iso-line interval and point display as its own setup
 * properties. The plot is the setpoint processor handed to the base class. When the plot reports a
 * new Image, the picture box is updated, and when the picture box resizes, the plot gets the new
 * pixel size. Setting any axis provider refreshes all three axis labels.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
    /// <summary>
    /// The setpoint map component: the efficiency map (ContourPlot) of the collected setpoints, drawn
    /// at the size of the component; its setup names the X, Y and Z providers and the scaling.
    /// </summary>
    public class SetpointMapControl : SetpointComponentControl, ISetpointMap, IPWSetpointMapSetup
    {
        private readonly ContourPlot _contourPlot = new ContourPlot();
        private readonly PictureBox pbMap;
        private SetpointMapDropDownSetupControl _setupControl;
        private IPWDataProvider _xDataProvider, _yDataProvider, _zDataProvider;

        public SetpointMapControl()
        {
            pbMap = new PictureBox { Dock = DockStyle.Fill, Name = "pbMap", SizeMode = PictureBoxSizeMode.Zoom };
            ContentPanel.Controls.Add(pbMap);
            // Brought to the front of the z-order, the fill-docked picture box is laid out last
            // and takes the space left by any other docked controls in the content panel.
            pbMap.BringToFront();
            // Labels are set once up front, so the plot has axis labels before any provider is
            // chosen.
            ShowAxisLabels();

            ((INotifyPropertyChanged)_contourPlot).PropertyChanged += OnContourPlotPropertyChanged;
            // Width and height are kept at least 1, so a collapsed picture box still passes a
            // nonzero size to the plot.
            pbMap.SizeChanged += (sender, e) => _contourPlot.SetImageSize((ushort)Math.Max(1, pbMap.Width), (ushort)Math.Max(1, pbMap.Height));
            Disposed += (sender, e) =>
            {
                ((INotifyPropertyChanged)_contourPlot).PropertyChanged -= OnContourPlotPropertyChanged;
                _setupControl?.Dispose();
                _contourPlot.Dispose();
            };
        }

        protected override IPWSetpointProcessor SetpointProcessor => _contourPlot;

        protected override void ShowSetup(Control anchor)
        {
            // The drop-down is created on first use and then reused. SetupControl is called every
            // time, so the drop-down reads this setup and the current providers source anew.
            if (_setupControl == null)
            {
                _setupControl = new SetpointMapDropDownSetupControl();
            }
            _setupControl.SetupControl(this, DataProvidersSource);
            BaseDropDownControl.ShowDropDownControl(_setupControl, this, anchor);
        }

        private void OnContourPlotPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ContourPlot.Image))
            {
                // Only Image changes are shown; other plot property changes are ignored here.
                this.InvokeOnUI(() => pbMap.Image = _contourPlot.Image);
            }
        }

        #region IPWSetpointMapSetup

        public IPWDataProvider XDataProvider { get { return _xDataProvider; } set { _xDataProvider = value; ShowAxisLabels(); } }

        public IPWDataProvider YDataProvider { get { return _yDataProvider; } set { _yDataProvider = value; ShowAxisLabels(); } }

        public IPWDataProvider ZDataProvider { get { return _zDataProvider; } set { _zDataProvider = value; ShowAxisLabels(); } }

        /// <summary>
        /// Each axis of the map is labelled with its quantity, the name of its provider and its unit.
        /// </summary>
        private void ShowAxisLabels()
        {
            // A null provider formats as an empty name, because string.Format writes null
            // arguments as empty text.
            _contourPlot.XAxisLabel = string.Format(Resources.IDS_CONTOURPLOT_XAXIS, _xDataProvider?.Name);
            _contourPlot.YAxisLabel = string.Format(Resources.IDS_CONTOURPLOT_YAXIS, _yDataProvider?.Name);
            _contourPlot.ZAxisLabel = string.Format(Resources.IDS_CONTOURPLOT_ZAXIS, _zDataProvider?.Name);
        }

        /// <summary>
        /// The fixed ranges and the other settings below store nothing here; they read and write
        /// the plot directly, so the plot's values are the setup.
        /// </summary>
        public double FixedXMin { get { return _contourPlot.FixedXMin; } set { _contourPlot.FixedXMin = value; } }

        public double FixedXMax { get { return _contourPlot.FixedXMax; } set { _contourPlot.FixedXMax = value; } }

        public double FixedYMin { get { return _contourPlot.FixedYMin; } set { _contourPlot.FixedYMin = value; } }

        public double FixedYMax { get { return _contourPlot.FixedYMax; } set { _contourPlot.FixedYMax = value; } }

        public double FixedZMin { get { return _contourPlot.FixedZMin; } set { _contourPlot.FixedZMin = value; } }

        public double FixedZMax { get { return _contourPlot.FixedZMax; } set { _contourPlot.FixedZMax = value; } }

        public bool UseFixedXValues { get { return _contourPlot.UseFixedXValues; } set { _contourPlot.UseFixedXValues = value; } }

        public bool UseFixedYValues { get { return _contourPlot.UseFixedYValues; } set { _contourPlot.UseFixedYValues = value; } }

        public bool UseFixedZValues { get { return _contourPlot.UseFixedZValues; } set { _contourPlot.UseFixedZValues = value; } }

        public int IsoLineInterval { get { return _contourPlot.IsoLineInterval; } set { _contourPlot.IsoLineInterval = value; } }

        public bool ShowPoints { get { return _contourPlot.ShowPoints; } set { _contourPlot.ShowPoints = value; } }

        #endregion
    }
}
