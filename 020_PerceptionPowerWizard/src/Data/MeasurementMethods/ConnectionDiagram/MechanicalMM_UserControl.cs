/*
 * A WinForms connection diagram with two channel pickers: one for the torque channel (M) and one
 * for the speed channel (n). They sit above and below a horizontal axle that is painted across the
 * middle of the control, with a rotation marker near each end. The constructor builds the
 * controls, attaches the measurement method, fills both combos from its config setup, lays them
 * out and then hooks the combos. The Disposed event unhooks them again. Filling and type lookup
 * follow the same rule: use the digital channel type when one is available, otherwise fall back to
 * analog.
 */
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Interfaces;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Perception.Core.ExtensionMethods;
using System;
using Perception.PowerWizard.Data.Properties;
using Perception.Controls.Extended_Controls;

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
    [ExcludeFromCodeCoverage]
    internal class MechanicalMM_UserControl : CustomChannelSelection<MechanicalConfigurationSetupRequirements>
    {
        public MechanicalMM_UserControl(IPWMeasurementMethod measurementMethod)
        {
            InitializeComponent();

            // These styles paint the whole control during WM_PAINT into a back buffer, so
            // redrawing the axle in OnPaint does not flicker.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // With ResizeRedraw on, the whole control is repainted on resize so the axle and
            // markers follow the new size; OnSizeChanged repositions the controls.
            SetStyle(ControlStyles.ResizeRedraw, true);

            DiagramHelper.InitControls(lbl_M,  cmb_M_Channel);
            DiagramHelper.InitControls(lbl_n,  cmb_n_Channel);

            // SetMeasurementMethod must run first because the next line reads _measurementMethod.
            // If no method was set, the null-conditional passes a null config setup.
            SetMeasurementMethod(measurementMethod);
            SetConfigSetup(_measurementMethod?.ConfigSetup);
            // Layout runs after the combos are filled, so that any width taken from their contents
            // includes the channel items.
            PositionLabels();
            HookUI();
            // The combos stay hooked for the whole life of the control and are released only when
            // it is disposed.
            Disposed += OnDisposed;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            PositionLabels();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DrawMeasurementMethod(e.Graphics);
        }

        protected override void PositionLabels()
        {
            this.InvokeOnUI(() =>
            {
                // The axle band is AXLE_HEIGHT tall and centred vertically. For example, a Height
                // of 200 and an AXLE_HEIGHT of 40 give Top 80 and Bottom 120.
                Rectangle verticalSpace = new Rectangle(0, (Height / 2) - (DiagramHelper.AXLE_HEIGHT / 2), Width, DiagramHelper.AXLE_HEIGHT);

                // All four controls get one shared width, so the two label/combo rows line up. The
                // width is the value GetMaxWidthFromControls returns when seeded with the larger
                // of the two label minimum widths.
                int width = DiagramHelper.GetMaxWidthFromControls(Math.Max(lbl_M.MinimumSize.Width, lbl_n.MinimumSize.Width),
                    lbl_M, lbl_n, cmb_M_Channel, cmb_n_Channel);

                lbl_M.Width = width;
                lbl_n.Width = width;
                cmb_M_Channel.Width = width;
                cmb_n_Channel.Width = width;

                int labelMargin = 20;

                // The torque row sits labelMargin pixels above the axle band. The speed row below
                // mirrors it, starting labelMargin pixels under the band's bottom edge.
                lbl_M.Top = verticalSpace.Top - labelMargin - lbl_M.Height;
                cmb_M_Channel.Top = lbl_M.Top;
                // Each label and combo pair is centred as a unit. For example, a control Width of
                // 400 and widths of 100 each put the label at 100 and the combo at 200.
                lbl_M.Left = (this.Width - lbl_M.Width - cmb_M_Channel.Width) / 2;
                cmb_M_Channel.Left = lbl_M.Right;

                lbl_n.Top = verticalSpace.Bottom + labelMargin;
                cmb_n_Channel.Top = lbl_n.Top;
                lbl_n.Left = (this.Width - lbl_n.Width - cmb_n_Channel.Width) / 2;
                cmb_n_Channel.Left = lbl_n.Right;

                toolTip1.SetToolTip(cmb_M_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
                toolTip1.SetToolTip(cmb_n_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
            });
        }

        protected override void SetConfigSetup(IPWConfigSetup configSetup)
        {
            this.InvokeOnUI(() =>
            {
                // FillChannelCombo returning false for the digital type makes the same combo retry
                // with the analog type. The speed combo below follows the same order.
                if (!FillChannelCombo(configSetup, cmb_M_Channel, 0, PWChannelType.DigitalTorque))
                    FillChannelCombo(configSetup, cmb_M_Channel, 0, PWChannelType.AnalogTorque);

                if (!FillChannelCombo(configSetup, cmb_n_Channel, 0, PWChannelType.DigitalSpeed))
                    FillChannelCombo(configSetup, cmb_n_Channel, 0, PWChannelType.AnalogSpeed);
            });
        }

        /// <summary>
        /// The diagram has a single phase, so every selection reports phase 1.
        /// </summary>
        protected override int GetPhaseFromControl(object callingControl)
        {
            // 1 Phase, so always 1
            return 1;
        }

        protected override PWChannelType GetTypeFromControl(object control)
        {
            // The speed combo maps to DigitalSpeed when the requirements report at least one
            // digital speed channel. Any other control is treated as the torque combo, using the
            // same digital-first rule with the digital torque channel count.
            int angularChannelCount = MeasurementMethod.Requirements.GetCapability(PWCapsInt.DigitalSpeedChannelCount);

            if ((control == cmb_n_Channel) && (angularChannelCount > 0))
                return PWChannelType.DigitalSpeed;
            else if (control == cmb_n_Channel)
                return PWChannelType.AnalogSpeed;


            var magneticChannelCount = MeasurementMethod.Requirements.GetCapability(PWCapsInt.DigitalTorqueChannelCount);
            if (magneticChannelCount > 0)
                return PWChannelType.DigitalTorque;
            else
                return PWChannelType.AnalogTorque;
        }

        private void DrawMeasurementMethod(Graphics graphics)
        {
            // This uses the same centred band as PositionLabels, so the painted axle stays between
            // the two label rows.
            Rectangle horizontalSpace = new Rectangle(0, (Height / 2) - (DiagramHelper.AXLE_HEIGHT / 2), Width, DiagramHelper.AXLE_HEIGHT);
            DiagramHelper.DrawHorizontalPhaseLine(graphics, horizontalSpace, DiagramHelper.AXLE_BLUE_LIGHT, DiagramHelper.AXLE_BLUE_DARK);

            int margin = 20;
            // The two marker rectangles sit margin pixels in from the left and right edges. Each
            // is AXLE_ROTATION_HEIGHT wide and twice that tall, centred on the axle's midline.
            Rectangle tL = new Rectangle(margin,
                horizontalSpace.Top + (DiagramHelper.AXLE_HEIGHT / 2) - DiagramHelper.AXLE_ROTATION_HEIGHT,
                DiagramHelper.AXLE_ROTATION_HEIGHT, DiagramHelper.AXLE_ROTATION_HEIGHT * 2);

            Rectangle tR = new Rectangle(Width - margin - DiagramHelper.AXLE_ROTATION_HEIGHT,
                horizontalSpace.Top + (DiagramHelper.AXLE_HEIGHT / 2) - DiagramHelper.AXLE_ROTATION_HEIGHT,
                DiagramHelper.AXLE_ROTATION_HEIGHT, DiagramHelper.AXLE_ROTATION_HEIGHT * 2);

            DiagramHelper.DrawAxleRotation(graphics, tL, DiagramHelper.BLACK);
            DiagramHelper.DrawAxleRotation(graphics, tR, DiagramHelper.BLACK);
        }

        private void HookUI()
        {
            HookComboBox(cmb_M_Channel);
            HookComboBox(cmb_n_Channel);
        }

        private void UnhookUI()
        {
            UnhookComboBox(cmb_M_Channel);
            UnhookComboBox(cmb_n_Channel);
        }

        private void OnChannelSelection(object sender, EventArgs e)
        {
            ChannelSelectionHandler(sender, e);
        }

        /// <summary>
        /// This releases the combo handlers that HookUI attached in the constructor.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            UnhookUI();
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MechanicalMM_UserControl));
            this.cmb_M_Channel = new ComboBox_AutoDropDownWidth();
            this.lbl_M = new System.Windows.Forms.Label();
            this.cmb_n_Channel = new ComboBox_AutoDropDownWidth();
            this.lbl_n = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // cmb_M_Channel
            // 
            resources.ApplyResources(this.cmb_M_Channel, "cmb_M_Channel");
            this.cmb_M_Channel.Name = "cmb_M_Channel";
            // 
            // lbl_M
            // 
            resources.ApplyResources(this.lbl_M, "lbl_M");
            this.lbl_M.ForeColor = System.Drawing.Color.FromArgb(91, 104, 113);
            this.lbl_M.Name = "lbl_M";
            // 
            // cmb_n_Channel
            // 
            resources.ApplyResources(this.cmb_n_Channel, "cmb_n_Channel");
            this.cmb_n_Channel.Name = "cmb_n_Channel";
            // 
            // lbl_n
            // 
            resources.ApplyResources(this.lbl_n, "lbl_n");
            this.lbl_n.ForeColor = System.Drawing.Color.FromArgb(91, 104, 113);
            this.lbl_n.Name = "lbl_n";
            // 
            // MechanicalMM_UserControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.cmb_n_Channel);
            this.Controls.Add(this.lbl_n);
            this.Controls.Add(this.cmb_M_Channel);
            this.Controls.Add(this.lbl_M);
            this.Name = "MechanicalMM_UserControl";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The M combo holds torque channels and the n combo holds speed channels, matching how
        /// SetConfigSetup and GetTypeFromControl treat them.
        /// </summary>
        private ComboBox_AutoDropDownWidth cmb_M_Channel;
        private ComboBox_AutoDropDownWidth cmb_n_Channel;
        private System.ComponentModel.IContainer components;
        private ToolTip toolTip1;
        private Label lbl_M;
        private Label lbl_n;

        #endregion
    }
}
