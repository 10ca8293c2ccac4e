/*
 * A cycle detector whose source channel comes from a configuration setup instead of being assigned
 * directly. Assigning ConfigSetup swaps in that setup's ConfigSetupInfo and subscribes to its
 * PropertyChanged event. It then sets Source to the first non-null channel of the stored channel
 * type, and a later "Channels" change on the info picks Source again. The channel type is fixed at
 * construction and serialized along with the setup, and FindInfoByType uses it to pick the
 * matching info among the manager's providers. Reassignment and disposal unhook the old info
 * first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Perception.Core;
using Perception.Core.Serialization;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.CycleDetector
{
    #region CycleDetectorConfigSetup
    [Serializable()]
    class CycleDetectorConfigSetup : CycleDetectorBase, IPWCycleDetectorConfigSetup, System.Runtime.Serialization.ISerializable
    {
        /// <summary>
        /// Cached so the handler is removed from the same object it was added to, whatever the
        /// setup reports later.
        /// </summary>
        private IPWConfigSetupInfo _configSetupInfo;
        private IPWConfigSetup _configSetup;
        /// <summary>
        /// Selects which of the info's channel lists GetSource reads.
        /// </summary>
        private PWChannelType _channelType;

        public CycleDetectorConfigSetup(IPWCycleProviderManager parent, IPWCycleProviderInfo info, PWChannelType channelType) : base(parent, info)
        {
            this._channelType = channelType;
        }

        #region IPWCycleDetectorConfigSetup members

        IPWConfigSetup IPWCycleDetectorConfigSetup.ConfigSetup
        {
            get { return this._configSetup; }
            set
            {
                // Assigning the same setup again does nothing, so there is no rehook, no source
                // reselection and no notification.
                if (this._configSetup != value)
                {
                    this._configSetup = value;
                    // A null setup passes null, which unhooks the old info and makes GetSource
                    // return null.
                    SetConfigSetupInfo(this._configSetup?.ConfigSetupInfo);
                    Source = GetSource();
                    NotifyPropertyChanged("ConfigSetup");
                }
            }
        }

        #endregion

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                // Only on managed disposal: passing null removes the handler from the current info
                // so the info no longer calls back into this object.
                SetConfigSetupInfo(null);
            }

            base.DisposeInternal(disposing);
        }

        private void SetConfigSetupInfo(IPWConfigSetupInfo configSetupInfo)
        {
            // The old info is unhooked before the field is replaced, so a handler is never left on
            // an info this object no longer tracks; null or non-notifying infos are skipped.
            UnhookConfigSetupInfo(this._configSetupInfo);

            this._configSetupInfo = configSetupInfo;

            HookConfigSetupInfo(this._configSetupInfo);
        }

        /// <summary>
        /// Returns null when there is no info, when the info returns no list, or when every entry
        /// is null; otherwise the first non-null channel wins, e.g. [null, A, B] gives A.
        /// </summary>
        private IPWChannel GetSource()
        {
            if (this._configSetupInfo == null)
            {
                return null;
            }

            IReadOnlyList<IPWChannel> channels = this._configSetupInfo.GetChannels(this._channelType);

            if (channels == null)
            {
                return null;
            }

            foreach (IPWChannel channel in channels)
            {
                if (channel != null)
                {
                    return channel;
                }
            }

            return null;
        }

        private void HookConfigSetupInfo(IPWConfigSetupInfo configSetupInfo)
        {
            // Infos that do not implement INotifyPropertyChanged are accepted, but Source then
            // changes only when ConfigSetup is reassigned.
            if (configSetupInfo is INotifyPropertyChanged npc)
            {
                npc.PropertyChanged += OnConfigInfoSetupPropertyChanged;
            }
        }

        private void UnhookConfigSetupInfo(IPWConfigSetupInfo configSetupInfo)
        {
            if (configSetupInfo is INotifyPropertyChanged npc)
            {
                npc.PropertyChanged -= OnConfigInfoSetupPropertyChanged;
            }
        }

        private void OnConfigInfoSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a "Channels" change recomputes Source; all other property changes are ignored.
            if (e.PropertyName == "Channels")
            {
                Source = GetSource();
            }
        }

        #region Serializible

        /// <summary>
        /// Keys prefixed with the class name so they do not clash with entries the base class
        /// writes.
        /// </summary>
        private const string serConfigSetup = "CycleDetectorConfigSetup.ConfigSetup";
        private const string serChannelType = "CycleDetectorConfigSetup.ChannelType";

        protected CycleDetectorConfigSetup(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(
            info,
            context)
        {
            // Missing entries fall back to 0 (cast to PWChannelType) and to a null setup.
            this._channelType = (PWChannelType)SerializationHelper.GetValue<int>(info, CycleDetectorConfigSetup.serChannelType, 0);
            this._configSetup = SerializationHelper.GetValue(info, CycleDetectorConfigSetup.serConfigSetup, (IPWConfigSetup)null);

            // Fields are set directly instead of through the ConfigSetup setter, so Source is not
            // recomputed and no notification is raised; only the hook is restored.
            this._configSetupInfo = this._configSetup?.ConfigSetupInfo;

            HookConfigSetupInfo(this._configSetupInfo);
        }

        void System.Runtime.Serialization.ISerializable.GetObjectData(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            // Routes the interface call to the overridable method, which writes the base fields
            // first and then this class's fields.
            this.GetObjectData(info, context);
        }

        protected override void GetObjectData(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Stored as int, matching the int read back in the deserializing constructor.
            info.AddValue(CycleDetectorConfigSetup.serChannelType, (int)this._channelType);
            info.AddValue(CycleDetectorConfigSetup.serConfigSetup, this._configSetup);
        }

        #endregion Serialisation

        /// <summary>
        /// Only infos whose ProviderType equals this object's runtime type are candidates. The
        /// channel type then chooses between the voltage and current info interfaces, which tells
        /// apart two infos that share CycleDetectorConfigSetup. No manager, or any other channel
        /// type, yields null.
        /// </summary>
        protected override IPWCycleProviderInfo FindInfoByType()
        {
            if (this._parent != null)
            {
                foreach (IPWCycleProviderInfo info in this._parent.AvailableProviders)
                {
                    Type type = base.GetType();
                    if (info.ProviderType == type)
                    {
                        switch (this._channelType)
                        {
                            case PWChannelType.None:
                            case PWChannelType.DigitalSpeed:
                            case PWChannelType.DigitalTorque:
                            case PWChannelType.AnalogSpeed:
                            case PWChannelType.AnalogTorque:
                                // These types have no matching info, so the loop goes on and the
                                // method ends with null.
                                break;
                            case PWChannelType.Voltage:
                                if (info is IPWCycleDetectorConfigSetupVoltageInfo)
                                    return info;
                                break;
                            case PWChannelType.Current:
                                if (info is IPWCycleDetectorConfigSetupCurrentInfo)
                                    return info;
                                break;
                        }
                    }
                }
            }
            return null;
        }

    }
    #endregion
}
