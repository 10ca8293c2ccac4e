/*
 * Describes the linked cycle detector to a provider manager: it supplies a localized name and a
 * fixed description literal, reports CycleDetectorLinked as the provider type, and creates new
 * linked detectors bound to the stored manager and this info.
 */
using Perception.PowerWizard.Interfaces;
using System;

namespace Perception.PowerWizard.Data.CycleDetector
{
    class CycleDetectorLinkedInfo : IPWCycleProviderLinkInfo
    {
        private IPWCycleProviderManager _Parent;
        public CycleDetectorLinkedInfo(IPWCycleProviderManager parent)
        {
            _Parent = parent;
        }


        #region IPWCycleProviderInfo members

        string IPWCycleProviderInfo.Name
        {
            get { return Properties.Resources.IDS_CYCLEDETECTOR_LINKED_NAME; }
        }

        string IPWCycleProviderInfo.Description
        {
            get { return "description of linked"; }
        }

        IPWCycleProvider IPWCycleProviderInfo.CreateProvider()
        {
            // A new detector starts with no link; one is assigned later through Link or SetConfig.
            return new CycleDetectorLinked(_Parent, this);
        }

        Type IPWCycleProviderInfo.ProviderType
        {
            get { return typeof(CycleDetectorLinked); }
        }

        #endregion
    }
}
