/*
 * Draws a three-phase wiring diagram with three horizontal phase lines above a neutral line, a red
 * probe marker on each phase next to its current-channel label, and a downward voltage arrow from
 * each phase to the neutral next to its voltage-channel label. The control's height is split into
 * four equal bands, and each line is centred in one of them. PositionLabels and
 * DrawMeasurementMethod each compute these band rectangles separately, and the drawing is placed
 * using the label positions that PositionLabels sets. Channel names come from the measurement
 * method's ConfigSetup and are read again whenever that object raises PropertyChanged for
 * ConfigSetup.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Perception.Core;
using Perception.Core.ExtensionMethods;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Data.Properties;

#endregion

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    /// <summary>
    /// Twelve Label children are positioned at runtime in code, while the lines and arrows are
    /// painted directly in OnPaint.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class AC3Phase_Phase2ArtificialStarMM_UserControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Assign this only through SetMeasurementMethod, so that each PropertyChanged subscription
        /// on the old instance is removed before a new one is added.
        /// </summary>
        private IPWMeasurementMethod _measurementMethod;

        /// <summary>
        /// Owns toolTip1, and Dispose disposes it through this container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Every cmb_*_Channel field is a plain Label whose text SetConfigSetup fills with a
        /// channel name; every lbl_* caption gets its text from resources in InitializeComponent.
        /// </summary>
        private System.Windows.Forms.Label cmb_i_1_Channel;
        private System.Windows.Forms.Label lbl_i_1;
        private System.Windows.Forms.Label cmb_u_1_Channel;
        private System.Windows.Forms.Label lbl_u_1;
        private System.Windows.Forms.Label cmb_i_2_Channel;
        private System.Windows.Forms.Label lbl_i_2;
        private System.Windows.Forms.Label cmb_i_3_Channel;
        private System.Windows.Forms.Label lbl_i_3;
        private System.Windows.Forms.Label cmb_u_2_Channel;
        private System.Windows.Forms.Label lbl_u_2;
        private System.Windows.Forms.Label cmb_u_3_Channel;
        private System.Windows.Forms.Label lbl_u_3;
        private System.Windows.Forms.ToolTip toolTip1;

        /// <summary>
        /// Order matters here: InitializeComponent creates the labels before they are used,
        /// SetMeasurementMethod stores the method before SetConfigSetup reads its ConfigSetup, and
        /// PositionLabels runs after the names are filled in.
        /// </summary>
        public AC3Phase_Phase2ArtificialStarMM_UserControl(IPWMeasurementMethod measurementMethod)
        {
            this.InitializeComponent();

            // AllPaintingInWmPaint together with OptimizedDoubleBuffer makes the custom drawing
            // paint in one pass without flicker, and SupportsTransparentBackColor allows a
            // transparent BackColor.
            this.SetStyle(
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer, true
            );
            // ResizeRedraw is on, so a resize repaints the lines and arrows at the new size.
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            // Each call pairs a caption with its channel label; all six pairs are set up before
            // any layout takes place.
            DiagramHelper.InitLabels(this.lbl_i_1, this.cmb_i_1_Channel);
            DiagramHelper.InitLabels(this.lbl_i_2, this.cmb_i_2_Channel);
            DiagramHelper.InitLabels(this.lbl_i_3, this.cmb_i_3_Channel);
            DiagramHelper.InitLabels(this.lbl_u_1, this.cmb_u_1_Channel);
            DiagramHelper.InitLabels(this.lbl_u_2, this.cmb_u_2_Channel);
            DiagramHelper.InitLabels(this.lbl_u_3, this.cmb_u_3_Channel);

            // When measurementMethod is null, the ?. passes null, so all six channel labels stay
            // at the InvalidValue placeholder.
            this.SetMeasurementMethod(measurementMethod);
            this.SetConfigSetup(this._measurementMethod?.ConfigSetup);
            this.PositionLabels();

            // Detaching on Disposed stops the measurement method's PropertyChanged event from
            // keeping a reference to this disposed control.
            this.Disposed += this.OnDisposed;
        }

        #region Events

        /// <summary>
        /// Passing null unhooks the current method and leaves the field empty.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            this.SetMeasurementMethod(null);
        }

        /// <summary>
        /// Labels must move whenever the size changes, because every position is derived from
        /// Height and Width; the repaint itself comes from ResizeRedraw.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            this.PositionLabels();
        }

        /// <summary>
        /// The base paint runs first, then the diagram is drawn over it using the current label
        /// positions.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            this.DrawMeasurementMethod(e.Graphics);
        }

        #endregion

        #region Display

        /// <summary>
        /// Bands are a quarter of Height, and each line is centred half a band in. For example,
        /// with Height 200, phaseHeight is 50 and phaseMargin is 25, so the line centres fall at y
        /// 25, 75 and 125 for the phases and at 175 for the neutral.
        /// </summary>
        private void PositionLabels()
        {
            this.InvokeOnUI(
                () =>
                {
                    var phaseHeight = this.Height / 4;
                    var phaseMargin = phaseHeight / 2;

                    var i_1 =
                        new Rectangle(
                            0,
                            phaseMargin - DiagramHelper.LINE_HEIGHT / 2,
                            this.Width,
                            DiagramHelper.LINE_HEIGHT
                        );

                    var i_2 =
                        new Rectangle(
                            0,
                            i_1.Top + phaseHeight,
                            this.Width,
                            DiagramHelper.LINE_HEIGHT
                        );

                    var i_3 =
                        new Rectangle(
                            0,
                            i_2.Top + phaseHeight,
                            this.Width,
                            DiagramHelper.LINE_HEIGHT
                        );

                    var n =
                        new Rectangle(
                            0,
                            this.Height - phaseMargin - DiagramHelper.LINE_HEIGHT / 2,
                            this.Width,
                            DiagramHelper.LINE_HEIGHT
                        );

                    // The three voltage captions share one width, at least lbl_u_1's MinimumSize
                    // width, so that their channel labels start at the same offset from each
                    // caption.
                    var width = DiagramHelper.GetMaxWidthFromControls(
                        this.lbl_u_1.MinimumSize.Width,
                        new Control[] {
                            this.lbl_u_1, this.lbl_u_2, this.lbl_u_3
                        }
                    );

                    this.lbl_u_1.Width = width;
                    this.lbl_u_2.Width = width;
                    this.lbl_u_3.Width = width;

                    width = DiagramHelper.GetMaxWidthFromControls(
                        this.cmb_u_1_Channel.MinimumSize.Width,
                        new Control[] {
                            this.cmb_u_1_Channel, this.cmb_u_2_Channel, this.cmb_u_3_Channel
                        }
                    );

                    this.cmb_u_1_Channel.Width = width;
                    this.cmb_u_2_Channel.Width = width;
                    this.cmb_u_3_Channel.Width = width;

                    // Each voltage pair is centred vertically in the gap below its own phase line.
                    // For example, with i_1.Bottom 30, i_2.Top 70 and a label height of 20, Top
                    // becomes 30 + (40 − 20) / 2 = 40.
                    this.lbl_u_1.Top = i_1.Bottom + (i_2.Top - i_1.Bottom - this.lbl_u_1.Height) / 2;
                    this.cmb_u_1_Channel.Top = i_1.Bottom + (i_2.Top - i_1.Bottom - this.cmb_u_1_Channel.Height) / 2;
                    // The first caption leaves room for one arrow with ARROW_MARGIN on each side.
                    // Each later caption moves right by ARROW_WIDTH + ARROW_MARGIN, so the arrows
                    // drawn to the left of the captions step right as well.
                    this.lbl_u_1.Left = DiagramHelper.ARROW_MARGIN + DiagramHelper.ARROW_WIDTH + DiagramHelper.ARROW_MARGIN;
                    this.cmb_u_1_Channel.Left = this.lbl_u_1.Right;

                    this.lbl_u_2.Top = i_2.Bottom + (i_3.Top - i_2.Bottom - this.lbl_u_2.Height) / 2;
                    this.cmb_u_2_Channel.Top = i_2.Bottom + (i_3.Top - i_2.Bottom - this.cmb_u_2_Channel.Height) / 2;
                    this.lbl_u_2.Left = this.lbl_u_1.Left + DiagramHelper.ARROW_WIDTH + DiagramHelper.ARROW_MARGIN;
                    this.cmb_u_2_Channel.Left = this.lbl_u_2.Right;

                    this.lbl_u_3.Top = i_3.Bottom + (n.Top - i_3.Bottom - this.lbl_u_3.Height) / 2;
                    this.cmb_u_3_Channel.Top = i_3.Bottom + (n.Top - i_3.Bottom - this.cmb_u_3_Channel.Height) / 2;
                    this.lbl_u_3.Left = this.lbl_u_2.Left + DiagramHelper.ARROW_WIDTH + DiagramHelper.ARROW_MARGIN;
                    this.cmb_u_3_Channel.Left = this.lbl_u_3.Right;

                    // All six current captions and channel labels share one width, so each caption
                    // lines up exactly over its channel label in the right-hand column.
                    width = DiagramHelper.GetMaxWidthFromControls(
                        this.lbl_i_1.MinimumSize.Width,
                        new Control[] {
                            this.lbl_i_1, this.lbl_i_2, this.lbl_i_3,
                            this.cmb_i_1_Channel, this.cmb_i_2_Channel, this.cmb_i_3_Channel
                        }
                    );

                    this.lbl_i_1.Width = width;
                    this.lbl_i_2.Width = width;
                    this.lbl_i_3.Width = width;

                    this.cmb_i_1_Channel.Width = width;
                    this.cmb_i_2_Channel.Width = width;
                    this.cmb_i_3_Channel.Width = width;

                    // Each caption sits above its phase line and each channel label sits below it,
                    // with ARROW_MARGIN as the gap on both sides.
                    this.lbl_i_1.Top = i_1.Top - this.lbl_i_1.Height - DiagramHelper.ARROW_MARGIN;
                    this.cmb_i_1_Channel.Top = i_1.Bottom + DiagramHelper.ARROW_MARGIN;

                    this.lbl_i_2.Top = i_2.Top - this.lbl_i_2.Height - DiagramHelper.ARROW_MARGIN;
                    this.cmb_i_2_Channel.Top = i_2.Bottom + DiagramHelper.ARROW_MARGIN;

                    this.lbl_i_3.Top = i_3.Top - this.lbl_i_3.Height - DiagramHelper.ARROW_MARGIN;
                    this.cmb_i_3_Channel.Top = i_3.Bottom + DiagramHelper.ARROW_MARGIN;

                    // Right-aligned with ARROW_MARGIN from the right edge; because the widths are
                    // equal, all six share the same Left.
                    this.lbl_i_1.Left = this.Width - this.lbl_i_1.Width - DiagramHelper.ARROW_MARGIN;
                    this.cmb_i_1_Channel.Left = this.Width - this.cmb_i_1_Channel.Width - DiagramHelper.ARROW_MARGIN;

                    this.lbl_i_2.Left = this.Width - this.lbl_i_2.Width - DiagramHelper.ARROW_MARGIN;
                    this.cmb_i_2_Channel.Left = this.Width - this.cmb_i_2_Channel.Width - DiagramHelper.ARROW_MARGIN;

                    this.lbl_i_3.Left = this.Width - this.lbl_i_3.Width - DiagramHelper.ARROW_MARGIN;
                    this.cmb_i_3_Channel.Left = this.Width - this.cmb_i_3_Channel.Width - DiagramHelper.ARROW_MARGIN;

                    // The same resource text is set on every layout pass, so every channel label
                    // shows a tooltip even after the names change.
                    this.toolTip1.SetToolTip(this.cmb_i_1_Channel, Resources.IDS_NO_CUSTOM_SELECTION);
                    this.toolTip1.SetToolTip(this.cmb_i_2_Channel, Resources.IDS_NO_CUSTOM_SELECTION);
                    this.toolTip1.SetToolTip(this.cmb_i_3_Channel, Resources.IDS_NO_CUSTOM_SELECTION);
                    this.toolTip1.SetToolTip(this.cmb_u_1_Channel, Resources.IDS_NO_CUSTOM_SELECTION);
                    this.toolTip1.SetToolTip(this.cmb_u_2_Channel, Resources.IDS_NO_CUSTOM_SELECTION);
                    this.toolTip1.SetToolTip(this.cmb_u_3_Channel, Resources.IDS_NO_CUSTOM_SELECTION);
                }
            );
        }

        /// <summary>
        /// Recomputes the same four band rectangles as PositionLabels, so changes to one formula
        /// must also be made in the other, or the labels will drift off their lines.
        /// </summary>
        private void DrawMeasurementMethod(Graphics graphics)
        {
            var phaseHeight = this.Height / 4;
            var phaseMargin = phaseHeight / 2;

            var i_1 =
                new Rectangle(
                    0,
                    phaseMargin - DiagramHelper.LINE_HEIGHT / 2,
                    this.Width,
                    DiagramHelper.LINE_HEIGHT
                );

            var i_2 =
                new Rectangle(
                    0,
                    i_1.Top + phaseHeight,
                    this.Width,
                    DiagramHelper.LINE_HEIGHT
                );

            var i_3 =
                new Rectangle(
                    0,
                    i_2.Top + phaseHeight,
                    this.Width,
                    DiagramHelper.LINE_HEIGHT
                );

            var n =
                new Rectangle(
                    0,
                    this.Height - phaseMargin - DiagramHelper.LINE_HEIGHT / 2,
                    this.Width,
                    DiagramHelper.LINE_HEIGHT
                );


            // The three phases and the neutral use the same two colours; only the helper called
            // differs between them.
            DiagramHelper.DrawHorizontalPhaseLine(
                graphics,
                i_1,
                DiagramHelper.NEUTRAL_GRAY,
                DiagramHelper.DARK_GRAY
            );

            DiagramHelper.DrawHorizontalPhaseLine(
                graphics,
                i_2,
                DiagramHelper.NEUTRAL_GRAY,
                DiagramHelper.DARK_GRAY
            );

            DiagramHelper.DrawHorizontalPhaseLine(
                graphics,
                i_3,
                DiagramHelper.NEUTRAL_GRAY,
                DiagramHelper.DARK_GRAY
            );

            DiagramHelper.DrawHorizontalNeutralLine(
                graphics,
                n,
                DiagramHelper.NEUTRAL_GRAY,
                DiagramHelper.DARK_GRAY
            );


            // The probe marker starts ARROW_WIDTH to the left of the channel label and runs to its
            // right edge, 3 px above the line's top. For example, with Left 300, Right 380 and
            // ARROW_WIDTH 10, the marker spans x = 290 with width 90.
            var drawLocation = new Point(this.cmb_i_1_Channel.Left - DiagramHelper.ARROW_WIDTH, i_1.Top - 3);
            var drawSize = new Size(this.cmb_i_1_Channel.Right - drawLocation.X, DiagramHelper.PROBE_CONNECTION_HEIGHT);
            var drawRect = new Rectangle(drawLocation, drawSize);
            DiagramHelper.DrawProbeConnectionAndArrow(graphics, drawRect, Color.Red);

            drawLocation = new Point(this.cmb_i_2_Channel.Left - DiagramHelper.ARROW_WIDTH, i_2.Top - 3);
            drawSize = new Size(this.cmb_i_2_Channel.Right - drawLocation.X, DiagramHelper.PROBE_CONNECTION_HEIGHT);
            drawRect = new Rectangle(drawLocation, drawSize);
            DiagramHelper.DrawProbeConnectionAndArrow(graphics, drawRect, Color.Red);

            drawLocation = new Point(this.cmb_i_3_Channel.Left - DiagramHelper.ARROW_WIDTH, i_3.Top - 3);
            drawSize = new Size(this.cmb_i_3_Channel.Right - drawLocation.X, DiagramHelper.PROBE_CONNECTION_HEIGHT);
            drawRect = new Rectangle(drawLocation, drawSize);
            DiagramHelper.DrawProbeConnectionAndArrow(graphics, drawRect, Color.Red);

            // Each arrow runs from ARROW_MARGIN below its phase line to ARROW_MARGIN above the
            // neutral, so lower phases get shorter arrows. For example, with i_1.Bottom 30, n.Top
            // 170 and a margin of 5, the height is 130.
            var arrowBounds =
                new Rectangle(
                    this.lbl_u_1.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH,
                    i_1.Bottom + DiagramHelper.ARROW_MARGIN,
                    DiagramHelper.ARROW_WIDTH,
                    n.Top - i_1.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN
                );

            DiagramHelper.DrawArrowDown(
                graphics,
                arrowBounds,
                DiagramHelper.ALARM_BLUE,
                Color.Red,
                DiagramHelper.BLACK
            );

            arrowBounds =
                new Rectangle(
                    this.lbl_u_2.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH,
                    i_2.Bottom + DiagramHelper.ARROW_MARGIN,
                    DiagramHelper.ARROW_WIDTH,
                    n.Top - i_2.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN
                );

            DiagramHelper.DrawArrowDown(
                graphics,
                arrowBounds,
                DiagramHelper.ALARM_BLUE,
                Color.Red,
                DiagramHelper.BLACK
            );

            arrowBounds =
                new Rectangle(
                    this.lbl_u_3.Left - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_WIDTH,
                    i_3.Bottom + DiagramHelper.ARROW_MARGIN,
                    DiagramHelper.ARROW_WIDTH,
                    n.Top - i_3.Bottom - DiagramHelper.ARROW_MARGIN - DiagramHelper.ARROW_MARGIN
                );

            DiagramHelper.DrawArrowDown(
                graphics,
                arrowBounds,
                DiagramHelper.ALARM_BLUE,
                Color.Red,
                DiagramHelper.BLACK
            );
        }

        #endregion

        #region MeasurementMethod

        /// <summary>
        /// Unhooking before the assignment prevents a double subscription when the same or a new
        /// method is set, and calling this with null only detaches.
        /// </summary>
        private void SetMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            this.UnhookMeasurementMethod(this._measurementMethod);

            this._measurementMethod = measurementMethod;

            this.HookMeasurementMethod(this._measurementMethod);
        }

        /// <summary> SetConfigSetup() is called when the ConfigSetup object changes, so we need to
        /// update the Tags/IO assigned to this DM. </summary>
        private void SetConfigSetup(IPWConfigSetup configSetup)
        {
            // Each call first resets all six channel labels to InvalidValue, so names from an
            // earlier ConfigSetup never survive a change or a null setup.
            this.InvokeOnUI(
                () =>
                {
                    this.cmb_i_1_Channel.Text = Core.Conversion.FloatingPoint.InvalidValue;
                    this.cmb_i_2_Channel.Text = Core.Conversion.FloatingPoint.InvalidValue;
                    this.cmb_i_3_Channel.Text = Core.Conversion.FloatingPoint.InvalidValue;
                    this.cmb_u_1_Channel.Text = Core.Conversion.FloatingPoint.InvalidValue;
                    this.cmb_u_2_Channel.Text = Core.Conversion.FloatingPoint.InvalidValue;
                    this.cmb_u_3_Channel.Text = Core.Conversion.FloatingPoint.InvalidValue;

                    if (configSetup == null)
                    {
                        return;
                    }

                    // A list is used only if it holds exactly three channels, in order phase 1 to
                    // 3. A null list or any other count leaves that group at the placeholder, for
                    // example two current channels leave all three current labels unset. The
                    // current and voltage lists are checked independently of each other.
                    IReadOnlyList<IPWChannel> current = configSetup.GetChannels(PWChannelType.Current);
                    if (current != null && current.Count == 3)
                    {
                        this.cmb_i_1_Channel.Text = current[0].Name;
                        this.cmb_i_2_Channel.Text = current[1].Name;
                        this.cmb_i_3_Channel.Text = current[2].Name;
                    }

                    IReadOnlyList<IPWChannel> voltage = configSetup.GetChannels(PWChannelType.Voltage);
                    if (voltage != null && voltage.Count == 3)
                    {
                        this.cmb_u_1_Channel.Text = voltage[0].Name;
                        this.cmb_u_2_Channel.Text = voltage[1].Name;
                        this.cmb_u_3_Channel.Text = voltage[2].Name;
                    }

                });
        }

        private void HookMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            // A method that does not implement INotifyPropertyChanged is shown once at
            // construction and never refreshed afterwards.
            if (measurementMethod is System.ComponentModel.INotifyPropertyChanged inpc)
            {
                inpc.PropertyChanged += this.NotifyMeasurementMethodProperty_PropertyChanged;
            }
        }

        private void UnhookMeasurementMethod(IPWMeasurementMethod measurementMethod)
        {
            if (measurementMethod is System.ComponentModel.INotifyPropertyChanged inpc)
            {
                inpc.PropertyChanged -= this.NotifyMeasurementMethodProperty_PropertyChanged;
            }
        }

        /// <summary>
        /// Only a change to ConfigSetup triggers an update; any other property name, including
        /// null, is ignored.
        /// </summary>
        private void NotifyMeasurementMethodProperty_PropertyChanged(
           object sender,
           System.ComponentModel.PropertyChangedEventArgs e
        )
        {
            if (e.PropertyName == nameof(IPWMeasurementMethod.ConfigSetup))
            {
                // The refresh goes in order: new names, then new label positions, then Invalidate
                // so that the markers and arrows, which are placed from those positions, are
                // redrawn.
                this.SetConfigSetup(this._measurementMethod?.ConfigSetup);
                this.PositionLabels();
                this.Invalidate();
            }
        }

        #endregion

        #region Designer

        /// <summary>
        /// base.Dispose raises Disposed, which runs OnDisposed and detaches from the measurement
        /// method; the child labels are disposed by the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Caption text, sizes and other per-label settings come from the resource file through
        /// ApplyResources. AutoScaleMode.None turns off automatic scaling, so the layout depends
        /// only on the pixel arithmetic in PositionLabels.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(AC3Phase_Phase2ArtificialStarMM_UserControl));
            this.cmb_u_3_Channel = new System.Windows.Forms.Label();
            this.lbl_u_3 = new System.Windows.Forms.Label();
            this.cmb_u_2_Channel = new System.Windows.Forms.Label();
            this.lbl_u_2 = new System.Windows.Forms.Label();
            this.cmb_i_3_Channel = new System.Windows.Forms.Label();
            this.lbl_i_3 = new System.Windows.Forms.Label();
            this.cmb_i_2_Channel = new System.Windows.Forms.Label();
            this.lbl_i_2 = new System.Windows.Forms.Label();
            this.cmb_i_1_Channel = new System.Windows.Forms.Label();
            this.lbl_i_1 = new System.Windows.Forms.Label();
            this.cmb_u_1_Channel = new System.Windows.Forms.Label();
            this.lbl_u_1 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // cmb_u_3_Channel
            // 
            this.cmb_u_3_Channel.BackColor = System.Drawing.Color.FromArgb(91, 104, 113);
            resources.ApplyResources(this.cmb_u_3_Channel, "cmb_u_3_Channel");
            this.cmb_u_3_Channel.ForeColor = System.Drawing.Color.White;
            this.cmb_u_3_Channel.Name = "cmb_u_3_Channel";
            // 
            // lbl_u_3
            // 
            resources.ApplyResources(this.lbl_u_3, "lbl_u_3");
            this.lbl_u_3.ForeColor = System.Drawing.Color.FromArgb(91, 104, 113);
            this.lbl_u_3.Name = "lbl_u_3";
            // 
            // cmb_u_2_Channel
            // 
            this.cmb_u_2_Channel.BackColor = System.Drawing.Color.FromArgb(91, 104, 113);
            resources.ApplyResources(this.cmb_u_2_Channel, "cmb_u_2_Channel");
            this.cmb_u_2_Channel.ForeColor = System.Drawing.Color.White;
            this.cmb_u_2_Channel.Name = "cmb_u_2_Channel";
            // 
            // lbl_u_2
            // 
            resources.ApplyResources(this.lbl_u_2, "lbl_u_2");
            this.lbl_u_2.ForeColor = System.Drawing.Color.FromArgb(91, 104, 113);
            this.lbl_u_2.Name = "lbl_u_2";
            // 
            // cmb_i_3_Channel
            // 
            this.cmb_i_3_Channel.BackColor = System.Drawing.Color.FromArgb(91, 104, 113);
            resources.ApplyResources(this.cmb_i_3_Channel, "cmb_i_3_Channel");
            this.cmb_i_3_Channel.ForeColor = System.Drawing.Color.White;
            this.cmb_i_3_Channel.Name = "cmb_i_3_Channel";
            // 
            // lbl_i_3
            // 
            resources.ApplyResources(this.lbl_i_3, "lbl_i_3");
            this.lbl_i_3.ForeColor = System.Drawing.Color.FromArgb(91, 104, 113);
            this.lbl_i_3.Name = "lbl_i_3";
            // 
            // cmb_i_2_Channel
            // 
            this.cmb_i_2_Channel.BackColor = System.Drawing.Color.FromArgb(91, 104, 113);
            resources.ApplyResources(this.cmb_i_2_Channel, "cmb_i_2_Channel");
            this.cmb_i_2_Channel.ForeColor = System.Drawing.Color.White;
            this.cmb_i_2_Channel.Name = "cmb_i_2_Channel";
            // 
            // lbl_i_2
            // 
            resources.ApplyResources(this.lbl_i_2, "lbl_i_2");
            this.lbl_i_2.ForeColor = System.Drawing.Color.FromArgb(91, 104, 113);
            this.lbl_i_2.Name = "lbl_i_2";
            // 
            // cmb_i_1_Channel
            // 
            this.cmb_i_1_Channel.BackColor = System.Drawing.Color.FromArgb(91, 104, 113);
            resources.ApplyResources(this.cmb_i_1_Channel, "cmb_i_1_Channel");
            this.cmb_i_1_Channel.ForeColor = System.Drawing.Color.White;
            this.cmb_i_1_Channel.Name = "cmb_i_1_Channel";
            // 
            // lbl_i_1
            // 
            resources.ApplyResources(this.lbl_i_1, "lbl_i_1");
            this.lbl_i_1.ForeColor = System.Drawing.Color.FromArgb(91, 104, 113);
            this.lbl_i_1.Name = "lbl_i_1";
            // 
            // cmb_u_1_Channel
            // 
            this.cmb_u_1_Channel.BackColor = System.Drawing.Color.FromArgb(91, 104, 113);
            resources.ApplyResources(this.cmb_u_1_Channel, "cmb_u_1_Channel");
            this.cmb_u_1_Channel.ForeColor = System.Drawing.Color.White;
            this.cmb_u_1_Channel.Name = "cmb_u_1_Channel";
            // 
            // lbl_u_1
            // 
            resources.ApplyResources(this.lbl_u_1, "lbl_u_1");
            this.lbl_u_1.ForeColor = System.Drawing.Color.FromArgb(91, 104, 113);
            this.lbl_u_1.Name = "lbl_u_1";
            // 
            // AC3Phase_Phase2ArtificialStarMM_UserControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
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
            this.Name = "AC3Phase_Phase2ArtificialStarMM_UserControl";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
