/*
 * Shows a gearbox connection diagram: the gearbox image is drawn centred above a settings table,
 * and the cmb_M_Channel and cmb_n_Channel combos, which take torque and speed channels, sit with
 * their labels just above and just below it. The channel combos are filled from the config setup
 * with digital or analog types, depending on the method's capability counts. The measure-at combo
 * and the two ratio text boxes write user edits into the measurement method when it is an
 * IPWGearboxMeasurementMethod. The model's property notifications flow back to refresh those
 * controls and the layout.
 */
#region UsingDirectives

using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using Perception.Core.Conversion;
using Perception.Core.ExtensionMethods;
using Perception.Common.Helpers;

using Perception.Controls.Extended_Controls;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Properties;

using Perception.PowerWizard.Interfaces;

#endregion

namespace Perception.PowerWizard.Data.MeasurementMethods.ConnectionDiagram
{
#pragma warning disable 108,114

    [ExcludeFromCodeCoverage]
    internal partial class GearboxMM_UserControl : CustomChannelSelection<MechanicalConfigurationSetupRequirements>
    {
        #region Construction

        /// <summary>
        /// Order matters: the measurement method is set before SetConfigSetup reads it through
        /// _measurementMethod, and handlers are hooked only after the controls hold their initial
        /// values.
        /// </summary>
        public GearboxMM_UserControl(IPWMeasurementMethod measurementMethod)
        {
            InitializeComponent();

            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            // ResizeRedraw is on, so the centred gearbox image is repainted on every resize;
            // OnSizeChanged repositions the labels.
            SetStyle(ControlStyles.ResizeRedraw, true);

            // Only the A-side labels are paired with a channel combo; the B-side labels are
            // initialised with none.
            DiagramHelper.InitControls(lbl_M_A, cmb_M_Channel);
            DiagramHelper.InitControls(lbl_n_A, cmb_n_Channel);
            DiagramHelper.InitControls(lbl_M_B, null);
            DiagramHelper.InitControls(lbl_n_B, null);

            // User friendly init

            lblMeasureAt.BackColor = ColorHelper.SELDAVIK_SILVER_GRAY;
            lblMeasureAt.ForeColor = Color.White;
            // Items are added as A (true) then B (false); SetSelectedMeasureAtUI finds them by
            // Value, not by index, so this order only affects display.
            cmbMeasureAt.Items.Add(new ComboBoxBooleanFormatter(true, "A"));
            cmbMeasureAt.Items.Add(new ComboBoxBooleanFormatter(false, "B"));

            lblSpeedRatio.BackColor = ColorHelper.SELDAVIK_SILVER_GRAY;
            lblSpeedRatio.ForeColor = Color.White;

            lblEfficiencyRatio.BackColor = ColorHelper.SELDAVIK_SILVER_GRAY;
            lblEfficiencyRatio.ForeColor = Color.White;

            toolTip1.SetToolTip(cmb_M_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);
            toolTip1.SetToolTip(cmb_n_Channel, Resources.IDS_CLICK_HERE_FOR_CUSTOM_SETUP);

            toolTip1.SetToolTip(lblMeasureAt, Resources.IDS_MEASURE_AT);
            toolTip1.SetToolTip(cmbMeasureAt, Resources.IDS_MEASURE_AT);
            toolTip1.SetToolTip(lblSpeedRatio, Resources.IDS_SPEED_RATIO);
            toolTip1.SetToolTip(txtSpeedRatio, Resources.IDS_SPEED_RATIO);
            toolTip1.SetToolTip(lblEfficiencyRatio, Resources.IDS_EFFICIENCY_RATIO);
            toolTip1.SetToolTip(txtEfficiencyRatio, Resources.IDS_EFFICIENCY_RATIO);

            SetMeasurementMethod(measurementMethod);
            SetConfigSetup(this._measurementMethod?.ConfigSetup);

            PositionLabels();

            HookUI();

            Disposed += OnDisposed;
        }

        #endregion

        #region Control Events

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

        #endregion

        /// <summary>
        /// Places both rows just outside the gearbox image drawn by DrawMeasurementMethod: y is the
        /// image's vertical centre, because both use the control height less tableLayoutPanel1's
        /// height. Example: Height 300, table 60, image 100 and combo 21 give y 120 and an image
        /// spanning 70 to 170, so the top row sits at 49 and the bottom row at 170.
        /// </summary>
        protected override void PositionLabels()
        {
            this.InvokeOnUI(() =>
            {
                int w = this.Width;
                int h = this.Height;

                int x = w / 2;
                int y = (h - tableLayoutPanel1.Height) / 2;

                int leftkolom = 0;
                int bottom = 0;

                int halfImageHeight = ImageHeight / 2;

                // Each column takes the width of its widest member so the upper and lower rows
                // line up.
                int maxLabelWidthA = DiagramHelper.GetMaxWidthFromControls(0, lbl_M_A, lbl_n_A);
                int maxChannelWidth = DiagramHelper.GetMaxWidthFromControls(0, cmb_M_Channel, cmb_n_Channel);
                int maxLabelWidthB = DiagramHelper.GetMaxWidthFromControls(0, lbl_M_B, lbl_n_B);

                lbl_M_A.Width = maxLabelWidthA;
                lbl_n_A.Width = maxLabelWidthA;

                cmb_M_Channel.Width = maxChannelWidth;
                cmb_n_Channel.Width = maxChannelWidth;

                lbl_M_B.Width = maxLabelWidthB;
                lbl_n_B.Width = maxLabelWidthB;

                // The A-side labels always sit at the left edge; MeasureAtA decides whether the
                // combos follow them or move to the right edge beside the B-side labels. Example
                // with Width 400, channel width 120 and B label width 40: for B the combos start
                // at 280 and the B labels at 240; for A the B labels start at 360.
                lbl_M_A.Left = lbl_n_A.Left = leftkolom;
                if (MeasureAtA)
                {
                    cmb_M_Channel.Left = cmb_n_Channel.Left = leftkolom + maxLabelWidthA;

                    lbl_M_B.Left = lbl_n_B.Left = this.Width - leftkolom - maxLabelWidthB;
                }
                else
                {
                    cmb_M_Channel.Left = cmb_n_Channel.Left = this.Width - leftkolom - maxChannelWidth;

                    lbl_M_B.Left = lbl_n_B.Left = this.Width - leftkolom - maxChannelWidth - maxLabelWidthB;
                }

                // The top row ends where the image starts and the bottom row begins where it ends;
                // bottom adds no gap.
                lbl_M_A.Top  = cmb_M_Channel.Top = lbl_M_B.Top = y - halfImageHeight - bottom - cmb_M_Channel.Height;
                lbl_n_A.Top  = cmb_n_Channel.Top = lbl_n_B.Top = y + halfImageHeight + bottom;
            });
        }

        /// <summary>
        /// Fills each channel combo at index 0 with the digital type when the method's digital
        /// channel count is above zero, and with the analog type otherwise. It then copies the
        /// gearbox settings from the model into the other controls. GetTypeFromControl must make
        /// the same choice.
        /// </summary>
        protected override void SetConfigSetup(IPWConfigSetup configSetup)
        {
            this.InvokeOnUI(() =>
            {
                var torqueType = this.MeasurementMethod.Requirements.GetCapability(PWCapsInt.DigitalTorqueChannelCount) > 0 ? PWChannelType.DigitalTorque : PWChannelType.AnalogTorque;
                FillChannelCombo(configSetup, cmb_M_Channel, 0, torqueType);

                var speedType = this.MeasurementMethod.Requirements.GetCapability(PWCapsInt.DigitalSpeedChannelCount) > 0 ? PWChannelType.DigitalSpeed : PWChannelType.AnalogSpeed;
                FillChannelCombo(configSetup, cmb_n_Channel, 0, speedType);

                // User friendly init

                SetSelectedMeasureAtUI(cmbMeasureAt, MeasureAtA);

                SetRatioUI(txtSpeedRatio, SpeedRatio);
                SetRatioUI(txtEfficiencyRatio, EfficiencyRatio);
            });
        }

        #region Custom channel selection

        /// <summary>
        /// Both channel combos belong to phase 1; any other calling control maps to phase 2.
        /// </summary>
        protected override int GetPhaseFromControl(object callingControl)
        {
            if (callingControl == cmb_n_Channel || callingControl == cmb_M_Channel)
                return 1;

            return 2;
        }

        /// <summary>
        /// Repeats the digital-or-analog choice made in SetConfigSetup: cmb_n_Channel gets a speed
        /// type, and every other control, cmb_M_Channel included, gets a torque type.
        /// </summary>
        protected override PWChannelType GetTypeFromControl(object control)
        {
            int speedFunc = this.MeasurementMethod.Requirements.GetCapability(PWCapsInt.DigitalSpeedChannelCount);

            if (control == cmb_n_Channel && speedFunc > 0) return PWChannelType.DigitalSpeed;
            if (control == cmb_n_Channel)                   return PWChannelType.AnalogSpeed;

            int torqueFunc = this.MeasurementMethod.Requirements.GetCapability(PWCapsInt.DigitalTorqueChannelCount);

            if (torqueFunc > 0) return PWChannelType.DigitalTorque;
            return PWChannelType.AnalogTorque;
        }

        #endregion

        #region MeasurementMethod

        /// <summary>
        /// The three gearbox properties are handled here and return before the base handler runs;
        /// any other property name goes to the base. A MeasureAtA change also lays out the rows
        /// again and requests a repaint.
        /// </summary>
        protected override void NotifyMeasurementMethodProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "MeasureAtA":
                    SetSelectedMeasureAtUI(cmbMeasureAt, MeasureAtA);
                    PositionLabels();
                    Invalidate();
                    return;

                case "SpeedRatio":
                    SetRatioUI(txtSpeedRatio, SpeedRatio);
                    return;

                case "EfficiencyRatio":
                    SetRatioUI(txtEfficiencyRatio, EfficiencyRatio);
                    return;
            }

            base.NotifyMeasurementMethodProperty_PropertyChanged(sender, e);
        }

        /// <summary>
        /// Selects the item whose Value equals measureAtA. Items that are not
        /// ComboBoxBooleanFormatter are skipped, and if nothing matches the selection stays as it
        /// was.
        /// </summary>
        private void SetSelectedMeasureAtUI(ComboBox comboTransducersMode, bool measureAtA)
        {
            this.InvokeOnUI(() =>
            {
                foreach (object item in comboTransducersMode.Items)
                {
                    var boolComboItem = item as ComboBoxBooleanFormatter;
                    if (boolComboItem != null)
                    {
                        if (boolComboItem.Value == measureAtA)
                            comboTransducersMode.SelectedItem = item;
                    }
                }
            });
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Centres the image horizontally: a Width of 400 and an image 100 wide give 150.
        /// </summary>
        private int ImageLeft
        {
            get
            {
                var image = Resources.IMG_MECH_GEARBOX;
                return (Width / 2) - (image.Width / 2);
            }
        }

        private int ImageHeight
        {
            get
            {
                return Resources.IMG_MECH_GEARBOX.Height;
            }
        }

        private void DrawMeasurementMethod(Graphics graphics)
        {
            var image = Resources.IMG_MECH_GEARBOX;

            int x = ImageLeft;
            // Centres the image in the control's height less tableLayoutPanel1's height, the same
            // basis PositionLabels uses to place the rows against it.
            int y = (this.Height - image.Height - tableLayoutPanel1.Height) / 2;

            var imageRect = new Rectangle(x, y, image.Width, image.Height);

            graphics.DrawImage(image, imageRect);
        }

        #endregion

        /// <summary>
        /// Shows ratio through FloatingPoint's trimmed formatting with surrounding whitespace
        /// removed; a null text box is ignored.
        /// </summary>
        private void SetRatioUI(TextBox textBox, double ratio)
        {
            this.InvokeOnUI(() =>
            {
                if (textBox == null)
                    return;

                textBox.Text = FloatingPoint.ConvertDoubleToStringDecAccTrimmed(ratio, 20, string.Empty).Trim();
            });
        }

        #region UI Connections

        /// <summary>
        /// HookUI and UnhookUI must list the same handlers, so that disposal removes every
        /// subscription made here.
        /// </summary>
        private void HookUI()
        {
            HookComboBox(cmb_M_Channel);
            HookComboBox(cmb_n_Channel);

            cmbMeasureAt.SelectionChangeCommitted += cmbMeasureAt_SelectionChangeCommitted;
            txtSpeedRatio.Validated += SpeedRatio_Validated;
            txtEfficiencyRatio.Validated += EfficiencyRatio_Validated;
        }

        private void UnhookUI()
        {
            UnhookComboBox(cmb_M_Channel);
            UnhookComboBox(cmb_n_Channel);

            cmbMeasureAt.SelectionChangeCommitted -= cmbMeasureAt_SelectionChangeCommitted;
            txtSpeedRatio.Validated -= SpeedRatio_Validated;
            txtEfficiencyRatio.Validated -= EfficiencyRatio_Validated;
        }

        #endregion

        #region Model

        /// <summary>
        /// Reads and writes reach the method only when it is an IPWGearboxMeasurementMethod.
        /// Otherwise the getter gives false, so the B layout is used, and the setter does nothing.
        /// </summary>
        bool MeasureAtA
        {
            get
            {
                var gmm = this.MeasurementMethod as IPWGearboxMeasurementMethod;
                if (gmm == null)
                    return false;

                return gmm.MeasureAtA;
            }
            set
            {
                var gmm = this.MeasurementMethod as IPWGearboxMeasurementMethod;
                if (gmm == null)
                    return;

                gmm.MeasureAtA = value;
            }
        }

        /// <summary>
        /// Without a gearbox method the getter returns NaN and the setter is ignored;
        /// EfficiencyRatio follows the same rule.
        /// </summary>
        double SpeedRatio
        {
            get
            {
                var gmm = this.MeasurementMethod as IPWGearboxMeasurementMethod;
                if (gmm == null)
                    return double.NaN;

                return gmm.SpeedRatio;
            }
            set
            {
                var gmm = this.MeasurementMethod as IPWGearboxMeasurementMethod;
                if (gmm == null)
                    return;

                gmm.SpeedRatio = value;
            }
        }

        double EfficiencyRatio
        {
            get
            {
                var gmm = this.MeasurementMethod as IPWGearboxMeasurementMethod;
                if (gmm == null)
                    return double.NaN;

                return gmm.EfficiencyRatio;
            }
            set
            {
                var gmm = this.MeasurementMethod as IPWGearboxMeasurementMethod;
                if (gmm == null)
                    return;

                gmm.EfficiencyRatio = value;
            }
        }

        /// <summary>
        /// This event fires only on a user-committed selection, so the programmatic selection in
        /// SetSelectedMeasureAtUI does not write back to the model.
        /// </summary>
        private void cmbMeasureAt_SelectionChangeCommitted(object sender, EventArgs e)
        {
            var comboItem = cmbMeasureAt.SelectedItem as ComboBoxBooleanFormatter;
            if (comboItem == null)
                return;

            MeasureAtA = comboItem.Value;
        }

        /// <summary>
        /// Runs once focus leaves the text box and validation passes; a NaN conversion result is
        /// replaced by 1, so this box never sends NaN to the model.
        /// </summary>
        private void SpeedRatio_Validated(object sender, EventArgs e)
        {
            var textBoxSender = sender as TextBox;
            if (textBoxSender == null)
                return;

            double val = FloatingPoint.ConvertStringToDouble(textBoxSender.Text);
            if (double.IsNaN(val))
                val = 1;
            SpeedRatio = val;
        }

        /// <summary>
        /// Uses the same conversion and NaN-to-1 fallback as SpeedRatio_Validated, applied to
        /// EfficiencyRatio.
        /// </summary>
        private void EfficiencyRatio_Validated(object sender, EventArgs e)
        {
            var textBoxSender = sender as TextBox;
            if (textBoxSender == null)
                return;

            double val = FloatingPoint.ConvertStringToDouble(textBoxSender.Text);
            if (double.IsNaN(val))
                val = 1;
            EfficiencyRatio = val;
        }

        /// <summary>
        /// Subscribed in the constructor so the UI handlers are removed when the control is
        /// disposed.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            UnhookUI();
        }

        #endregion
    }
}
