/*
 * Describes the direct-channel cycle detector to a provider manager: it supplies localized name
 * and description strings, reports CycleDetectorChannel as the provider type, and builds new
 * instances on request.
 */
using Perception.PowerWizard.Interfaces;
using System;

namespace Perception.PowerWizard.Data.CycleDetector
{
    class CycleDetectorChannelInfo : IPWCycleDetectorChannelInfo
    {
        private IPWCycleProviderManager _parent;
        public CycleDetectorChannelInfo(IPWCycleProviderManager parent)
        {
            this._parent = parent;
        }

        #region IPWCycleProviderInfo members

        string IPWCycleProviderInfo.Name
        {
            get { return Properties.Resources.IDS_CYCLEDETECTOR_CHANNEL_NAME; }
        }

        string IPWCycleProviderInfo.Description
        {
            get { return Properties.Resources.IDS_CYCLEDETECTOR_CHANNEL_DISCRIPTION; }
        }

        IPWCycleProvider IPWCycleProviderInfo.CreateProvider()
        {
            // Each call creates a new detector that is given the stored manager and this info
            // object as its descriptor.
            return new CycleDetectorChannel(_parent, this);
        }

        Type IPWCycleProviderInfo.ProviderType
        {
            get { return typeof(CycleDetectorChannel); }
        }

        #endregion
    }
}
