/*
 * Describes the voltage-based config-setup cycle detector: it supplies localized name and
 * description strings, reports CycleDetectorConfigSetup as the provider type, and creates
 * detectors fixed to the Voltage channel type.
 */
using Perception.PowerWizard.Interfaces;
using System;

namespace Perception.PowerWizard.Data.CycleDetector
{
    class CycleDetectorConfigSetupVoltageInfo : IPWCycleDetectorConfigSetupVoltageInfo
    {
        private IPWCycleProviderManager _parent;
        public CycleDetectorConfigSetupVoltageInfo(IPWCycleProviderManager parent)
        {
            this._parent = parent;
        }

        #region IPWCycleProviderInfo members

        string IPWCycleProviderInfo.Name
        {
            get { return Properties.Resources.IDS_CYCLEDETECTOR_VOLTAGE_NAME; }
        }

        string IPWCycleProviderInfo.Description
        {
            get { return Properties.Resources.IDS_CYCLEDETECTOR_VOLTAGE_DESCRIPTION; }
        }

        IPWCycleProvider IPWCycleProviderInfo.CreateProvider()
        {
            // The channel type passed here is what CycleDetectorConfigSetup.FindInfoByType later
            // uses to find this info again.
            return new CycleDetectorConfigSetup(_parent, this, PWChannelType.Voltage);
        }

        /// <summary>
        /// The current info reports the same type, so matching by ProviderType alone cannot tell
        /// them apart; the info interface is checked as well.
        /// </summary>
        Type IPWCycleProviderInfo.ProviderType
        {
            get { return typeof(CycleDetectorConfigSetup); }
        }

        #endregion
    }
}
