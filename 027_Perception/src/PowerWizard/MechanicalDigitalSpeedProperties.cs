using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Represents a control that is used to edit the mechanical parameters of digital speed channels in Power Wizard configurations.
    /// </summary>
    public class MechanicalDigitalSpeedProperties : ChannelsBaseProperties
    {
        /// <summary>
        /// Read only list of acceptable digital speed channels.
        /// </summary>
        private IReadOnlyList<IPWChannel> _digitalSpeedChannels;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Initializes a new instance of the <see cref="MechanicalDigitalSpeedProperties"/> class.
        /// </summary>
        public MechanicalDigitalSpeedProperties()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hooks the configuration setup channels.
        /// </summary>
        /// <param name="digitalSpeedChannels">The digital speed channels.</param>
        private void HookConfigSetupChannels(IReadOnlyList<IPWChannel> digitalSpeedChannels)
        {
            if (digitalSpeedChannels != null)
            {
                foreach (var item in digitalSpeedChannels)
                {
                    // Channels that do not raise PropertyChanged are skipped, so their editors are
                    // not refreshed by this handler.
                    var channel = item as INotifyPropertyChanged;
                    if (channel != null)
                    {
                        channel.PropertyChanged += OnDigitalSpeedChannelPropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Unhooks the configuration setup channels.
        /// </summary>
        /// <param name="digitalSpeedChannels">The digital speed channels.</param>
        private void UnhookConfigSetupChannels(IReadOnlyList<IPWChannel> digitalSpeedChannels)
        {
            if (digitalSpeedChannels != null)
            {
                foreach (var item in digitalSpeedChannels)
                {
                    // Mirrors the hook test, so each handler added there is removed here.
                    var channel = item as INotifyPropertyChanged;
                    if (channel != null)
                    {
                        channel.PropertyChanged -= OnDigitalSpeedChannelPropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Called when a property of the digital speed channels changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnDigitalSpeedChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only the reference pulse settings refresh the editor; changes to any other
                // property are ignored here.
                case nameof(IPWDigitalSpeedChannel.UseReferencePulse):
                case nameof(IPWDigitalSpeedChannel.InvertReferencePulse):
                case nameof(IPWDigitalSpeedChannel.ReferencePulseAngleOffset):
                    var channel = sender as IPWChannel;
                    SetChannelPropertiesUI(channel);
                    break;
            }
        }

        /// <summary>
        /// Gets the channels.
        /// </summary>
        /// <param name="configSetup">The configuration setup.</param>
        /// <returns>
        /// Returns an enumeration of accepted digital speed channels.
        /// </returns>
        protected override IReadOnlyList<IPWChannel> GetChannels(IPWConfigSetup configSetup)
        {
            if (configSetup == null)
            {
                // A null setup yields a null list rather than an empty one.
                return null;
            }
            IReadOnlyList<IPWChannel> channels = null;
            // The channel list is returned only when the setup's requirements allow at least one
            // digital speed channel; otherwise null, even if the setup holds such channels.
            if (configSetup.ConfigSetupInfo.Requirements.GetCapability(PWCapsInt.DigitalSpeedChannelCount) > 0)
            {
                channels = configSetup?.GetChannels(PWChannelType.DigitalSpeed);
            }
            return channels;
        }

        /// <summary>
        /// Initializes the UI.
        /// </summary>
        protected override void InitUIAbstract()
        {
        }

        /// <summary>
        /// Sets the configuration setup channels.
        /// </summary>
        /// <param name="configSetup">The configuration setup.</param>
        protected override void SetConfigSetupChannels(IPWConfigSetup configSetup)
        {
            // Unhook the old list before the field is overwritten; once replaced, that list can no
            // longer be reached, and its channels would keep calling this control's handler.
            UnhookConfigSetupChannels(_digitalSpeedChannels);
            _digitalSpeedChannels = GetChannels(configSetup);
            // GetChannels can return null, which the hook and unhook methods skip, so a setup
            // without digital speed channels leaves nothing subscribed.
            HookConfigSetupChannels(_digitalSpeedChannels);
        }

        /// <summary>
        /// Returns a channel name.
        /// </summary>
        /// <param name="powerWizardChannels">The power wizard channels.</param>
        /// <param name="channelIndex">The channel index.</param>
        /// <returns>
        /// String equal to the channel name, "n" followed by a letter per channel, or just "n" if there is a single channel.
        /// </returns>
        protected override string GetChannelName(IReadOnlyList<IPWChannel> powerWizardChannels, int channelIndex)
        {
            if (powerWizardChannels == null)
            {
                return String.Empty;
            }
            // An index past the end yields an empty name instead of throwing.
            if (channelIndex >= powerWizardChannels.Count)
            {
                return String.Empty;
            }
            var channel = powerWizardChannels[channelIndex];
            // Adding 65 maps index 0 to 'A', so index 2 of channel "Shaft" gives "n_C (Shaft)"; a
            // null channel leaves the brackets empty.
            var channelName = $"n_{(char)(channelIndex + 65)} ({channel?.Name})";
            // A lone channel is labelled "n (Shaft)" rather than "n_A (Shaft)".
            if (powerWizardChannels.Count == 1)
            {
                // If there is only one channel the name should just be n...
                channelName = $"n ({channel?.Name})";
            }
            return channelName;
        }

        /// <summary>
        /// Creates the channel properties control.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns>
        /// Returns an instance of IChannelPropertiesControl associated with the channel being edited.
        /// </returns>
        internal override IChannelPropertiesControl CreateChannelPropertiesControl(IPWChannel channel)
        {
            return new DigitalSpeedPropertiesControl(channel);
        }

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

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MechanicalDigitalSpeedProperties));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Name = "MechanicalDigitalSpeedProperties";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
