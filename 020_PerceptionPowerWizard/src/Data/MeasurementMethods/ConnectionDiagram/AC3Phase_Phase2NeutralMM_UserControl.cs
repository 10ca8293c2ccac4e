/*
 * Lays out and paints a connection diagram with three phase lines and a neutral line, with six
 * channel combo boxes on it: one current and one voltage box for each phase. The constructor fills
 * the boxes from the measurement method's config setup and then places them with PositionLabels.
 * OnPaint draws the lines, probe connections and voltage arrows from the positions PositionLabels
 * has set, so layout must run before drawing. PositionLabels and DrawMeasurementMethod each
 * compute the same four line rectangles from Height. Combo box events are hooked at construction
 * and unhooked on Disposed, and the base class learns each box's phase and channel type through
 * the two overrides.
 */
using Perception.Controls.Extended_Controls;
using Perception.Core.ExtensionMethods;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    /// <summary>
    /// AC: 3 Phase, P2N
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal partial class AC3Phase_Phase2NeutralMM_UserControl :
        CustomChannelSelection<ElectricalConfigurationSetupRequirements>
    {
        /// <summary>
        /// The order matters: the designer controls must exist before InitControls and
        /// FillChannelCombo use them, and SetMeasurementMethod runs before SetConfigSetup because
        /// the latter reads _measurementMethod; when that is null, a null setup is passed on.
        /// </summary>
        public AC3Phase_Phase2NeutralMM_UserControl(IPWMeasurementMethod measurementMethod)
        {
            InitializeComponent();

            // Allows a transparent back colour and double-buffers painting to reduce flicker,
            // because the diagram is repainted in full on each resize.
            SetStyle(ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer, true);
            // Resize repainting is switched on here; OnSizeChanged repositions the controls
            // and the drawing is repainted to match the new size.
            SetStyle(ControlStyles.ResizeRedraw, true);

            DiagramHelper.InitControls(lbl_i_1, cmb_i_1_Channel);
            DiagramHelper.InitControls(lbl_i_2, cmb_i_2_Channel);
            DiagramHelper.InitControls(lbl_i_3, cmb_i_3_Channel);
            DiagramHelper.InitControls(lbl_u_1, cmb_u_1_Channel);
            DiagramHelper.InitControls(lbl_u_2, cmb_u_2_Channel);
            DiagramHelper.InitControls(lbl_u_3, cmb_u_3_Channel);

            SetMeasurementMethod(measurementMethod);
            SetConfigSetup(_measurementMethod?.ConfigSetup);

            // Places the controls once at their initial size; OnSizeChanged redoes this on every
            // resize.
            PositionLabels();
            HookUI();
            // Unhooks the combo boxes when the control is disposed, pairing with the HookUI call
            // above.
            Disposed += OnDisposed;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Base is called first, then every control is moved to fit the new Width and Height.
            PositionLabels();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The drawing reads the combo boxes' and labels' current positions, so it reflects the
            // last PositionLabels pass.
            DrawMeasurementMethod(e.Graphics);
        }

        protected override void PositionLabels() =>
            this.InvokeOnUI(() =>
            {
                var lineHeight = Height / 4;
                var l1Y = lineHeight / 2;

                var line1 = new Rectangle(0, l1Y - DiagramHelper.LINE_HEIGHT / 2, Width, DiagramHelper.LINE_HEIGHT);
                var line2 = new Rectangle(0, line1.Top + lineHeight, Width, DiagramHelper.LINE_HEIGHT);
                var line3 = new Rectangle(0, line2.Top + lineHeight, Width, DiagramHelper.LINE_HEIGHT);
                var line4 = new Rectangle(0, Height - l1Y - DiagramHelper.LINE_HEIGHT / 2, Width, DiagramHelper.LINE_HEIGHT);

                // U Labels
                var lblMax = DiagramHelper.GetMaxWidthFromControls(
                    lbl_u_1.MinimumSize.Width, lbl_u_1, lbl_u_2, lbl_u_3);
                lbl_u_1.Width = lblMax;
                lbl_u_2.Width = lblMax;
                lbl_u_3.Width = lblMax;

                // ComboBox U
                var cmbMax = DiagramHelper.GetMaxWidthFromControls(
                    cmb_u_1_Channel.MinimumSize.Width, cmb_u_1_Channel, cmb_u_2_Channel, cmb_u_3_Channel);
                cmb_u_1_Channel.Width = cmbMax;
                cmb_u_2_Channel.Width = cmbMax;
                cmb_u_3_Channel.Width = cmbMax;

                lbl_u_1.Top = line1.Bottom + ((line2.Top - line1.Bottom) - lbl_u_1.Height - cmb_u_1_Channel.Height) / 2;
                cmb_u_1_Channel.Top = lbl_u_1.Top + lbl_u_1.Height;
                // The left edge leaves room for the voltage arrow, which DrawMeasurementMethod
                // draws one margin and one arrow width left of the label.
                lbl_u_1.Left = cmb_u_1_Channel.Left = DiagramHelper.ARROW_MARGIN + DiagramHelper.ARROW_WIDTH + DiagramHelper.ARROW_MARGIN;

                lbl_u_2.Top = line2.Bottom + ((line3.Top - line2.Bottom) - lbl_u_2.Height - cmb_u_2_Channel.Height) / 2;
                cmb_u_2_Channel.Top = lbl_u_2.Top + lbl_u_2.Height;
                // Each next voltage column moves right by one arrow width plus one margin. Its
                // arrow then starts at the previous column's left edge, below the line where that
                // column sits.
                lbl_u_2.Left = cmb_u_2_Channel.Left = lbl_u_1.Left + DiagramHelper.ARROW_WIDTH + DiagramHelper.ARROW_MARGIN;

                lbl_u_3.Top =  line3.Bottom + ((line4.Top - line3.Bottom) - lbl_u_3.Height - cmb_u_3_Channel.Height) / 2;
                cmb_u_3_Channel.Top = lbl_u_3.Top + lbl_u_3.Height;
                lbl_u_3.Left = cmb_u_3_Channel.Left = lbl_u_2.Left + DiagramHelper.ARROW_WIDTH + DiagramHelper.ARROW_MARGIN;

                // I Labels
                lblMax = DiagramHelper.GetMaxWidthFromControls(
                    lbl_i_1.MinimumSize.Width, lbl_i_1, lbl_i_2, lbl_i_3, cmb_i_1_Channel, cmb_i_2_Channel, cmb_i_3_Channel);
                // The width is the largest of the three current labels and the three current
                // combos, so all six share it and line up on the right.
                lbl_i_1.Width = lblMax;
                lbl_i_2.Width = lblMax;
                lbl_i_3.Width = lblMax;

                // ComboBox I
                cmb_i_1_Channel.Width = lblMax;
                cmb_i_2_Channel.Width = lblMax;
                cmb_i_3_Channel.Width = lblMax;

                // Each current label sits one margin above its phase line and its combo one margin
                // below it.
                lbl_i_1.Top = line1.Top - lbl_i_1.Height - DiagramHelper.ARROW_MARGIN;
                cmb_i_1_Channel.Top = line1.Bottom + DiagramHelper.ARROW_MARGIN;
                lbl_i_2.Top = line2.Top - lbl_i_2.Height - DiagramHelper.ARROW_MARGIN;
                cmb_i_2_Channel.Top = line2.Bottom + DiagramHelper.ARROW_MARGIN;
                lbl_i_3.Top = line3.Top - lbl_i_3.Height - DiagramHelper.ARROW_MARGIN;
                cmb_i_3_Channel.Top = line3.Bottom + DiagramHelper.ARROW_MARGIN;

                // Right-aligns the current controls one margin from the control's right edge.
                lbl_i_1.Left = Width - lbl_i_1.Width - DiagramHelper.ARROW_MARGIN;
                cmb_i_1_Channel.Left = Width - cmb_i_1_Channel.Width - DiagramHelper.ARROW_MARGIN;
                lbl_i_2.Left = Width - lbl_i_2.Width - DiagramHelper.ARROW_MARGIN;
                cmb_i_2_Channel.Left = Width - cmb_i_2_Channel.Width - DiagramHelper.ARROW_MARGIN;
                lbl_i_3.Left = Width - lbl_i_3.Width - DiagramHelper.ARROW_MARGIN;
                cmb_i_3_Channel.Left = Width - cmb_i_3_Channel.Width - DiagramHelper.ARROW_MARGIN;

                // The tooltips are set again on each layout pass.
                toolTip1.SetToolTip(cmb_i_1_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(cmb_i_2_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(cmb_i_3_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(cmb_u_1_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(cmb_u_2_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(cmb_u_3_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
            });

        protected override void SetConfigSetup(IPWConfigSetup configSetup) =>
            this.InvokeOnUI(() =>
            {
                // The index 0 to 2 gives the phase slot and the channel type picks current or
                // voltage, so each box lists the channels for its own slot.
                FillChannelCombo(configSetup, cmb_i_1_Channel, 0, PWChannelType.Current);
                FillChannelCombo(configSetup, cmb_i_2_Channel, 1, PWChannelType.Current);
                FillChannelCombo(configSetup, cmb_i_3_Channel, 2, PWChannelType.Current);

                FillChannelCombo(configSetup, cmb_u_1_Channel, 0, PWChannelType.Voltage);
                FillChannelCombo(configSetup, cmb_u_2_Channel, 1, PWChannelType.Voltage);
                FillChannelCombo(configSetup, cmb_u_3_Channel, 2, PWChannelType.Voltage);
            });

        protected override int GetPhaseFromControl(object callingControl)
        {
            // Returns a 1-based phase number for the calling combo box.
            if (callingControl == cmb_i_1_Channel || callingControl == cmb_u_1_Channel) return 1;
            if (callingControl == cmb_i_2_Channel || callingControl == cmb_u_2_Channel) return 2;

            // Any control that is not a phase 1 or phase 2 box gets phase 3, including controls
            // not in this view.
            return 3;
        }

        protected override PWChannelType GetTypeFromControl(object control)
        {
            if (control == cmb_i_1_Channel || control == cmb_i_2_Channel || control == cmb_i_3_Channel)
                return PWChannelType.Current;

            // Any control that is not one of the three current boxes counts as voltage.
            return PWChannelType.Voltage;
        }

        private void DrawMeasurementMethod(Graphics graphics)
        {
            // These rectangles must match those in PositionLabels, or the lines will no longer fit
            // the placed controls.
            var lineHeight = Height / 4;
            var l1Y = lineHeight / 2;

            var line1 = new Rectangle(0, l1Y - DiagramHelper.LINE_HEIGHT / 2, Width, DiagramHelper.LINE_HEIGHT);
            var line2 = new Rectangle(0, line1.Top + lineHeight, Width, DiagramHelper.LINE_HEIGHT);
            var line3 = new Rectangle(0, line2.Top + lineHeight, Width, DiagramHelper.LINE_HEIGHT);
            var line4 = new Rectangle(0, Height - l1Y - DiagramHelper.LINE_HEIGHT / 2, Width, DiagramHelper.LINE_HEIGHT);

            // Draw phase and N(Neutral) lines
            DiagramHelper.DrawHorizontalPhaseLine(graphics, line1, DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);
            // Three phase lines are drawn, then a neutral line for the fourth band.
            DiagramHelper.DrawHorizontalPhaseLine(graphics, line2, DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);
            DiagramHelper.DrawHorizontalPhaseLine(graphics, line3, DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);
            DiagramHelper.DrawHorizontalNeutralLine(graphics, line4, DiagramHelper.NEUTRAL_GRAY, DiagramHelper.DARK_GRAY);

            // Draw lines between combobox and arrow
            var location = new Point(cmb_i_1_Channel.Left - DiagramHelper.ARROW_WIDTH, line1.Top - 3);
            // The connection starts one arrow width left of the combo box and ends at its right
            // edge, just above the phase line.
            var size = new Size(cmb_i_1_Channel.Right - location.X, DiagramHelper.PROBE_CONNECTION_HEIGHT);
            var rectangle = new Rectangle(location, size);
            DiagramHelper.DrawProbeConnectionAndArrow(graphics, rectangle, Color.Red);

            location = new Point(cmb_i_2_Channel.Left - DiagramHelper.ARROW_WIDTH, line2.Top - 3);
            size = new Size(cmb_i_2_Channel.Right - location.X, DiagramHelper.PROBE_CONNECTION_HEIGHT);
            rectangle = new Rectangle(location, size);
            DiagramHelper.DrawProbeConnectionAndArrow(graphics, rectangle, Color.Red);

            location = new Point(cmb_i_3_Channel.Left - DiagramHelper.ARROW_WIDTH, line3.Top - 3);
            size = new Size(cmb_i_3_Channel.Right - location.X, DiagramHelper.PROBE_CONNECTION_HEIGHT);
            rectangle = new Rectangle(location, size);
            DiagramHelper.DrawProbeConnectionAndArrow(graphics, rectangle, Color.Red);

            // Next draw U arrows
            var ar = new Rectangle(
                lbl_u_1.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH,
                line1.Bottom + DiagramHelper.ARROW_MARGIN,
                DiagramHelper.ARROW_WIDTH,
                line4.Top - line1.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN);

            DiagramHelper.DrawArrowDown(graphics, ar, DiagramHelper.ALARM_BLUE, Color.Red, DiagramHelper.BLACK);

            ar = new Rectangle(
                lbl_u_2.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH,
                line2.Bottom + DiagramHelper.ARROW_MARGIN,
                DiagramHelper.ARROW_WIDTH,
                line4.Top - line2.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN);

            DiagramHelper.DrawArrowDown(graphics, ar, DiagramHelper.ALARM_BLUE, Color.Red, DiagramHelper.BLACK);

            ar = new Rectangle(
                lbl_u_3.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH,
                line3.Bottom + DiagramHelper.ARROW_MARGIN,
                DiagramHelper.ARROW_WIDTH,
                line4.Top - line3.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN);

            DiagramHelper.DrawArrowDown(graphics, ar, DiagramHelper.ALARM_BLUE, Color.Red, DiagramHelper.BLACK);
        }

        private void HookUI()
        {
            // Every combo box hooked here must also be unhooked in UnhookUI.
            HookComboBox(cmb_i_1_Channel);
            HookComboBox(cmb_i_2_Channel);
            HookComboBox(cmb_i_3_Channel);
            HookComboBox(cmb_u_1_Channel);
            HookComboBox(cmb_u_2_Channel);
            HookComboBox(cmb_u_3_Channel);
        }

        private void UnhookUI()
        {
            UnhookComboBox(cmb_i_1_Channel);
            UnhookComboBox(cmb_i_2_Channel);
            UnhookComboBox(cmb_i_3_Channel);
            UnhookComboBox(cmb_u_1_Channel);
            UnhookComboBox(cmb_u_2_Channel);
            UnhookComboBox(cmb_u_3_Channel);
        }

        /// <summary>
        /// Forwards the event to the base class's ChannelSelectionHandler, which uses the two
        /// overrides above.
        /// </summary>
        private void OnChannelSelection(object sender, EventArgs e) => ChannelSelectionHandler(sender, e);

        /// <summary>
        /// Runs once on Disposed, undoing the HookUI subscriptions.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e) => UnhookUI();
    }
}
