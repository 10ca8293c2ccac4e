/*
 * A properties page, built on ChannelsBaseProperties, for inverting the signal of voltage
 * channels. It supplies the setup's voltage channels, names each one, and creates one
 * ElectricalVoltageInvertSignalControl per channel. It subscribes to each voltage channel's
 * PropertyChanged so that a change to the invert value, or to whether inverting is possible,
 * refreshes only that channel's UI. The signal control reads and writes InvertVoltage on its
 * channel and does nothing for any channel that is not a voltage channel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Versioning;
using System.Windows.Forms;
using Perception.Controls;
using Perception.HarmonicAnalysis.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard
{
    public class ElectricalVoltageInvertProperties : ChannelsBaseProperties
    {
        /// <summary>
        /// Kept so that the unhook step reaches the same channel objects that were hooked, even if
        /// the setup later returns a different list.
        /// </summary>
        private IReadOnlyList<IPWChannel> _voltageChannels;

        public ElectricalVoltageInvertProperties()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Refreshes only the channel that raised the event. A sender that is not an IPWChannel is
        /// passed on as null.
        /// </summary>
        private void OnVoltageChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWVoltageChannel.InvertVoltage):
                case nameof(IPWVoltageChannel.InvertVoltagePossible):
                    {
                        SetChannelPropertiesUI(sender as IPWChannel);
                        break;
                    }
            }
        }

        protected override IReadOnlyList<IPWChannel> GetChannels(IPWConfigSetup configSetup)
        {
            // A null setup yields a null list.
            return configSetup == null ? null : configSetup.GetChannels(PWChannelType.Voltage);
        }

        protected override void InitUIAbstract()
        {
        }

        /// <summary>
        /// Old subscriptions are removed before the field is replaced, and the new list is then
        /// hooked. A null setup leaves the field null with nothing hooked.
        /// </summary>
        protected override void SetConfigSetupChannels(IPWConfigSetup configSetup)
        {
            if (_voltageChannels != null)
            {
                UnhookConfigSetupChannels(_voltageChannels);
            }

            _voltageChannels = configSetup?.GetChannels(PWChannelType.Voltage);

            HookConfigSetupChannels(_voltageChannels);
        }

        /// <summary>
        /// Returns an empty string for a null list or an index past its end. For index 0 of three
        /// channels named L1, L2 and L3 it returns "u_1 (L1)". A single-channel list drops the
        /// number, giving "u (L1)". A null channel gives empty parentheses.
        /// </summary>
        protected override string GetChannelName(IReadOnlyList<IPWChannel> powerWizardChannels, int channelIndex)
        {
            if (powerWizardChannels == null)
            {
                return string.Empty;
            }
            if (channelIndex >= powerWizardChannels.Count)
            {
                return string.Empty;
            }

            var channel = powerWizardChannels[channelIndex];
            var name = $"u_{(channelIndex + 1)} ({channel?.Name})";
            if (powerWizardChannels.Count == 1)
            {
                name = $"u ({channel?.Name})";
            }
            return name;
        }

        internal override IChannelPropertiesControl CreateChannelPropertiesControl(IPWChannel channel)
        {
            // Each channel gets its own control bound to that channel.
            return new ElectricalVoltageInvertSignalControl(channel);
        }
        /// <summary>
        /// Channels that do not implement INotifyPropertyChanged are skipped and never refresh
        /// their UI.
        /// </summary>
        private void HookConfigSetupChannels(IReadOnlyList<IPWChannel> currentChannels)
        {
            if (currentChannels != null)
            {
                foreach (var speedChannel in currentChannels)
                {
                    if (speedChannel is INotifyPropertyChanged channelNotify)
                    {
                        channelNotify.PropertyChanged += OnVoltageChannelPropertyChanged;
                    }
                }
            }
        }

        private void UnhookConfigSetupChannels(IReadOnlyList<IPWChannel> currentSpeedChannels)
        {
            if (currentSpeedChannels != null)
            {
                foreach (var speedChannel in currentSpeedChannels)
                {
                    if (speedChannel is INotifyPropertyChanged channelNotify)
                    {
                        channelNotify.PropertyChanged -= OnVoltageChannelPropertyChanged;
                    }
                }
            }
        }
        #region generated code
        #region private fields and constructors
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region UI Generated
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElectricalVoltageInvertProperties));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // ElectricalVoltageInvertProperties
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Name = "ElectricalVoltageInvertProperties";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Binds the base invert checkbox to a voltage channel's InvertVoltage and
    /// InvertVoltagePossible.
    /// </summary>
    public class ElectricalVoltageInvertSignalControl : InvertSignalBaseControl
    {
        public ElectricalVoltageInvertSignalControl(IPWChannel channel)
            : base(channel)
        {
            toolTip.SetToolTip(chkInvert, PowerWizard.Properties.Resources.IDS_TOOLTIP_INVERT_VOLTAGE);
        }

        /// <summary>
        /// A channel that is not an IPWVoltageChannel is reported as not inverted and not
        /// invertible.
        /// </summary>
        protected override bool GetInverted(out bool invertPossible)
        {
            invertPossible = false;
            var vCh = Channel as IPWVoltageChannel;
            if (vCh != null)
            {
                invertPossible = vCh.InvertVoltagePossible;
                return vCh.InvertVoltage;
            }

            return false;
        }

        /// <summary>
        /// Has no effect on a channel that is not an IPWVoltageChannel.
        /// </summary>
        protected override void SetInverted(bool inverted)
        {
            var vCh = Channel as IPWVoltageChannel;
            if (vCh != null)
            {
                vCh.InvertVoltage = inverted;
            }
        }
    }
}
