/*
 * Supplies the per-channel invert settings page for mechanical speed. GetChannels shows digital
 * speed channels when the setup reports at least one digital speed channel, and analog ones
 * otherwise; each shown channel gets a MechanicalSpeedInvertSignalControl. SetConfigSetupChannels
 * keeps both speed lists subscribed to PropertyChanged, so a change made elsewhere refreshes the
 * matching row through SetChannelPropertiesUI. The previous lists are unhooked before the fields
 * are replaced, because after that the old references are gone.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
    public class MechanicalSpeedInvertProperties : ChannelsBaseProperties
    {
        /// <summary>
        /// Both lists are kept whichever one is displayed, so handlers can be removed from the
        /// exact objects they were added to.
        /// </summary>
        private IReadOnlyList<IPWChannel> _digitalSpeedChannels;
        private IReadOnlyList<IPWChannel> _analogSpeedChannels;
        private IContainer components;

        public MechanicalSpeedInvertProperties()
        {
            InitializeComponent();
        }

        private void OnAnalogSpeedChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnSpeedChannelPropertyChanged(sender, e, PWChannelType.AnalogSpeed);
        }

        private void OnDigitalSpeedChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnSpeedChannelPropertyChanged(sender, e, PWChannelType.DigitalSpeed);
        }

        /// <summary>
        /// nameof yields only the member name, so these cases match the strings InvertSpeed,
        /// InvertSpeedPossible and MinimumPulseWidth whichever interface the sender belongs to.
        /// Other property names are ignored. A sender that is not an IPWChannel reaches
        /// SetChannelPropertiesUI as null.
        /// </summary>
        private void OnSpeedChannelPropertyChanged(object sender, PropertyChangedEventArgs e, PWChannelType channelType)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWAnalogSpeedChannel.InvertSpeed):
                case nameof(IPWAnalogSpeedChannel.InvertSpeedPossible):
                case nameof(IPWDigitalSpeedChannel.MinimumPulseWidth):
                    SetChannelPropertiesUI(sender as IPWChannel);
                    break;
            }
        }

        /// <summary>
        /// Example: a DigitalSpeedChannelCount of 2 returns the digital speed list, while a count
        /// of 0 falls back to the analog list. A null setup returns null.
        /// </summary>
        protected override IReadOnlyList<IPWChannel> GetChannels(IPWConfigSetup configSetup)
        {
            if (configSetup == null)
                return null;

            IReadOnlyList<IPWChannel> channels = null;
            if (configSetup.ConfigSetupInfo.Requirements.GetCapability(PWCapsInt.DigitalSpeedChannelCount) > 0)
                channels = configSetup?.GetChannels(PWChannelType.DigitalSpeed);
            else
                channels = configSetup?.GetChannels(PWChannelType.AnalogSpeed);

            return channels;
        }

        protected override void InitUIAbstract()
        {
        }

        /// <summary>
        /// Accepts a new setup, or null to detach; with null both fields become null and nothing is
        /// hooked.
        /// </summary>
        protected override void SetConfigSetupChannels(IPWConfigSetup configSetup)
        {
            UnhookConfigSetupChannels(_digitalSpeedChannels, _analogSpeedChannels);

            _digitalSpeedChannels = configSetup?.GetChannels(PWChannelType.DigitalSpeed);
            _analogSpeedChannels = configSetup?.GetChannels(PWChannelType.AnalogSpeed);

            HookConfigSetupChannels(_digitalSpeedChannels, _analogSpeedChannels);
        }

        /// <summary>
        /// Letters follow the index: with three channels, index 1 on a channel named Shaft gives
        /// "n_B (Shaft)". A single channel drops the letter and gives "n (Shaft)". A null list, or
        /// an index at or past Count, gives an empty string.
        /// </summary>
        protected override string GetChannelName(IReadOnlyList<IPWChannel> powerWizardChannels, int channelIndex)
        {
            if (powerWizardChannels == null)
                return string.Empty;
            if (channelIndex >= powerWizardChannels.Count)
                return string.Empty;

            var channel = powerWizardChannels[channelIndex];
            var name = string.Format("n_{0} ({1})", (char)('A' + channelIndex), channel?.Name);

            if (powerWizardChannels.Count == 1)
                name = string.Format("n ({0})", channel?.Name);

            return name;
        }

        internal override IChannelPropertiesControl CreateChannelPropertiesControl(IPWChannel channel)
        {
            return new MechanicalSpeedInvertSignalControl(channel);
        }

        /// <summary>
        /// Only channels implementing INotifyPropertyChanged are subscribed. Each list gets its own
        /// handler, which passes its channel type on to OnSpeedChannelPropertyChanged.
        /// </summary>
        private void HookConfigSetupChannels(IReadOnlyList<IPWChannel> digitalSpeedChannels, IReadOnlyList<IPWChannel> analogSpeedChannels)
        {
            if (digitalSpeedChannels != null)
            {
                foreach (var channel in digitalSpeedChannels)
                {
                    if (channel is INotifyPropertyChanged notify)
                        notify.PropertyChanged += OnDigitalSpeedChannelPropertyChanged;
                }
            }
            if (analogSpeedChannels != null)
            {
                foreach (var channel in analogSpeedChannels)
                {
                    if (channel is INotifyPropertyChanged notify)
                        notify.PropertyChanged += OnAnalogSpeedChannelPropertyChanged;
                }
            }
        }

        private void UnhookConfigSetupChannels(IReadOnlyList<IPWChannel> digitalSpeedChannels, IReadOnlyList<IPWChannel> analogSpeedChannels)
        {
            if (digitalSpeedChannels != null)
            {
                foreach (var channel in digitalSpeedChannels)
                {
                    if (channel is INotifyPropertyChanged notify)
                        notify.PropertyChanged -= OnDigitalSpeedChannelPropertyChanged;
                }
            }
            if (analogSpeedChannels != null)
            {
                foreach (var channel in analogSpeedChannels)
                {
                    if (channel is INotifyPropertyChanged notify)
                        notify.PropertyChanged -= OnAnalogSpeedChannelPropertyChanged;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tooltip is created on components, so disposing components in Dispose also releases
        /// it.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(MechanicalSpeedInvertProperties));
            toolTip = new System.Windows.Forms.ToolTip(components);
            SuspendLayout();
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            Name = "MechanicalSpeedInvertProperties";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
