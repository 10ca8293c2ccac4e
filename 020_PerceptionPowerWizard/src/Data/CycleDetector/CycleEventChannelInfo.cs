/*
 * Describes the cycle-event-channel provider for a provider manager: a localized name and
 * description, the provider's type, and a factory for CycleEventChannel instances bound to the
 * manager given at construction.
 */
using Perception.Interfaces;
using Perception.DataSrc.Core;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Data.Properties;
using System;


namespace Perception.PowerWizard.Data.CycleDetector
{
    class CycleEventChannelInfo : IPWCycleEventChannelInfo
    {
        IPWCycleProviderManager _parent;

        public CycleEventChannelInfo(IPWCycleProviderManager parent)
        {
            _parent = parent;
        }

        string IPWCycleProviderInfo.Name
        {
            get { return Resources.IDS_CYCLEEVENT_CHANNEL_NAME; }
        }

        string IPWCycleProviderInfo.Description
        {
            get { return Resources.IDS_CYCLEEVENT_CHANNEL_DISCRIPTION; }
        }

        IPWCycleProvider IPWCycleProviderInfo.CreateProvider()
        {
            // Returns a new provider on every call, handing it both the stored manager and this
            // descriptor.
            return new CycleEventChannel(_parent, this);
        }

        Type IPWCycleProviderInfo.ProviderType
        {
            get { return typeof(CycleEventChannel); }
        }
    }
}
