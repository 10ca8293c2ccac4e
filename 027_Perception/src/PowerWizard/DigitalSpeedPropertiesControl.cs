/*
 * Edits the reference-pulse settings of a digital speed channel: whether the pulse is used,
 * whether it is inverted, and its angle offset. The constructor casts the channel, sets the
 * tooltips, copies the channel's values into the controls, and only then attaches the input
 * handlers. Each user input writes straight back to the channel property behind its control.
 * UpdateChannelProperties reads all three values from the channel again.
 */
using System;
using System.Windows.Forms;

using Perception.Common.ExtensionMethods;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    public partial class DigitalSpeedPropertiesControl : UserControl, IChannelPropertiesControl
    {
        #region CTor/Initialization

        public DigitalSpeedPropertiesControl(IPWChannel channel)
        {
            InitializeComponent();

            // A channel that is not an IPWDigitalSpeedChannel becomes null; SetupUI then returns
            // early and every input handler ignores changes.
            Channel = channel as IPWDigitalSpeedChannel;
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            InitUI();
            SetupUI();
            Disposed += OnDisposed;
            // Handlers are attached only after SetupUI, so filling the controls from the channel
            // does not write the values back.
            HookUIControls();
        }

        private void OnDisposed(Object sender, System.EventArgs e)
        {
            UnHookUIControls();
        }

        protected IPWDigitalSpeedChannel Channel { get; set; }

        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                toolTip.SetToolTip(cbUseReferencePulse, Properties.Resources.IDS_TOOLTIP_REFERENCEPULSE_USE);
                toolTip.SetToolTip(cbInvertReferencePulse, Properties.Resources.IDS_TOOLTIP_REFERENCEPULSE_INVERT);
                toolTip.SetToolTip(lblReferencePulseAngleOffset, Properties.Resources.IDS_TOOLTIP_REFERENCEPULSE_ANGLEOFFSET);
                toolTip.SetToolTip(nudReferencePulseAngleOffset, Properties.Resources.IDS_TOOLTIP_REFERENCEPULSE_ANGLEOFFSET);
            });
        }

        /// <summary>
        /// show the channel setup
        /// </summary>
        private void SetupUI()
        {
            // With no channel, the controls keep whatever they already show.
            if (Channel == null) return;

            this.InvokeOnUI(() =>
            {
                SetUseReferencePulseUI(Channel);
                SetInvertReferencePulseUI(Channel);
                SetReferencePulseAngleOffsetUI(Channel);
            });
        }

        private void SetReferencePulseAngleOffsetUI(IPWDigitalSpeedChannel powerWizardDigitalSpeedChannel)
        {
            this.InvokeOnUI(() =>
            {
                // A null channel shows 0. The double is cast to decimal and must lie within the
                // NumericUpDown's range (Maximum is 360 in the designer), otherwise assigning
                // Value throws.
                double value = powerWizardDigitalSpeedChannel?.ReferencePulseAngleOffset ?? 0;
                nudReferencePulseAngleOffset.Value = (decimal)value;
            });
        }

        private void SetInvertReferencePulseUI(IPWDigitalSpeedChannel powerWizardDigitalSpeedChannel)
        {
            this.InvokeOnUI(() =>
            {
                bool value = powerWizardDigitalSpeedChannel?.InvertReferencePulse ?? false;
                cbInvertReferencePulse.Checked = value;
            });
        }

        private void SetUseReferencePulseUI(IPWDigitalSpeedChannel powerWizardDigitalSpeedChannel)
        {
            this.InvokeOnUI(() =>
            {
                bool value = powerWizardDigitalSpeedChannel?.UseReferencePulse ?? false;
                cbUseReferencePulse.Checked = value;
                // The invert checkbox and the angle-offset label and field are usable only while
                // the reference pulse is used.
                cbInvertReferencePulse.Enabled = value;
                lblReferencePulseAngleOffset.Enabled = nudReferencePulseAngleOffset.Enabled = value;
            });
        }

        private void HookUIControls()
        {
            // The checkboxes use Click, which is not raised when Checked is set from code, so
            // refreshing the UI does not call these handlers. The numeric field relies on
            // ValueChanged instead.
            cbUseReferencePulse.Click += cbUseReferencePulse_Click;
            cbInvertReferencePulse.Click += cbInvertReferencePulse_Click;
            nudReferencePulseAngleOffset.ValueChanged += nudReferencePulseAngleOffset_ValueChanged;
        }

        private void UnHookUIControls()
        {
            cbUseReferencePulse.Click -= cbUseReferencePulse_Click;
            cbInvertReferencePulse.Click -= cbInvertReferencePulse_Click;
            nudReferencePulseAngleOffset.ValueChanged -= nudReferencePulseAngleOffset_ValueChanged;
        }

        #endregion


        #region UI Event Handling

        private void cbInvertReferencePulse_Click(object sender, System.EventArgs e)
        {
            if (Channel == null) return;
            Channel.InvertReferencePulse = cbInvertReferencePulse.Checked;
        }

        private void cbUseReferencePulse_Click(object sender, System.EventArgs e)
        {
            if (Channel == null) return;
            Channel.UseReferencePulse = cbUseReferencePulse.Checked;
        }

        private void nudReferencePulseAngleOffset_ValueChanged(object sender, System.EventArgs e)
        {
            if (Channel == null) return;
            // The decimal value, shown with three decimal places, is converted back to double for
            // the channel.
            Channel.ReferencePulseAngleOffset = (double)nudReferencePulseAngleOffset.Value;
        }

        #endregion


        #region IChannelPropertiesControl Implementation

        /// <summary>
        /// Returns the cast channel, so a channel passed to the constructor that is not a digital
        /// speed channel is reported here as null.
        /// </summary>
        IPWChannel IChannelPropertiesControl.Channel {  get { return Channel; } }

        /// <summary>
        /// Reads all three values from the channel again, for when the channel has changed
        /// elsewhere.
        /// </summary>
        void IChannelPropertiesControl.UpdateChannelProperties()
        {
            SetupUI();
        }

        #endregion
    }
}
