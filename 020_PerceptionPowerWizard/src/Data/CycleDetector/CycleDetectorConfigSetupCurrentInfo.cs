/*
 * Describes the current-based config-setup cycle detector: it supplies localized name and
 * description strings, reports CycleDetectorConfigSetup as the provider type, and creates
 * detectors fixed to the Current channel type.
 */
using Perception.PowerWizard.Interfaces;
using System;

namespace Perception.PowerWizard.Data.CycleDetector
{
    class CycleDetectorConfigSetupCurrentInfo : IPWCycleDetectorConfigSetupCurrentInfo
    {
        private IPWCycleProviderManager _parent;
        public CycleDetectorConfigSetupCurrentInfo(IPWCycleProviderManager parent)
        {
            this._parent= parent;
        }

        #region IPWCycleProviderInfo members

        string IPWCycleProviderInfo.Name
        {
            get { return Properties.Resources.IDS_CYCLEDETECTOR_CURRENT_NAME; }
        }

        string IPWCycleProviderInfo.Description
        {
            get { return Properties.Resources.IDS_CYCLEDETECTOR_CURRENT_DESCRIPTION; }
        }

        IPWCycleProvider IPWCycleProviderInfo.CreateProvider()
        {
            // The channel type passed here is what CycleDetectorConfigSetup.FindInfoByType later
            // uses to find this info again.
            return new CycleDetectorConfigSetup(_parent, this, PWChannelType.Current);
        }

        /// <summary>
        /// The voltage info reports the same type, so matching by ProviderType alone cannot tell
        /// them apart; the info interface is checked as well.
        /// </summary>
        Type IPWCycleProviderInfo.ProviderType
        {
            get { return typeof(CycleDetectorConfigSetup); }
        }

        #endregion
    }
}
