/*
 * Supplies the per-channel invert settings page for mechanical torque. GetChannels shows digital
 * torque channels when the setup reports any digital torque channel, and analog ones otherwise.
 * Digital channels get a DigitalTorquePropertiesControl and all others an
 * AnalogTorqueInvertSignalControl. Both torque lists stay subscribed to PropertyChanged, so
 * changes made outside the page refresh the matching row through SetChannelPropertiesUI.
 * SetConfigSetupChannels unhooks the previous lists before replacing the fields, or the old
 * channels would keep calling back into this page.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
    public class MechanicalTorqueInvertProperties : ChannelsBaseProperties
    {
        /// <summary>
        /// Held so the same channel objects can be unsubscribed when the setup changes or is
        /// cleared.
        /// </summary>
        private IReadOnlyList<IPWChannel> _digitalTorqueChannels;
        private IReadOnlyList<IPWChannel> _analogTorqueChannels;
        private IContainer components;

        public MechanicalTorqueInvertProperties()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Only the invert flag and its availability refresh an analog row; other property names
        /// are ignored.
        /// </summary>
        private void OnAnalogTorqueChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWAnalogTorqueChannel.InvertTorque):
                case nameof(IPWAnalogTorqueChannel.InvertTorquePossible):
                    SetChannelPropertiesUI(sender as IPWChannel);
                    break;
            }
        }

        /// <summary>
        /// Digital rows also refresh when the measuring time or the set of available measuring
        /// times changes.
        /// </summary>
        private void OnDigitalTorqueChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IPWDigitalTorqueChannel.InvertTorque):
                case nameof(IPWDigitalTorqueChannel.InvertTorquePossible):
                case nameof(IPWDigitalTorqueChannel.MeasuringTime):
                case nameof(IPWDigitalTorqueChannel.AvailableMeasuringTimes):
                    SetChannelPropertiesUI(sender as IPWChannel);
                    break;
            }
        }

        /// <summary>
        /// Example: a DigitalTorqueChannelCount of 1 returns the digital torque list, and 0 returns
        /// the analog list. A null setup returns null.
        /// </summary>
        protected override IReadOnlyList<IPWChannel> GetChannels(IPWConfigSetup configSetup)
        {
            if (configSetup == null)
                return null;

            IReadOnlyList<IPWChannel> channels = null;
            if (configSetup.ConfigSetupInfo.Requirements.GetCapability(PWCapsInt.DigitalTorqueChannelCount) > 0)
                channels = configSetup?.GetChannels(PWChannelType.DigitalTorque);
            else
                channels = configSetup?.GetChannels(PWChannelType.AnalogTorque);
            return channels;
        }

        protected override void InitUIAbstract()
        {
        }

        /// <summary>
        /// Passing null clears both fields after unhooking, leaving no subscriptions.
        /// </summary>
        protected override void SetConfigSetupChannels(IPWConfigSetup configSetup)
        {
            UnhookConfigSetupChannels(_digitalTorqueChannels, _analogTorqueChannels);

            _digitalTorqueChannels = configSetup?.GetChannels(PWChannelType.DigitalTorque);
            _analogTorqueChannels = configSetup?.GetChannels(PWChannelType.AnalogTorque);

            HookConfigSetupChannels(_digitalTorqueChannels, _analogTorqueChannels);
        }

        /// <summary>
        /// With four channels, index 2 on a channel named Rotor gives "M_C (Rotor)"; with one
        /// channel the result is "M (Rotor)". A null list, or an index at or past Count, gives an
        /// empty string. A null channel leaves an empty name inside the parentheses.
        /// </summary>
        protected override string GetChannelName(IReadOnlyList<IPWChannel> powerWizardChannels, int channelIndex)
        {
            if (powerWizardChannels == null)
                return string.Empty;
            if (channelIndex >= powerWizardChannels.Count)
                return string.Empty;

            var channel = powerWizardChannels[channelIndex];
            var name = string.Format("M_{0} ({1})", (char)('A' + channelIndex), channel?.Name);

            if (powerWizardChannels.Count == 1)
                name = string.Format("M ({0})", channel?.Name);

            return name;
        }

        /// <summary>
        /// The choice is made by the channel's runtime type, so any channel not implementing
        /// IPWDigitalTorqueChannel, including null, gets the analog invert control.
        /// </summary>
        internal override IChannelPropertiesControl CreateChannelPropertiesControl(IPWChannel channel)
        {
            if (channel is IPWDigitalTorqueChannel)
                return new DigitalTorquePropertiesControl(channel);

            return new AnalogTorqueInvertSignalControl(channel);
        }

        /// <summary>
        /// Adding a handler twice would refresh a row twice per change, which is why
        /// SetConfigSetupChannels unhooks first.
        /// </summary>
        private void HookConfigSetupChannels(IReadOnlyList<IPWChannel> digitalTorqueChannels, IReadOnlyList<IPWChannel> analogTorqueChannels)
        {
            if (digitalTorqueChannels != null)
            {
                foreach (var channel in digitalTorqueChannels)
                {
                    if (channel is INotifyPropertyChanged notify)
                        notify.PropertyChanged += OnDigitalTorqueChannelPropertyChanged;
                }
            }
            if (analogTorqueChannels != null)
            {
                foreach (var channel in analogTorqueChannels)
                {
                    if (channel is INotifyPropertyChanged notify)
                        notify.PropertyChanged += OnAnalogTorqueChannelPropertyChanged;
                }
            }
        }

        private void UnhookConfigSetupChannels(IReadOnlyList<IPWChannel> digitalTorqueChannels, IReadOnlyList<IPWChannel> analogTorqueChannels)
        {
            if (digitalTorqueChannels != null)
            {
                foreach (var channel in digitalTorqueChannels)
                {
                    if (channel is INotifyPropertyChanged notify)
                        notify.PropertyChanged -= OnDigitalTorqueChannelPropertyChanged;
                }
            }
            if (analogTorqueChannels != null)
            {
                foreach (var channel in analogTorqueChannels)
                {
                    if (channel is INotifyPropertyChanged notify)
                        notify.PropertyChanged -= OnAnalogTorqueChannelPropertyChanged;
                }
            }
        }

        /// <summary>
        /// components is disposed only when disposing is true, that is, from an explicit Dispose
        /// call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(MechanicalTorqueInvertProperties));
            SuspendLayout();
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            Name = "MechanicalTorqueInvertProperties";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
