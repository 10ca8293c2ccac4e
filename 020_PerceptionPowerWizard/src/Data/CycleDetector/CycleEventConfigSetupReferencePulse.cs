/*
 * Keeps a cycle event's source channel equal to the reference pulse channel of the first digital
 * speed channel of an assigned config setup. Assigning the setup, or a change to its channel list,
 * runs ReAttachSource. That method first moves the PropertyChanged subscription to the setup's
 * current info and then looks the channel up again. The hooked info is held in a field so the
 * handler can be removed when the setup changes or the object is disposed. Only the setup is
 * serialized; the source is found again by looking it up.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.CycleDetector
{
    /// <summary>
    /// Cycle provider on the reference pulse (one pulse a revolution) of the digital speed
    /// channel of a config setup: its source follows the setup's first digital speed channel.
    /// </summary>
    [Serializable]
    internal class CycleEventConfigSetupReferencePulse : CycleEventChannel, IPWCycleEventConfigSetup, ISerializable
    {
        /// <summary>
        /// Serialization key for the assigned config setup.
        /// </summary>
        private const string serConfigSetup = "CycleEventConfigSetupReferencePulse.ConfigSetup";

        private IPWConfigSetup _configSetup;
        /// <summary>
        /// The setup info whose PropertyChanged is subscribed, or null; kept only so the same
        /// handler can be removed later.
        /// </summary>
        private INotifyPropertyChanged _hookedInfo;

        public CycleEventConfigSetupReferencePulse(IPWCycleProviderManager parent, IPWCycleProviderInfo info) : base(parent, info)
        {
        }

        protected CycleEventConfigSetupReferencePulse(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Reads null when the key is absent.
            _configSetup = SerializationHelper.GetValue(info, serConfigSetup, (IPWConfigSetup)null);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The explicit interface member forwards to the protected override, so both the base
            // data and the setup key are written.
            GetObjectData(info, context);
        }

        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(serConfigSetup, _configSetup, typeof(IPWConfigSetup));
        }

        IPWConfigSetup IPWCycleEventConfigSetup.ConfigSetup
        {
            get => _configSetup;
            set
            {
                // Assigning the same setup again neither reattaches nor notifies.
                if (_configSetup != value)
                {
                    _configSetup = value;
                    // The source is updated before listeners hear of the new setup.
                    ReAttachSource();
                    NotifyPropertyChanged(nameof(IPWCycleEventConfigSetup.ConfigSetup));
                }
            }
        }

        /// <summary>
        /// The reference pulse channel of the setup's first digital speed channel.
        /// </summary>
        protected override void ReAttachSource()
        {
            // Hooking comes first, so later channel changes of this setup run this method again.
            HookConfigSetupInfo(_configSetup?.ConfigSetupInfo);
            // A null setup, a null channel list or no digital speed channel each leave
            // speedChannel null, and so Source becomes null.
            IPWDigitalSpeedChannel speedChannel = _configSetup?.GetChannels(PWChannelType.DigitalSpeed)?.OfType<IPWDigitalSpeedChannel>().FirstOrDefault();
            Source = speedChannel?.Ref_Pulse_Channel;
        }

        private void HookConfigSetupInfo(IPWConfigSetupInfo info)
        {
            // ReAttachSource runs again from the channel-change handler with the same info, so
            // this early return prevents a second subscription.
            if (_hookedInfo == info)
            {
                return;
            }
            _hookedInfo.UnhookPropertyChanged(OnConfigSetupInfoPropertyChanged);
            // An info that does not implement INotifyPropertyChanged is stored as null.
            _hookedInfo = info as INotifyPropertyChanged;
            _hookedInfo.HookPropertyChanged(OnConfigSetupInfoPropertyChanged);
        }

        private void OnConfigSetupInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the channel list can change which speed channel is first, so other
            // property changes are ignored.
            if (e.PropertyName == nameof(IPWConfigSetupInfo.Channels))
            {
                ReAttachSource();
            }
        }

        protected override string TypeDescription => Resources.IDS_CYCLEDETECTOR_REFERENCEPULSE;

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Removes the handler so the setup info's event no longer calls into this disposed
                // object.
                _hookedInfo.UnhookPropertyChanged(OnConfigSetupInfoPropertyChanged);
                _hookedInfo = null;
            }
            base.DisposeInternal(disposing);
        }
    }
}
