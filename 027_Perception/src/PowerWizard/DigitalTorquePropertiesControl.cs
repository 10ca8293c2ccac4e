/*
 * Shows and edits the settings of a digital torque channel. There are two settings: an
 * invert-torque checkbox and a read-only measuring-time box with a button that opens a dialog. The
 * constructor fills the widgets from the channel, then hooks their events, then subscribes to the
 * channel's property-change notifications. The checkbox writes straight back to the channel.
 * Changes to the measuring time or to the list of available times come back through
 * OnChannelPropertyChanged and redraw the text box. Every subscription made in the constructor is
 * removed again when the control's Disposed event fires.
 */
#region Usings

using System;
using Perception.Common;
using Perception.Common.Helpers;
using Perception.Common.ExtensionMethods;
using System.Windows.Forms;
using System.ComponentModel;
using Perception.Core.Property;
using Perception.Core.Conversion;
using Perception.PowerWizard.Data;
using Perception.Controls;
using Perception.PowerWizard.Interfaces;
using IChannel = Perception.PowerWizard.Interfaces.IPWChannel;
using IDigitalTorque = Perception.PowerWizard.Interfaces.IPWDigitalTorqueChannel;

#endregion

namespace Perception.PowerWizard
{
    public class DigitalTorquePropertiesControl : UserControl, IChannelPropertiesControl
    {
        #region Fields

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private ToolTip toolTip;
        public global::Perception.Controls.DoubleBufferedTableLayoutPanel tlpInvert;
        protected PictureBox pbInvert;
        private global::Perception.Controls.SingleLineLabel lblMeasuringTime;
        private TextBox txtMeasuringTime;
        private CheckBox chkInvert;
        private Button btnMeasuringTime;

        #endregion Fields

        #region Inialization

        /// <summary>
        /// The channel is cast with as, so a channel that is not a digital torque channel leaves
        /// Channel null. In that case SetupUI and SetMeasuringTime return early and the widgets
        /// keep their designer defaults.
        /// </summary>
        public DigitalTorquePropertiesControl(IChannel channel)
        {
            InitializeComponent();

            Channel = channel as IDigitalTorque;

            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);

            // HookUIControls runs after SetupUI. This order means the first assignment of
            // chkInvert.Checked does not go through chkInvert_CheckedChanged and push the same
            // value back into the channel.
            InitUI();
            SetupUI();
            SetMeasuringTime();

            Disposed += OnDisposed;
            HookUIControls();

            // The helper receives the channel cast to INotifyPropertyChanged, which is null when
            // the channel does not raise notifications.
            PropertyChanged.HookPropertyChanged(Channel as INotifyPropertyChanged, OnChannelPropertyChanged);
        }

        /// <summary>
        /// Undoes the constructor's subscriptions, so the channel no longer holds a reference to a
        /// disposed control through its event.
        /// </summary>
        private void OnDisposed(object sender, EventArgs e)
        {
            PropertyChanged.UnhookPropertyChanged(Channel as INotifyPropertyChanged, OnChannelPropertyChanged);
            UnHookUIControls();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Typed as the digital torque interface; it is null when the constructor's cast failed.
        /// </summary>
        protected IDigitalTorque Channel { get; set; }

        #endregion
        
        #region UI & Data
        
        /// <summary>
        /// The help icon is scaled to the picture box's current size. Each widget gets its tooltip
        /// from the localized resources.
        /// </summary>
        private void InitUI()
        {
            this.InvokeOnUI(() =>
            {
                pbInvert.Image = ImageHelper.GetResizedImageFromIcon(StandardIcons.VistaQuestion, pbInvert.Size);
                toolTip.SetToolTip(chkInvert, Properties.Resources.IDS_TOOLTIP_INVERT_TORQUE);
                toolTip.SetToolTip(pbInvert, Properties.Resources.IDS_TOOLTIP_INVERT_HELPTEXT);

                toolTip.SetToolTip(lblMeasuringTime, Properties.Resources.IDS_TOOLTIP_TORQUE_MEASUREMENT_TIME_READONLY);
                toolTip.SetToolTip(txtMeasuringTime, Properties.Resources.IDS_TOOLTIP_TORQUE_MEASUREMENT_TIME_READONLY);
                toolTip.SetToolTip(btnMeasuringTime, Properties.Resources.IDS_TOOLTIP_TORQUE_MEASUREMENT_TIME);
            });
        }

        private void SetupUI()
        {
            this.InvokeOnUI(() =>
            {
                if (Channel == null)
                    return;

                var inverted = GetInverted(out bool invertPossible);
                
                chkInvert.Enabled = invertPossible;
                chkInvert.Checked = inverted;
                // The help icon appears only while the checkbox is disabled, that is, when the
                // channel reports that inverting is not possible.
                pbInvert.Visible = !invertPossible;
            });
        }

        private void SetMeasuringTime()
        {
            this.InvokeOnUI(() =>
            {
                if (Channel == null)
                    return;

                // A null list becomes an empty one, so the range check below can index it without
                // a null test.
                var availableMeasuringTimes = new System.Collections.Generic.List<double>(Channel.AvailableMeasuringTimes ?? new double[0]);
                var measuringTime = Channel.MeasuringTime;

                // The displayed text is the formatted value followed by an "s" suffix.
                txtMeasuringTime.Text = $"{FloatingPoint.ConvertDoubleToString(measuringTime, 4, "s")}s";

                bool valid = false;
                // Only the first and last entries are compared, so the list is treated as
                // ascending bounds, not as a set of allowed values. With times {0.1, 0.5, 1.0}, a
                // value of 0.3 is valid and 2.0 is not. An empty list always counts as invalid.
                if (availableMeasuringTimes.Count > 0 && measuringTime >= availableMeasuringTimes[0] && measuringTime <= availableMeasuringTimes[availableMeasuringTimes.Count - 1])
                {
                    valid = true;
                }

                // Valid values keep the normal window background; anything else is highlighted in
                // alarm yellow.
                txtMeasuringTime.BackColor = valid
                    ? System.Drawing.SystemColors.Window
                    : ColorHelper.SELDAVIK_ALARM_YELLOW;
            });
        }

        /// <summary>
        /// Channel is already typed as the digital torque interface, so the pattern test acts as a
        /// null check. Without a channel both results are false.
        /// </summary>
        private bool GetInverted(out bool invertPossible)
        {
            invertPossible = false;
            if (Channel is IDigitalTorque digitalTorqueChannel)
            {
                invertPossible = digitalTorqueChannel.InvertTorquePossible;
                return digitalTorqueChannel.InvertTorque;
            }
            return false;
        }

        #endregion UI & Data

        #region UI ScreenElements

        private void HookUIControls()
        {
            chkInvert.CheckedChanged += chkInvert_CheckedChanged;
            btnMeasuringTime.Click += btnMeasuringTime_Click;
        }

        private void UnHookUIControls()
        {
            chkInvert.CheckedChanged -= chkInvert_CheckedChanged;
            btnMeasuringTime.Click -= btnMeasuringTime_Click;
        }

        /// <summary>
        /// A sender that is not a CheckBox is ignored. Otherwise the checked state becomes the
        /// channel's InvertTorque value.
        /// </summary>
        private void chkInvert_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox == null)
                return;

            if (Channel is IDigitalTorque digitalTorqueChannel)
            {
                digitalTorqueChannel.InvertTorque = checkBox.Checked;
            }
        }

        /// <summary>
        /// Opens the modal dialog owned by this control and passes the channel, which may be null.
        /// No refresh follows ShowDialog; the text box updates only through
        /// OnChannelPropertyChanged.
        /// </summary>
        private void btnMeasuringTime_Click(object sender, EventArgs e)
        {
            MeasuringTimeForm measuringTimeForm = new MeasuringTimeForm(Channel);
            measuringTimeForm.ShowDialog(this);
        }

        /// <summary>
        /// When the box holds no parsed value (NaN), the value it would accept is written to the
        /// channel instead.
        /// </summary>
        private void txtMeasuringTime_Validated(object sender, EventArgs e)
        {
            UnitsTextBox textBox = sender as UnitsTextBox;
            if (textBox == null)
                return;

            var val = textBox.Value;
            if (double.IsNaN(val))
                val = textBox.PossibleValue;

            if (Channel is IDigitalTorque digitalTorqueChannel)
            {
                digitalTorqueChannel.MeasuringTime = val;
            }
        }

        /// <summary>
        /// Only changes to the measuring time or to the available times redraw the text box; all
        /// other property names are ignored.
        /// </summary>
        private void OnChannelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IDigitalTorque.MeasuringTime):
                case nameof(IDigitalTorque.AvailableMeasuringTimes):
                    SetMeasuringTime();
                    break;
            }
        }

        #endregion UI ScreenElements

        #region IChannelPropertiesControl
        /// <summary>
        /// Exposes the typed channel through the interface's base channel type; the result is null
        /// when the cast failed.
        /// </summary>
        IChannel IChannelPropertiesControl.Channel => Channel;

        /// <summary>
        /// Re-reads only the invert state; the measuring time is kept current by the
        /// property-change handler instead.
        /// </summary>
        void IChannelPropertiesControl.UpdateChannelProperties()
        {
            SetupUI();
        }
        #endregion

        #region Designer Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DigitalTorquePropertiesControl));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tlpInvert = new Perception.Controls.DoubleBufferedTableLayoutPanel();
            this.btnMeasuringTime = new System.Windows.Forms.Button();
            this.lblMeasuringTime = new Perception.Controls.SingleLineLabel();
            this.txtMeasuringTime = new System.Windows.Forms.TextBox();
            this.pbInvert = new System.Windows.Forms.PictureBox();
            this.chkInvert = new System.Windows.Forms.CheckBox();
            this.tlpInvert.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbInvert)).BeginInit();
            this.SuspendLayout();
            // 
            // tlpInvert
            // 
            resources.ApplyResources(this.tlpInvert, "tlpInvert");
            this.tlpInvert.Controls.Add(this.btnMeasuringTime, 2, 1);
            this.tlpInvert.Controls.Add(this.lblMeasuringTime, 0, 1);
            this.tlpInvert.Controls.Add(this.txtMeasuringTime, 1, 1);
            this.tlpInvert.Controls.Add(this.pbInvert, 2, 0);
            this.tlpInvert.Controls.Add(this.chkInvert, 0, 0);
            this.tlpInvert.Name = "tlpInvert";
            // 
            // btnMeasuringTime
            // 
            resources.ApplyResources(this.btnMeasuringTime, "btnMeasuringTime");
            this.btnMeasuringTime.Image = global::Perception.PowerWizard.Properties.Resources.ellipse_simple_blue_16x16;
            this.btnMeasuringTime.Name = "btnMeasuringTime";
            // 
            // lblMeasuringTime
            // 
            this.lblMeasuringTime.AutoEllipsis = true;
            resources.ApplyResources(this.lblMeasuringTime, "lblMeasuringTime");
            this.lblMeasuringTime.Name = "lblMeasuringTime";
            this.lblMeasuringTime.UseCompatibleTextRendering = true;
            // 
            // txtMeasuringTime
            // 
            resources.ApplyResources(this.txtMeasuringTime, "txtMeasuringTime");
            this.txtMeasuringTime.Name = "txtMeasuringTime";
            this.txtMeasuringTime.ReadOnly = true;
            // 
            // pbInvert
            // 
            this.pbInvert.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.pbInvert, "pbInvert");
            this.pbInvert.Name = "pbInvert";
            this.pbInvert.TabStop = false;
            // 
            // chkInvert
            // 
            this.tlpInvert.SetColumnSpan(this.chkInvert, 2);
            resources.ApplyResources(this.chkInvert, "chkInvert");
            this.chkInvert.Name = "chkInvert";
            // 
            // DigitalTorquePropertiesControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tlpInvert);
            this.Name = "DigitalTorquePropertiesControl";
            resources.ApplyResources(this, "$this");
            this.tlpInvert.ResumeLayout(false);
            this.tlpInvert.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbInvert)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
