/*
 * Draws a three-phase wiring diagram and lays six label-and-combo pairs over it so the user can
 * pick current and voltage channels for each phase. Three horizontal phase lines, red probe
 * markers and blue voltage arrows are painted in OnPaint. The arrows and markers are positioned
 * from the same phase rectangles and control bounds that PositionLabels computes from the
 * control's size. The constructor fills the combos from the measurement method's config setup,
 * lays them out and hooks their events; disposal unhooks them. The overrides near the middle map
 * each combo back to a phase number (1–3) and a channel type.
 */
namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Diagnostics.CodeAnalysis;
    using Perception.Core.ExtensionMethods;
    using PowerWizard.Interfaces;
    using PowerWizard.Data.Properties;
    using ConfigSetups;

    /// <summary>
    /// Phase-to-phase variant: the three current combos sit on the phase lines, and the three
    /// voltage combos sit between pairs of phase lines.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class AC3Phase_Phase2PhaseMM_UserControl : CustomChannelSelection<ElectricalConfigurationSetupRequirements>
    {
        /// <summary>
        /// The order matters: the config setup is read from _measurementMethod, so
        /// SetMeasurementMethod must run first. The null-conditional passes null to SetConfigSetup
        /// when there is no measurement method.
        /// </summary>
        public AC3Phase_Phase2PhaseMM_UserControl(IPWMeasurementMethod measurementMethod)
        {
            InitializeComponent();

            // Painting only in WM_PAINT through an optimized double buffer keeps the hand-drawn
            // diagram from flickering on every repaint.
            SetStyle(ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // Resizing forces a full repaint, since the diagram geometry depends on size;
            // OnSizeChanged repositions the controls.
            SetStyle(ControlStyles.ResizeRedraw, true);

            DiagramHelper.InitControls(lbl_i_1, cmb_i_1_Channel);
            DiagramHelper.InitControls(lbl_i_2, cmb_i_2_Channel);
            DiagramHelper.InitControls(lbl_i_3, cmb_i_3_Channel);
            DiagramHelper.InitControls(lbl_u_12, cmb_u_12_Channel);
            DiagramHelper.InitControls(lbl_u_23, cmb_u_23_Channel);
            DiagramHelper.InitControls(lbl_u_31, cmb_u_31_Channel);

            SetMeasurementMethod(measurementMethod);
            SetConfigSetup(_measurementMethod?.ConfigSetup);

            // Controls must be placed before the first paint, because DrawMeasurementMethod
            // derives its probe and arrow rectangles from the combos' and labels' current bounds.
            PositionLabels();

            HookUI();

            // Handlers are detached through the Disposed event rather than inside Dispose(bool).
            Disposed += OnDisposed;
        }

        /// <summary>
        /// Calls the base first, then recomputes the layout; ResizeRedraw then repaints the diagram
        /// against the new positions.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            PositionLabels();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Drawn after the base paint so the diagram lands on top of the background; the child
            // labels and combos are separate controls and appear above it.
            DrawMeasurementMethod(e.Graphics);
        }

        protected override void PositionLabels()
        {
            // Make sure this is running on the main GUI thread
            this.InvokeOnUI(() =>
            {
                // The gap between phase lines is 38% of the height, multiplied before dividing to
                // keep integer precision: a height of 400 gives 38*400/100 = 152 px, so phase 3
                // starts 304 px below phase 1.
                int heightDelta = 38 * this.Height / 100; // 38%

                // Phase 1 is centred on a y equal to one label height plus one line height, which
                // leaves room for the current label drawn above it.
                int phase_1_top = lbl_u_12.Height + DiagramHelper.LINE_HEIGHT;
                Rectangle phase_1 = new Rectangle(0, phase_1_top - DiagramHelper.LINE_HEIGHT / 2, this.Width, DiagramHelper.LINE_HEIGHT);
                Rectangle phase_2 = new Rectangle(0, phase_1.Top + heightDelta, this.Width, DiagramHelper.LINE_HEIGHT);
                Rectangle phase_3 = new Rectangle(0, phase_2.Top + heightDelta, this.Width, DiagramHelper.LINE_HEIGHT);

                // All three voltage labels and combos get one common width, with the larger
                // minimum width of lbl_u_12 and its combo as the seed, so both voltage columns
                // line up.
                int maxWidth = DiagramHelper.GetMaxWidthFromControls(Math.Max(lbl_u_12.MinimumSize.Width, cmb_u_12_Channel.MinimumSize.Width),
                    lbl_u_12, lbl_u_23, lbl_u_31, cmb_u_12_Channel, cmb_u_23_Channel, cmb_u_31_Channel);

                lbl_u_12.Width = maxWidth;
                lbl_u_23.Width = maxWidth;
                lbl_u_31.Width = maxWidth;
                cmb_u_12_Channel.Width = maxWidth;
                cmb_u_23_Channel.Width = maxWidth;
                cmb_u_31_Channel.Width = maxWidth;

                // Centres the u_12 label and combo vertically in the space left between phase 1
                // and phase 2. That space is what remains after the line, the probe marker, the
                // i_2 label and the pair's own heights; half of it is added below the probe area.
                lbl_u_12.Top = phase_1.Top + DiagramHelper.PROBE_CONNECTION_HEIGHT + ((heightDelta - DiagramHelper.LINE_HEIGHT - lbl_i_2.Height - DiagramHelper.PROBE_CONNECTION_HEIGHT - lbl_u_12.Height - cmb_u_12_Channel.Height) / 2);
                cmb_u_12_Channel.Top = lbl_u_12.Bottom;
                // The left offset leaves exactly one arrow plus two margins. DrawMeasurementMethod
                // places the u_12 and u_23 arrows at Left - ARROW_MARGIN - ARROW_WIDTH, so
                // changing this moves the arrows too.
                lbl_u_12.Left = DiagramHelper.ARROW_MARGIN + DiagramHelper.ARROW_WIDTH + DiagramHelper.ARROW_MARGIN;
                cmb_u_12_Channel.Left = lbl_u_12.Left;

                // Centred between phase 2 and phase 3 using only the combo height, unlike the u_12
                // formula above.
                lbl_u_23.Top = phase_2.Bottom + ((phase_3.Top - phase_2.Bottom - cmb_u_23_Channel.Height) / 2);
                cmb_u_23_Channel.Top = lbl_u_23.Bottom;
                lbl_u_23.Left = lbl_u_12.Left;
                cmb_u_23_Channel.Left = lbl_u_23.Left;

                // The u_31 pair shares u_12's row but moves right past the long upward arrow drawn
                // at cmb_u_12_Channel.Right + ARROW_MARGIN.
                lbl_u_31.Top = lbl_u_12.Top;
                cmb_u_31_Channel.Top = lbl_u_31.Bottom;
                lbl_u_31.Left = cmb_u_12_Channel.Right + DiagramHelper.ARROW_MARGIN + DiagramHelper.ARROW_WIDTH + DiagramHelper.ARROW_MARGIN;
                cmb_u_31_Channel.Left = lbl_u_31.Left;

                // The current column is sized separately, seeded with lbl_i_1's minimum width, and
                // then right-aligned at the control's edge.
                maxWidth = DiagramHelper.GetMaxWidthFromControls(lbl_i_1.MinimumSize.Width,
                    lbl_i_1, lbl_i_2, lbl_i_3, cmb_i_1_Channel, cmb_i_2_Channel, cmb_i_3_Channel);

                lbl_i_1.Width = maxWidth;
                lbl_i_2.Width = maxWidth;
                lbl_i_3.Width = maxWidth;
                cmb_i_1_Channel.Width = maxWidth;
                cmb_i_2_Channel.Width = maxWidth;
                cmb_i_3_Channel.Width = maxWidth;

                // Each current label sits just above its phase line and its combo just below it,
                // with ARROW_MARGIN as the gap on both sides.
                lbl_i_1.Top = phase_1.Top - lbl_i_1.Height - DiagramHelper.ARROW_MARGIN;
                cmb_i_1_Channel.Top = phase_1.Bottom + DiagramHelper.ARROW_MARGIN;

                lbl_i_2.Top = phase_2.Top - lbl_i_2.Height - DiagramHelper.ARROW_MARGIN;
                cmb_i_2_Channel.Top = phase_2.Bottom + DiagramHelper.ARROW_MARGIN;

                lbl_i_3.Top = phase_3.Top - lbl_i_3.Height - DiagramHelper.ARROW_MARGIN;
                cmb_i_3_Channel.Top = phase_3.Bottom + DiagramHelper.ARROW_MARGIN;

                lbl_i_1.Left = Width - lbl_i_1.Width - DiagramHelper.ARROW_MARGIN;
                cmb_i_1_Channel.Left = Width - cmb_i_1_Channel.Width - DiagramHelper.ARROW_MARGIN;

                lbl_i_2.Left = Width - lbl_i_2.Width - DiagramHelper.ARROW_MARGIN;
                cmb_i_2_Channel.Left = Width - cmb_i_2_Channel.Width - DiagramHelper.ARROW_MARGIN;

                lbl_i_3.Left = Width - lbl_i_3.Width - DiagramHelper.ARROW_MARGIN;
                cmb_i_3_Channel.Left = Width - cmb_i_3_Channel.Width - DiagramHelper.ARROW_MARGIN;

                // Tooltips are reassigned on every layout pass, including each resize.
                toolTip1.SetToolTip(cmb_i_1_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(cmb_i_2_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(cmb_i_3_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(cmb_u_12_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(cmb_u_23_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(cmb_u_31_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
            });
        }

        /// <summary>
        /// The zero-based index passed for each combo is one less than the phase that
        /// GetPhaseFromControl returns for it. For example, cmb_u_23_Channel is filled with index 1
        /// and maps back to phase 2.
        /// </summary>
        protected override void SetConfigSetup(IPWConfigSetup configSetup)
        {
            // Make sure this is running on the main GUI thread
            this.InvokeOnUI(() =>
            {
                FillChannelCombo(configSetup, cmb_i_1_Channel, 0, PWChannelType.Current);
                FillChannelCombo(configSetup, cmb_i_2_Channel, 1, PWChannelType.Current);
                FillChannelCombo(configSetup, cmb_i_3_Channel, 2, PWChannelType.Current);
                FillChannelCombo(configSetup, cmb_u_12_Channel, 0, PWChannelType.Voltage);
                FillChannelCombo(configSetup, cmb_u_23_Channel, 1, PWChannelType.Voltage);
                FillChannelCombo(configSetup, cmb_u_31_Channel, 2, PWChannelType.Voltage);
            });
        }

        /// <summary>
        /// Any control that is not a phase-1 or phase-2 combo, including an unexpected sender,
        /// falls through to phase 3.
        /// </summary>
        protected override int GetPhaseFromControl(object callingControl)
        {
            if (callingControl == cmb_i_1_Channel || callingControl == cmb_u_12_Channel)
                return 1;
            if (callingControl == cmb_i_2_Channel || callingControl == cmb_u_23_Channel)
                return 2;

            return 3;
        }

        /// <summary>
        /// Anything other than the three current combos, including an unknown control, is treated
        /// as a voltage channel.
        /// </summary>
        protected override PWChannelType GetTypeFromControl(object control)
        {
            if (control == cmb_i_1_Channel || control == cmb_i_2_Channel || control == cmb_i_3_Channel)
                return PWChannelType.Current;

            return PWChannelType.Voltage;
        }

        /// <summary>
        /// Repeats PositionLabels' phase geometry exactly; if one copy of the 38% spacing or the
        /// rectangle formulas changes without the other, the lines and the controls drift apart.
        /// </summary>
        private void DrawMeasurementMethod(Graphics graphics)
        {
            int heightDelta = 38 * this.Height / 100; // 38%

            int phase_1_top = lbl_u_12.Height + DiagramHelper.LINE_HEIGHT;
            Rectangle phase_1 = new Rectangle(0, phase_1_top - DiagramHelper.LINE_HEIGHT / 2, this.Width, DiagramHelper.LINE_HEIGHT);
            Rectangle phase_2 = new Rectangle(0, phase_1.Top + heightDelta, this.Width, DiagramHelper.LINE_HEIGHT);
            Rectangle phase_3 = new Rectangle(0, phase_2.Top + heightDelta, this.Width, DiagramHelper.LINE_HEIGHT);

            DiagramHelper.DrawHorizontalPhaseLine(graphics, phase_1,
                DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);

            DiagramHelper.DrawHorizontalPhaseLine(graphics, phase_2,
                DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);

            DiagramHelper.DrawHorizontalPhaseLine(graphics, phase_3,
                DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);

            // Each probe marker starts one arrow width left of its current combo, 3 px above the
            // phase line, and spans to the combo's right edge, so it follows the combo's width.
            Point p = new Point((cmb_i_1_Channel.Left - DiagramHelper.ARROW_WIDTH), phase_1.Top - 3);
            Size s = new Size((cmb_i_1_Channel.Right - p.X), DiagramHelper.PROBE_CONNECTION_HEIGHT);
            Rectangle probeConnectionArea = new Rectangle(p, s);
            DiagramHelper.DrawProbeConnectionAndArrow(graphics, probeConnectionArea, Color.Red);

            p = new Point((cmb_i_2_Channel.Left - DiagramHelper.ARROW_WIDTH), phase_2.Top - 3);
            s = new Size((cmb_i_2_Channel.Right - p.X), DiagramHelper.PROBE_CONNECTION_HEIGHT);
            probeConnectionArea = new Rectangle(p, s);
            DiagramHelper.DrawProbeConnectionAndArrow(graphics, probeConnectionArea, Color.Red);

            p = new Point((cmb_i_3_Channel.Left - DiagramHelper.ARROW_WIDTH), phase_3.Top - 3);
            s = new Size((cmb_i_3_Channel.Right - p.X), DiagramHelper.PROBE_CONNECTION_HEIGHT);
            probeConnectionArea = new Rectangle(p, s);
            DiagramHelper.DrawProbeConnectionAndArrow(graphics, probeConnectionArea, Color.Red);

            // The u_12 arrow runs down from phase 1 to phase 2 with a margin at each end. Its
            // height is heightDelta - LINE_HEIGHT - 2*ARROW_MARGIN, because phase_2.Top -
            // phase_1.Bottom equals heightDelta - LINE_HEIGHT.
            Rectangle arrow = new Rectangle(
                (lbl_u_12.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH),
                phase_1.Bottom + DiagramHelper.ARROW_MARGIN,
                DiagramHelper.ARROW_WIDTH,
                (phase_2.Top - phase_1.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN));

            DiagramHelper.DrawArrowDown(graphics, arrow, DiagramHelper.ALARM_BLUE,
                Color.Red, DiagramHelper.BLACK);

            arrow = new Rectangle(
                (lbl_u_23.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH),
                phase_2.Bottom + DiagramHelper.ARROW_MARGIN,
                DiagramHelper.ARROW_WIDTH,
                (phase_3.Top - phase_2.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN));

            DiagramHelper.DrawArrowDown(graphics, arrow, DiagramHelper.ALARM_BLUE,
                Color.Red, DiagramHelper.BLACK);

            // The u_31 arrow points up and spans from phase 1 to phase 3, so its height is
            // 2*heightDelta - LINE_HEIGHT - 2*ARROW_MARGIN. It sits just right of the u_12 combo
            // column.
            arrow = new Rectangle(
                (cmb_u_12_Channel.Right + DiagramHelper.ARROW_MARGIN),
                phase_1.Bottom + DiagramHelper.ARROW_MARGIN,
                DiagramHelper.ARROW_WIDTH,
                (phase_3.Top - phase_1.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN));

            DiagramHelper.DrawArrowUp(graphics, arrow, DiagramHelper.ALARM_BLUE,
                Color.Red, DiagramHelper.BLACK);
        }

        /// <summary>
        /// Attaches the base class's combo handling to all six combos; UnhookUI detaches the same
        /// six.
        /// </summary>
        private void HookUI()
        {
            HookComboBox(cmb_i_1_Channel);
            HookComboBox(cmb_i_2_Channel);
            HookComboBox(cmb_i_3_Channel);
            HookComboBox(cmb_u_12_Channel);
            HookComboBox(cmb_u_23_Channel);
            HookComboBox(cmb_u_31_Channel);
        }

        private void UnhookUI()
        {
            UnhookComboBox(cmb_i_1_Channel);
            UnhookComboBox(cmb_i_2_Channel);
            UnhookComboBox(cmb_i_3_Channel);
            UnhookComboBox(cmb_u_12_Channel);
            UnhookComboBox(cmb_u_23_Channel);
            UnhookComboBox(cmb_u_31_Channel);
        }

        private void OnChannelSelection(object sender, EventArgs e)
        {
            ChannelSelectionHandler(sender, e);
        }

        /// <summary>
        /// Runs once the control is disposed, so the combos stop raising selection events into this
        /// control.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            UnhookUI();
        }

        /// <summary>
        /// toolTip1 is created inside components, so disposing the container also releases the
        /// tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer Generated Code

        /// <summary>
        /// AutoScaleMode is None, so the designer layout is not rescaled; the final positions and
        /// widths come from PositionLabels, which overrides the designer-applied resource values.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AC3Phase_Phase2PhaseMM_UserControl));
            this.cmb_u_31_Channel = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.lbl_u_31 = new System.Windows.Forms.Label();
            this.cmb_u_23_Channel = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.lbl_u_23 = new System.Windows.Forms.Label();
            this.cmb_i_3_Channel = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.lbl_i_3 = new System.Windows.Forms.Label();
            this.cmb_i_2_Channel = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.lbl_i_2 = new System.Windows.Forms.Label();
            this.cmb_i_1_Channel = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.lbl_i_1 = new System.Windows.Forms.Label();
            this.cmb_u_12_Channel = new Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.lbl_u_12 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // cmb_u_31_Channel
            // 
            resources.ApplyResources(this.cmb_u_31_Channel, "cmb_u_31_Channel");
            this.cmb_u_31_Channel.Name = "cmb_u_31_Channel";
            // 
            // lbl_u_31
            // 
            resources.ApplyResources(this.lbl_u_31, "lbl_u_31");
            this.lbl_u_31.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_u_31.Name = "lbl_u_31";
            // 
            // cmb_u_23_Channel
            // 
            resources.ApplyResources(this.cmb_u_23_Channel, "cmb_u_23_Channel");
            this.cmb_u_23_Channel.Name = "cmb_u_23_Channel";
            // 
            // lbl_u_23
            // 
            resources.ApplyResources(this.lbl_u_23, "lbl_u_23");
            this.lbl_u_23.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_u_23.Name = "lbl_u_23";
            // 
            // cmb_i_3_Channel
            // 
            resources.ApplyResources(this.cmb_i_3_Channel, "cmb_i_3_Channel");
            this.cmb_i_3_Channel.Name = "cmb_i_3_Channel";
            // 
            // lbl_i_3
            // 
            resources.ApplyResources(this.lbl_i_3, "lbl_i_3");
            this.lbl_i_3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_i_3.Name = "lbl_i_3";
            // 
            // cmb_i_2_Channel
            // 
            resources.ApplyResources(this.cmb_i_2_Channel, "cmb_i_2_Channel");
            this.cmb_i_2_Channel.Name = "cmb_i_2_Channel";
            // 
            // lbl_i_2
            // 
            resources.ApplyResources(this.lbl_i_2, "lbl_i_2");
            this.lbl_i_2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_i_2.Name = "lbl_i_2";
            // 
            // cmb_i_1_Channel
            // 
            resources.ApplyResources(this.cmb_i_1_Channel, "cmb_i_1_Channel");
            this.cmb_i_1_Channel.Name = "cmb_i_1_Channel";
            // 
            // lbl_i_1
            // 
            resources.ApplyResources(this.lbl_i_1, "lbl_i_1");
            this.lbl_i_1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_i_1.Name = "lbl_i_1";
            // 
            // cmb_u_12_Channel
            // 
            resources.ApplyResources(this.cmb_u_12_Channel, "cmb_u_12_Channel");
            this.cmb_u_12_Channel.Name = "cmb_u_12_Channel";
            // 
            // lbl_u_12
            // 
            resources.ApplyResources(this.lbl_u_12, "lbl_u_12");
            this.lbl_u_12.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_u_12.Name = "lbl_u_12";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.cmb_u_31_Channel);
            this.Controls.Add(this.lbl_u_31);
            this.Controls.Add(this.cmb_u_23_Channel);
            this.Controls.Add(this.lbl_u_23);
            this.Controls.Add(this.cmb_i_3_Channel);
            this.Controls.Add(this.lbl_i_3);
            this.Controls.Add(this.cmb_i_2_Channel);
            this.Controls.Add(this.lbl_i_2);
            this.Controls.Add(this.cmb_i_1_Channel);
            this.Controls.Add(this.lbl_i_1);
            this.Controls.Add(this.cmb_u_12_Channel);
            this.Controls.Add(this.lbl_u_12);
            this.Name = "AC3Phase_Phase2PhaseMM_UserControl";
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Owns toolTip1 and is disposed in Dispose(bool).
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Combo-to-phase pairing used by GetPhaseFromControl: i_1 and u_12 map to phase 1, i_2 and
        /// u_23 to phase 2, and i_3 and u_31 to phase 3. The i_ combos are current channels and the
        /// u_ combos are voltage channels.
        /// </summary>
        private Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth cmb_i_1_Channel;
        private Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth cmb_u_12_Channel;
        private Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth cmb_i_2_Channel;
        private Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth cmb_i_3_Channel;
        private Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth cmb_u_23_Channel;
        private Perception.Controls.Extended_Controls.ComboBox_AutoDropDownWidth cmb_u_31_Channel;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label lbl_i_1;
        private System.Windows.Forms.Label lbl_u_12;
        private System.Windows.Forms.Label lbl_i_2;
        private System.Windows.Forms.Label lbl_i_3;
        private System.Windows.Forms.Label lbl_u_23;
        private System.Windows.Forms.Label lbl_u_31;
    }
}
