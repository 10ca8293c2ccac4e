/*
 * Draws a three-phase connection diagram and places a labelled channel combo box for each phase
 * current and each phase-to-ground voltage. The diagram has three phase lines above a ground line
 * with a ground symbol. The constructor builds the designer controls, fills the six combos from
 * the measurement method's config setup, lays them out and then hooks their events. The matching
 * unhook runs when the control is disposed. Layout and painting each derive the same line
 * rectangles from the current Height, and painting reads the combo and label positions that layout
 * last set. Two overrides report, for a given combo, its phase number and whether it is a current
 * or voltage channel.
 */
#region

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Perception.Common;
using Perception.Core.ExtensionMethods;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

#endregion

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    /// <summary>
    /// User control for the three-phase, phase-to-ground wiring, built on the generic
    /// channel-selection base with electrical setup requirements as its type argument.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class AC3Phase_Phase2GroundMM_UserControl : CustomChannelSelection<ElectricalConfigurationSetupRequirements>
    {
        #region Constructor and UI Init

        /// <summary>
        /// The steps are ordered on purpose. The designer controls must exist before InitControls
        /// and layout touch them. SetMeasurementMethod must run before the next line, which reads
        /// _measurementMethod; if that is null, a null config setup is passed on. Layout runs
        /// before the combos are hooked.
        /// </summary>
        public AC3Phase_Phase2GroundMM_UserControl(IPWMeasurementMethod measurementMethod)
        {
            this.InitializeComponent();

            // AllPaintingInWmPaint with OptimizedDoubleBuffer paints through an off-screen buffer
            // in one pass to avoid flicker, and SupportsTransparentBackColor lets the control
            // accept a transparent BackColor.
            this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint
                          | ControlStyles.OptimizedDoubleBuffer, true);
            // Resize repainting is switched on here, since the diagram geometry depends on size;
            // OnSizeChanged re-lays out the controls.
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            // Each call pairs one label with its combo, covering all three current and all three
            // voltage channels.
            DiagramHelper.InitControls(this.lbl_i_1, this.cmb_i_1_Channel);
            DiagramHelper.InitControls(this.lbl_i_2, this.cmb_i_2_Channel);
            DiagramHelper.InitControls(this.lbl_i_3, this.cmb_i_3_Channel);
            DiagramHelper.InitControls(this.lbl_u_1, this.cmb_u_1_Channel);
            DiagramHelper.InitControls(this.lbl_u_2, this.cmb_u_2_Channel);
            DiagramHelper.InitControls(this.lbl_u_3, this.cmb_u_3_Channel);

            this.SetMeasurementMethod(measurementMethod);
            this.SetConfigSetup(this._measurementMethod?.ConfigSetup);

            this.PositionLabels();
            this.HookUI();

            // Event hookup is undone through the Disposed event rather than inside Dispose(bool).
            this.Disposed += this.OnDisposed;
        }

        /// <summary>
        /// Every control position below depends on Width and Height, so each resize re-runs the
        /// full layout after the base class has handled the size change.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.PositionLabels();
        }

        /// <summary>
        /// The base paint runs first, then the diagram is drawn over it using the label and combo
        /// positions that PositionLabels last set.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            this.DrawMeasurementMethod(e.Graphics);
        }

        /// <summary>
        /// The layout work runs inside InvokeOnUI. The height is split into quarters: three phase
        /// lines, then a ground line placed topOffset above the bottom edge. DrawMeasurementMethod
        /// repeats this geometry, so the two must change together.
        /// </summary>
        protected override void PositionLabels()
        {
            this.InvokeOnUI(
                        () =>
                        {
                            // Example: with Height 200, yOffset is 50 and topOffset is 25. The
                            // phase lines are then centred at about y 25, 75 and 125, and the
                            // ground line at about 175 (200 - 25), subject to integer rounding of
                            // LINE_HEIGHT / 2.
                            int yOffset = this.Height / 4;
                            int topOffset = yOffset / 2;
                            var topLineRectangle = new Rectangle(0, topOffset - (DiagramHelper.LINE_HEIGHT / 2),
                                                                 this.Width,
                                                                 DiagramHelper.LINE_HEIGHT);
                            var middleLineRectangle = new Rectangle(0, topLineRectangle.Top + yOffset,
                                                                    this.Width,
                                                                    DiagramHelper.LINE_HEIGHT);
                            var bottomLineRectangle = new Rectangle(0, middleLineRectangle.Top + yOffset,
                                                                    this.Width,
                                                                    DiagramHelper.LINE_HEIGHT);
                            var groundLineRectangle = new Rectangle(0,
                                                                    this.Height - topOffset - (DiagramHelper.LINE_HEIGHT / 2),
                                                                    this.Width, DiagramHelper.LINE_HEIGHT);

                            // Voltages labels and combos
                            var maxVoltageWidth = DiagramHelper.GetMaxWidthFromControls(this.lbl_u_1.MinimumSize.Width,
                                                                                        new Control[]
                                                                                        {
                                                                                            this.lbl_u_1, this.lbl_u_2,
                                                                                            this.lbl_u_3
                                                                                        });
                            // All three voltage labels get one common width, computed from
                            // lbl_u_1's minimum width and the three labels, so the stacked
                            // label/combo pairs line up.
                            this.lbl_u_1.Width = maxVoltageWidth;
                            this.lbl_u_2.Width = maxVoltageWidth;
                            this.lbl_u_3.Width = maxVoltageWidth;
                            // Combo widths are computed separately from label widths; the same
                            // variable is reused, so the label width is no longer held after this
                            // line.
                            maxVoltageWidth = DiagramHelper.GetMaxWidthFromControls(this.cmb_u_1_Channel.MinimumSize.Width,
                                                                                    new Control[]
                                                                                    {
                                                                                        this.cmb_u_1_Channel,
                                                                                        this.cmb_u_2_Channel,
                                                                                        this.cmb_u_3_Channel
                                                                                    });
                            this.cmb_u_1_Channel.Width = maxVoltageWidth;
                            this.cmb_u_2_Channel.Width = maxVoltageWidth;
                            this.cmb_u_3_Channel.Width = maxVoltageWidth;

                            // The label and combo pair is centred vertically in the gap between
                            // the top and middle lines. Example: a 46 px gap, a 13 px label and a
                            // 21 px combo give (46 - 13 - 21) / 2 = 6, so the label starts 6 px
                            // below the top line. If the gap is smaller than the pair, the offset
                            // goes negative and the pair overlaps the line.
                            this.lbl_u_1.Top = topLineRectangle.Bottom +
                                               (((middleLineRectangle.Top - topLineRectangle.Bottom)
                                                 - this.lbl_u_1.Height - this.cmb_u_1_Channel.Height) / 2);
                            // The combo sits directly under its label with no spacing.
                            this.cmb_u_1_Channel.Top = this.lbl_u_1.Top + this.lbl_u_1.Height;
                            // The first voltage column starts one arrow slot in (margin, arrow
                            // width, margin). This leaves room for the phase-1 voltage arrow,
                            // which DrawMeasurementMethod places at lbl_u_1.Left - ARROW_MARGIN -
                            // ARROW_WIDTH, which equals ARROW_MARGIN.
                            this.lbl_u_1.Left = this.cmb_u_1_Channel.Left =
                                DiagramHelper.ARROW_MARGIN + DiagramHelper.ARROW_WIDTH
                                + DiagramHelper.ARROW_MARGIN;

                            // The phase-2 pair is centred in the gap between the middle and bottom
                            // lines, using the same formula as phase 1.
                            this.lbl_u_2.Top = middleLineRectangle.Bottom +
                                               (((bottomLineRectangle.Top - middleLineRectangle.Bottom)
                                                 - this.lbl_u_2.Height - this.cmb_u_2_Channel.Height) / 2);
                            this.cmb_u_2_Channel.Top = this.lbl_u_2.Top + this.lbl_u_2.Height;
                            // Each later column moves right by ARROW_WIDTH + ARROW_MARGIN, so the
                            // voltage arrows form a staircase. The phase-2 arrow lands at
                            // lbl_u_1.Left, but it starts below the middle line, so it does not
                            // cross the phase-1 label.
                            this.lbl_u_2.Left = this.cmb_u_2_Channel.Left =
                                this.lbl_u_1.Left + DiagramHelper.ARROW_WIDTH + DiagramHelper.ARROW_MARGIN;

                            // The phase-3 pair is centred between the bottom phase line and the
                            // ground line.
                            this.lbl_u_3.Top = bottomLineRectangle.Bottom +
                                               (((groundLineRectangle.Top - bottomLineRectangle.Bottom)
                                                 - this.lbl_u_3.Height - this.cmb_u_3_Channel.Height) / 2);
                            this.cmb_u_3_Channel.Top = this.lbl_u_3.Top + this.lbl_u_3.Height;
                            this.lbl_u_3.Left = this.cmb_u_3_Channel.Left =
                                this.lbl_u_2.Left + DiagramHelper.ARROW_WIDTH + DiagramHelper.ARROW_MARGIN;

                            // Current combos
                            var maxCurrentWidth = DiagramHelper.GetMaxWidthFromControls(this.lbl_i_1.MinimumSize.Width,
                                                                                        new Control[]
                                                                                        {
                                                                                            this.lbl_i_1, this.lbl_i_2,
                                                                                            this.lbl_i_3,
                                                                                            this.cmb_i_1_Channel,
                                                                                            this.cmb_i_2_Channel,
                                                                                            this.cmb_i_3_Channel
                                                                                        });
                            // All six current controls, labels and combos alike, share one width
                            // so they form a single right-aligned column.
                            this.lbl_i_1.Width = maxCurrentWidth;
                            this.lbl_i_2.Width = maxCurrentWidth;
                            this.lbl_i_3.Width = maxCurrentWidth;
                            this.cmb_i_1_Channel.Width = maxCurrentWidth;
                            this.cmb_i_2_Channel.Width = maxCurrentWidth;
                            this.cmb_i_3_Channel.Width = maxCurrentWidth;

                            // Each current label sits ARROW_MARGIN above its phase line and its
                            // combo ARROW_MARGIN below it, so the line and the probe drawn on it
                            // run between the two.
                            this.lbl_i_1.Top = topLineRectangle.Top - this.lbl_i_1.Height - DiagramHelper.ARROW_MARGIN;
                            this.cmb_i_1_Channel.Top = topLineRectangle.Bottom + DiagramHelper.ARROW_MARGIN;

                            this.lbl_i_2.Top = middleLineRectangle.Top - this.lbl_i_2.Height - DiagramHelper.ARROW_MARGIN;
                            this.cmb_i_2_Channel.Top = middleLineRectangle.Bottom + DiagramHelper.ARROW_MARGIN;

                            this.lbl_i_3.Top = bottomLineRectangle.Top - this.lbl_i_3.Height - DiagramHelper.ARROW_MARGIN;
                            this.cmb_i_3_Channel.Top = bottomLineRectangle.Bottom + DiagramHelper.ARROW_MARGIN;

                            // Current controls are right-aligned, with their right edge
                            // ARROW_MARGIN in from the control's right edge.
                            this.lbl_i_1.Left = this.Width - this.lbl_i_1.Width - DiagramHelper.ARROW_MARGIN;
                            this.cmb_i_1_Channel.Left =
                                this.Width - this.cmb_i_1_Channel.Width - DiagramHelper.ARROW_MARGIN;

                            this.lbl_i_2.Left = this.Width - this.lbl_i_2.Width - DiagramHelper.ARROW_MARGIN;
                            this.cmb_i_2_Channel.Left =
                                this.Width - this.cmb_i_2_Channel.Width - DiagramHelper.ARROW_MARGIN;

                            this.lbl_i_3.Left = this.Width - this.lbl_i_3.Width - DiagramHelper.ARROW_MARGIN;
                            this.cmb_i_3_Channel.Left =
                                this.Width - this.cmb_i_3_Channel.Width - DiagramHelper.ARROW_MARGIN;

                            // The same tooltip text goes on all six combos. Since this runs on
                            // every layout pass, each call replaces the previous text for that
                            // combo.
                            this.toolTip1.SetToolTip(this.cmb_i_1_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                            this.toolTip1.SetToolTip(this.cmb_i_2_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                            this.toolTip1.SetToolTip(this.cmb_i_3_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                            this.toolTip1.SetToolTip(this.cmb_u_1_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                            this.toolTip1.SetToolTip(this.cmb_u_2_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                            this.toolTip1.SetToolTip(this.cmb_u_3_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                        });
        }

        #endregion

        #region CustomChannelSelection

        /// <summary>
        /// Returns a 1-based phase number. Any control that is not a phase-1 or phase-2 combo,
        /// including null or an unrelated control, falls through to phase 3.
        /// </summary>
        protected override int GetPhaseFromControl(object callingControl)
        {
            if (callingControl == this.cmb_i_1_Channel || callingControl == this.cmb_u_1_Channel)
            {
                return 1;
            }

            if (callingControl == this.cmb_i_2_Channel || callingControl == this.cmb_u_2_Channel)
            {
                return 2;
            }

            return 3;
        }

        /// <summary>
        /// Only the three current combos count as Current; every other object, null included, is
        /// reported as Voltage.
        /// </summary>
        protected override PWChannelType GetTypeFromControl(object control)
        {
            if (control == this.cmb_i_1_Channel || control == this.cmb_i_2_Channel || control == this.cmb_i_3_Channel)
            {
                return PWChannelType.Current;
            }

            return PWChannelType.Voltage;
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Rebuilds the phase-line rectangles exactly as PositionLabels does. It then draws the
        /// lines, the ground symbol, a probe clamp per current combo and a downward arrow per
        /// voltage channel. Everything is placed relative to the controls' current bounds.
        /// </summary>
        private void DrawMeasurementMethod(Graphics graphics)
        {
            int yOffset = this.Height / 4;
            int topOffset = yOffset / 2;
            var topLineRectangle = new Rectangle(0, topOffset - (DiagramHelper.LINE_HEIGHT / 2), this.Width,
                                                 DiagramHelper.LINE_HEIGHT);
            var middleLineRectangle = new Rectangle(0, topLineRectangle.Top + yOffset, this.Width,
                                                    DiagramHelper.LINE_HEIGHT);
            var bottomLineRectangle = new Rectangle(0, middleLineRectangle.Top + yOffset, this.Width,
                                                    DiagramHelper.LINE_HEIGHT);

            // Ground lines
            int y = this.Height - topOffset - (DiagramHelper.LINE_HEIGHT / 2);
            // The ground symbol is a vertical stub 10 px tall, dropping from the centre of the
            // ground line. Below it, three centred bars narrow by 8 px each (26, 18, 10 px wide),
            // stacked with a 2 px gap (markHeight) between bars.
            var groundLine = new Rectangle(0, y, this.Width, DiagramHelper.LINE_HEIGHT);
            var groundLineVertical = new Rectangle(this.Width / 2 - DiagramHelper.LINE_HEIGHT_GROUND / 2, y,
                                                   DiagramHelper.LINE_HEIGHT_GROUND, 10);
            int firstGroundMarkWidth = 26;
            int secondGroundMarkWidth = firstGroundMarkWidth - 8;
            int thirdGroundMarkWidth = secondGroundMarkWidth - 8;
            int markHeight = 2;
            var groundMark = new Rectangle(this.Width / 2 - (firstGroundMarkWidth / 2), y + 10, firstGroundMarkWidth,
                                           DiagramHelper.LINE_HEIGHT_GROUND);
            var groundMark2 = new Rectangle(this.Width / 2 - (secondGroundMarkWidth / 2),
                                            y + 10 + markHeight + DiagramHelper.LINE_HEIGHT_GROUND,
                                            secondGroundMarkWidth, DiagramHelper.LINE_HEIGHT_GROUND);
            var groundMark3 = new Rectangle(this.Width / 2 - (thirdGroundMarkWidth / 2),
                                            y + 10 + (markHeight * 2) + (DiagramHelper.LINE_HEIGHT_GROUND * 2),
                                            thirdGroundMarkWidth, DiagramHelper.LINE_HEIGHT_GROUND);

            // Draw lines
            DiagramHelper.DrawHorizontalPhaseLine(graphics, topLineRectangle, DiagramHelper.NEUTRAL_GRAY,
                                                  DiagramHelper.DARK_GRAY);
            DiagramHelper.DrawHorizontalPhaseLine(graphics, middleLineRectangle, DiagramHelper.NEUTRAL_GRAY,
                                                  DiagramHelper.DARK_GRAY);
            DiagramHelper.DrawHorizontalPhaseLine(graphics, bottomLineRectangle, DiagramHelper.NEUTRAL_GRAY,
                                                  DiagramHelper.DARK_GRAY);
            DiagramHelper.DrawLine(graphics, groundLine, DiagramHelper.GROUND);
            DiagramHelper.DrawLine(graphics, groundLineVertical, DiagramHelper.GROUND);
            DiagramHelper.DrawLine(graphics, groundMark, DiagramHelper.GROUND);
            DiagramHelper.DrawLine(graphics, groundMark2, DiagramHelper.GROUND);
            DiagramHelper.DrawLine(graphics, groundMark3, DiagramHelper.GROUND);

            // Current channels
            var location = new Point(this.cmb_i_1_Channel.Left - DiagramHelper.ARROW_WIDTH, topLineRectangle.Top - 3);
            // The probe rectangle starts ARROW_WIDTH left of the current combo and 3 px above the
            // phase line top, and reaches to the combo's right edge. This makes the clamp span
            // both the line and the combo column.
            var size = new Size(this.cmb_i_1_Channel.Right - location.X, DiagramHelper.PROBE_CONNECTION_HEIGHT);
            var connectionRectangle = new Rectangle(location, size);
            DiagramHelper.DrawProbeConnectionAndArrow(graphics, connectionRectangle, Color.Red);

            location = new Point(this.cmb_i_2_Channel.Left - DiagramHelper.ARROW_WIDTH, middleLineRectangle.Top - 3);
            size = new Size(this.cmb_i_2_Channel.Right - location.X, DiagramHelper.PROBE_CONNECTION_HEIGHT);
            connectionRectangle = new Rectangle(location, size);
            DiagramHelper.DrawProbeConnectionAndArrow(graphics, connectionRectangle, Color.Red);

            location = new Point(this.cmb_i_3_Channel.Left - DiagramHelper.ARROW_WIDTH, bottomLineRectangle.Top - 3);
            size = new Size(this.cmb_i_3_Channel.Right - location.X, DiagramHelper.PROBE_CONNECTION_HEIGHT);
            connectionRectangle = new Rectangle(location, size);
            DiagramHelper.DrawProbeConnectionAndArrow(graphics, connectionRectangle, Color.Red);

            // Arrows
            Rectangle arrowRectangle = new Rectangle(this.lbl_u_1.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH, topLineRectangle.Bottom + DiagramHelper.ARROW_MARGIN, DiagramHelper.ARROW_WIDTH, groundLine.Top - topLineRectangle.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN);
            DiagramHelper.DrawArrowDown(graphics, arrowRectangle, DiagramHelper.ALARM_BLUE, Color.Red,
                                        DiagramHelper.BLACK);
            arrowRectangle = new Rectangle(this.lbl_u_2.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH, middleLineRectangle.Bottom + DiagramHelper.ARROW_MARGIN, DiagramHelper.ARROW_WIDTH, groundLine.Top - middleLineRectangle.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN);
            DiagramHelper.DrawArrowDown(graphics, arrowRectangle, DiagramHelper.ALARM_BLUE, Color.Red,
                                        DiagramHelper.BLACK);
            arrowRectangle = new Rectangle(this.lbl_u_3.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH, bottomLineRectangle.Bottom + DiagramHelper.ARROW_MARGIN, DiagramHelper.ARROW_WIDTH, groundLine.Top - bottomLineRectangle.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN);
            DiagramHelper.DrawArrowDown(graphics, arrowRectangle, DiagramHelper.ALARM_BLUE, Color.Red,
                                        DiagramHelper.BLACK);
        }

        #endregion

        /// <summary>
        /// Fills each combo with a zero-based phase index (0 to 2) and its channel type. The index
        /// differs from the 1-based number that GetPhaseFromControl returns. From the constructor,
        /// configSetup can be null when no measurement method was given.
        /// </summary>
        protected override void SetConfigSetup(IPWConfigSetup configSetup)
        {
            this.InvokeOnUI(
                        () =>
                        {
                            this.FillChannelCombo(configSetup, this.cmb_i_1_Channel, 0, PWChannelType.Current);
                            this.FillChannelCombo(configSetup, this.cmb_i_2_Channel, 1, PWChannelType.Current);
                            this.FillChannelCombo(configSetup, this.cmb_i_3_Channel, 2, PWChannelType.Current);

                            this.FillChannelCombo(configSetup, this.cmb_u_1_Channel, 0, PWChannelType.Voltage);
                            this.FillChannelCombo(configSetup, this.cmb_u_2_Channel, 1, PWChannelType.Voltage);
                            this.FillChannelCombo(configSetup, this.cmb_u_3_Channel, 2, PWChannelType.Voltage);
                        });
        }

        #region Event handlers

        /// <summary>
        /// Hooks all six combos; UnhookUI must release the same six, so a combo added here must
        /// also be added there.
        /// </summary>
        private void HookUI()
        {
            this.HookComboBox(this.cmb_i_1_Channel);
            this.HookComboBox(this.cmb_i_2_Channel);
            this.HookComboBox(this.cmb_i_3_Channel);
            this.HookComboBox(this.cmb_u_1_Channel);
            this.HookComboBox(this.cmb_u_2_Channel);
            this.HookComboBox(this.cmb_u_3_Channel);
        }

        /// <summary>
        /// Mirror of HookUI, called from OnDisposed.
        /// </summary>
        private void UnhookUI()
        {
            this.UnhookComboBox(this.cmb_i_1_Channel);
            this.UnhookComboBox(this.cmb_i_2_Channel);
            this.UnhookComboBox(this.cmb_i_3_Channel);
            this.UnhookComboBox(this.cmb_u_1_Channel);
            this.UnhookComboBox(this.cmb_u_2_Channel);
            this.UnhookComboBox(this.cmb_u_3_Channel);
        }

        /// <summary>
        /// Passes the sender through unchanged, so the handler receives the combo itself.
        /// </summary>
        private void OnChannelSelection(object sender, EventArgs e)
        {
            this.ChannelSelectionHandler(sender, e);
        }

        /// <summary>
        /// Runs once the control has been disposed, undoing the hookup made by the constructor's
        /// HookUI call.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            this.UnhookUI();
        }

        #endregion

        #region Dispose and designer code

        /// <summary>
        /// The components container owns toolTip1 and is disposed only on an explicit dispose. The
        /// base call then disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the twelve child controls and applies their per-control resources, such as text
        /// and size, from the resource file. The final positions are set later by PositionLabels.
        /// AutoScaleMode None turns off automatic font/DPI scaling, and layout stays suspended
        /// until all controls have been added.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources =
                new ComponentResourceManager(typeof(AC3Phase_Phase2GroundMM_UserControl));
            this.cmb_u_3_Channel = new Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.lbl_u_3 = new Label();
            this.cmb_u_2_Channel = new Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.lbl_u_2 = new Label();
            this.cmb_i_3_Channel = new Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.lbl_i_3 = new Label();
            this.cmb_i_2_Channel = new Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.lbl_i_2 = new Label();
            this.cmb_i_1_Channel = new Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.lbl_i_1 = new Label();
            this.cmb_u_1_Channel = new Controls.Extended_Controls.ComboBox_AutoDropDownWidth();
            this.lbl_u_1 = new Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // cmb_u_3_Channel
            // 
            resources.ApplyResources(this.cmb_u_3_Channel, "cmb_u_3_Channel");
            this.cmb_u_3_Channel.Name = "cmb_u_3_Channel";
            // 
            // lbl_u_3
            // 
            resources.ApplyResources(this.lbl_u_3, "lbl_u_3");
            this.lbl_u_3.ForeColor = Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_u_3.Name = "lbl_u_3";
            // 
            // cmb_u_2_Channel
            // 
            resources.ApplyResources(this.cmb_u_2_Channel, "cmb_u_2_Channel");
            this.cmb_u_2_Channel.Name = "cmb_u_2_Channel";
            // 
            // lbl_u_2
            // 
            resources.ApplyResources(this.lbl_u_2, "lbl_u_2");
            this.lbl_u_2.ForeColor = Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_u_2.Name = "lbl_u_2";
            // 
            // cmb_i_3_Channel
            // 
            resources.ApplyResources(this.cmb_i_3_Channel, "cmb_i_3_Channel");
            this.cmb_i_3_Channel.Name = "cmb_i_3_Channel";
            // 
            // lbl_i_3
            // 
            resources.ApplyResources(this.lbl_i_3, "lbl_i_3");
            this.lbl_i_3.ForeColor = Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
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
            this.lbl_i_2.ForeColor = Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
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
            this.lbl_i_1.ForeColor = Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_i_1.Name = "lbl_i_1";
            // 
            // cmb_u_1_Channel
            // 
            resources.ApplyResources(this.cmb_u_1_Channel, "cmb_u_1_Channel");
            this.cmb_u_1_Channel.Name = "cmb_u_1_Channel";
            // 
            // lbl_u_1
            // 
            resources.ApplyResources(this.lbl_u_1, "lbl_u_1");
            this.lbl_u_1.ForeColor = Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(104)))), ((int)(((byte)(113)))));
            this.lbl_u_1.Name = "lbl_u_1";
            // 
            // AC3Phase_Phase2GroundMM_UserControl
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.cmb_u_3_Channel);
            this.Controls.Add(this.lbl_u_3);
            this.Controls.Add(this.cmb_u_2_Channel);
            this.Controls.Add(this.lbl_u_2);
            this.Controls.Add(this.cmb_i_3_Channel);
            this.Controls.Add(this.lbl_i_3);
            this.Controls.Add(this.cmb_i_2_Channel);
            this.Controls.Add(this.lbl_i_2);
            this.Controls.Add(this.cmb_i_1_Channel);
            this.Controls.Add(this.lbl_i_1);
            this.Controls.Add(this.cmb_u_1_Channel);
            this.Controls.Add(this.lbl_u_1);
            this.Name = "AC3Phase_Phase2GroundMM_UserControl";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Container that owns toolTip1, so Dispose(bool) can release it.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Channel combos: i_n holds the current channel and u_n the voltage channel for phase n,
        /// from 1 to 3.
        /// </summary>
        private Controls.Extended_Controls.ComboBox_AutoDropDownWidth cmb_i_1_Channel;
        private Controls.Extended_Controls.ComboBox_AutoDropDownWidth cmb_u_1_Channel;
        private Controls.Extended_Controls.ComboBox_AutoDropDownWidth cmb_i_2_Channel;
        private Controls.Extended_Controls.ComboBox_AutoDropDownWidth cmb_i_3_Channel;
        private Controls.Extended_Controls.ComboBox_AutoDropDownWidth cmb_u_2_Channel;
        private Controls.Extended_Controls.ComboBox_AutoDropDownWidth cmb_u_3_Channel;

        /// <summary>
        /// Carries the shared tooltip set on every combo during layout.
        /// </summary>
        private ToolTip toolTip1;

        /// <summary>
        /// Caption labels, paired one-to-one with the combos of the same suffix.
        /// </summary>
        private Label lbl_i_1;
        private Label lbl_u_1;
        private Label lbl_i_2;
        private Label lbl_i_3;
        private Label lbl_u_2;
        private Label lbl_u_3;

        #endregion
    }
}
