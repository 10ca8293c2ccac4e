/*
 * Draws a one-phase connection diagram and lets the user pick the current and voltage channels for
 * it. The constructor fills both combo boxes from the measurement method's config setup, lays them
 * out, then hooks their events; disposal unhooks them again. PositionLabels places the labels and
 * combos between and around the L1 and N lines, and OnPaint draws the probe arrows from those
 * positions, so layout has to be up to date before a paint. The base class maps each combo to a
 * channel type and phase through GetTypeFromControl and GetPhaseFromControl.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using Perception.Core.ExtensionMethods;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    [ExcludeFromCodeCoverage]
    internal partial class OnePhaseMM_UserControl : CustomChannelSelection<ElectricalConfigurationSetupRequirements>
    {
        #region Constructor
        public OnePhaseMM_UserControl(IPWMeasurementMethod measurementMethod)
        {
            InitializeComponent();
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.SupportsTransparentBackColor, true);
            // ResizeRedraw is switched on here, so a resize repaints the lines and arrows at the
            // new size; OnSizeChanged moves the labels.
            SetStyle(ControlStyles.ResizeRedraw, true);

            //Initialize the controls
            DiagramHelper.InitControls(lbl_i_1, cmb_i_1_Channel);
            DiagramHelper.InitControls(lbl_u_1, cmb_u_1_Channel);

            //Set datasource of the control
            SetMeasurementMethod(measurementMethod);
            // The setup is read from _measurementMethod after SetMeasurementMethod; the
            // null-conditional passes null on when _measurementMethod is null.
            SetConfigSetup(_measurementMethod?.ConfigSetup);

            PositionLabels();
            HookUI();

            // Handlers hooked by HookUI are removed in OnDisposed when the control is disposed.
            Disposed += OnDisposed;
        }
        #endregion Constructor

        #region override functions
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Relayout after every size change; with ResizeRedraw the repaint that follows draws
            // the arrows against the new label positions.
            PositionLabels();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The diagram is drawn after the base paint, so it lies over the background.
            DrawMeasurementMethod(e.Graphics); 
        }



        /// <summary>
        /// Gets the PWChannelType of hte Combobox
        /// </summary>
        /// <param name="control">control whose channel type is required</param>
        /// <returns></returns>
        protected override PWChannelType GetTypeFromControl(Object control)
        {
            // Only the current combo yields Current; any other control, the voltage combo
            // included, is treated as Voltage.
            if (control == cmb_i_1_Channel)
                return PWChannelType.Current;
            else
                return PWChannelType.Voltage;
        }

        /// <summary>
        /// Gets the phase of the control
        /// </summary>
        protected override int GetPhaseFromControl(Object callingControl)
        {
            // There is a single phase here, so every control reports phase 1.
            return 1;
        }

        protected override void PositionLabels()
        {
            this.InvokeOnUI(() =>
            {
                //Horizontal lines
                var yLine1 = (Height / 4) / 2;//Y coordinate of L1 and n lines
                // Integer division places both lines an eighth of the height in from the edges:
                // with Height 200, yLine1 is 25, so L1 is centred at y 25 and N at y 175.
                Rectangle phaseL1Bounds = new Rectangle(0, yLine1 - DiagramHelper.LINE_HEIGHT / 2, Width, DiagramHelper.LINE_HEIGHT);
                Rectangle phaseNBounds = new Rectangle(0, Height - yLine1 - DiagramHelper.LINE_HEIGHT / 2, Width, DiagramHelper.LINE_HEIGHT);

                //Position voltage label and combo
                var max = DiagramHelper.GetMaxWidthFromControls(lbl_u_1.MinimumSize.Width, lbl_u_1);
                lbl_u_1.Width = max;
                max = DiagramHelper.GetMaxWidthFromControls(cmb_u_1_Channel.MinimumSize.Width, cmb_u_1_Channel);
                cmb_u_1_Channel.Width = max;

                // Centres the voltage label, and the combo on the next line, vertically in the gap
                // between the bottom of L1 and the top of N.
                lbl_u_1.Top = phaseL1Bounds.Bottom + (phaseNBounds.Top - phaseL1Bounds.Bottom - lbl_u_1.Height) / 2;
                cmb_u_1_Channel.Top = phaseL1Bounds.Bottom + (phaseNBounds.Top - phaseL1Bounds.Bottom - cmb_u_1_Channel.Height) / 2;
                // Leaves margin, arrow width and margin free at the left; DrawMeasurementMethod
                // steps back by the same amounts from lbl_u_1.Left, so the voltage arrow lands at
                // x ARROW_MARGIN.
                lbl_u_1.Left = DiagramHelper.ARROW_MARGIN + DiagramHelper.ARROW_WIDTH + DiagramHelper.ARROW_MARGIN;
                cmb_u_1_Channel.Left = lbl_u_1.Right;

                //Position current label and combo
                max = DiagramHelper.GetMaxWidthFromControls(lbl_i_1.MinimumSize.Width, lbl_i_1, cmb_i_1_Channel);
                // Label and combo get one shared width so that, right-aligned below, their edges
                // line up.
                lbl_i_1.Width = max;
                cmb_i_1_Channel.Width = max;

                // The current label sits above L1 and its combo below it, both right-aligned one
                // margin from the control's edge.
                lbl_i_1.Top = phaseL1Bounds.Top - lbl_i_1.Height - DiagramHelper.ARROW_MARGIN;
                cmb_i_1_Channel.Top = phaseL1Bounds.Bottom + DiagramHelper.ARROW_MARGIN;
                lbl_i_1.Left = Width - lbl_i_1.Width - DiagramHelper.ARROW_MARGIN;
                cmb_i_1_Channel.Left = Width - cmb_i_1_Channel.Width - DiagramHelper.ARROW_MARGIN;

                //Update tooltip
                toolTip1.SetToolTip(cmb_i_1_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                // The tooltips are reassigned on each layout pass.
                toolTip1.SetToolTip(cmb_u_1_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
            });
        }
        #endregion override functions

        #region private functions

        #region Drawing the picture
        /// <summary>
        /// Draws the probes of the measurement method
        /// </summary>
        /// <param name="graphics"></param>
        private void DrawMeasurementMethod(Graphics graphics)
        {
            //Horizontal lines
            var yLine1 = (Height / 4) / 2;//Y coordinate of L1 and n lines
            Rectangle phaseL1Bounds = new Rectangle(0, yLine1 - DiagramHelper.LINE_HEIGHT / 2, Width, DiagramHelper.LINE_HEIGHT);
            Rectangle phaseNBounds = new Rectangle(0, Height - yLine1 - DiagramHelper.LINE_HEIGHT / 2, Width, DiagramHelper.LINE_HEIGHT);
            DiagramHelper.DrawHorizontalPhaseLine(graphics, phaseL1Bounds, DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);
            DiagramHelper.DrawHorizontalPhaseLine(graphics, phaseNBounds, DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);


            //Current
            var pIP = new Point(cmb_i_1_Channel.Left - DiagramHelper.ARROW_WIDTH, phaseL1Bounds.Top - 3);
            // The current probe rectangle starts one arrow width left of the current combo, runs
            // to the combo's right edge and begins 3 pixels above the top of L1.
            var sIP = new Size(cmb_i_1_Channel.Right - pIP.X, DiagramHelper.PROBE_CONNECTION_HEIGHT);
            Rectangle IP = new Rectangle(pIP, sIP);
            DiagramHelper.DrawProbeConnectionAndArrow(graphics, IP, Color.Red);



            //Voltage
            Rectangle U1 = new Rectangle(lbl_u_1.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH, phaseL1Bounds.Bottom + DiagramHelper.ARROW_MARGIN, DiagramHelper.ARROW_WIDTH, phaseNBounds.Top - phaseL1Bounds.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN);
            // U1 is one arrow wide at x ARROW_MARGIN and spans the gap between L1 and N, less one
            // margin at each end.
            DiagramHelper.DrawArrowDown(graphics, U1, DiagramHelper.ALARM_BLUE, Color.Red, DiagramHelper.BLACK);
        }
        #endregion Drawing the picture

        #region Filling the comobo boxes
        /// <summary>
        /// Sets the mesurement points (MPs) for the probe assignment and IO datasrc sets the combo boxes accordingly
        /// </summary>
        /// <param name="configSetup">consists of the MPs</param>
        protected override void SetConfigSetup(IPWConfigSetup configSetup)
        {
            // Each combo is filled with index 0 of its channel type from the given setup.
            this.InvokeOnUI(() =>
            {

                //Set comboboxes with respect to given setup
                FillChannelCombo(configSetup, cmb_i_1_Channel, 0, PWChannelType.Current);
                FillChannelCombo(configSetup, cmb_u_1_Channel, 0, PWChannelType.Voltage);
            });
        }
        #endregion Filling the comobo boxes

        #region UI hooking callbacks
        private void HookUI()
        {
            // Both combos are hooked through the base class helper; UnhookUI undoes the same pair.
            HookComboBox(cmb_i_1_Channel);
            HookComboBox(cmb_u_1_Channel);

        }

        private void UnhookUI()
        {
            // Mirrors HookUI so that no combo handler remains attached after disposal.
            UnhookComboBox(cmb_i_1_Channel); 
            UnhookComboBox(cmb_u_1_Channel); 
        }
        #endregion UI hocking callbacks

        #region channel change function
        private void OnChannelSelection(object sender, EventArgs e)
        {
            // The selection is passed straight to the base class handler, which uses
            // GetTypeFromControl and GetPhaseFromControl on the sender.
            ChannelSelectionHandler(sender, e);
        }
        #endregion channel change function

        #region Cleanup function
        private void OnDisposed(object sender, EventArgs e)
        {
            // Runs once the control is disposed, after the hook made in the constructor.
            UnhookUI();
        }
        #endregion Cleanup function
        #endregion private functions
    }
}
