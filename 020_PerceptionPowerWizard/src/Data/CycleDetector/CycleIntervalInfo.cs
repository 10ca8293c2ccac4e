/*
 * Describes the interval kind of cycle provider: it supplies a display name from resources, a
 * fixed description and the CycleInterval type, and it builds new CycleInterval instances bound to
 * the owning manager.
 */
using System;
using Perception.PowerWizard.Interfaces;
using Perception.Core.Property;

namespace Perception.PowerWizard.Data.CycleDetector
{
    class CycleIntervalInfo : IPWCycleIntervalInfo
    {
        IPWCycleProviderManager _Parent;
        public CycleIntervalInfo(IPWCycleProviderManager parent)
        {
            _Parent = parent;
        }
        public string Name
        {
            get { return Properties.Resources.IDS_CYCLEDETECTOR_INTERVAL_NAME; ; }
        }
        public string Description
        {
            get { return "Description of cycle interval"; }
        }

        /// <summary>
        /// Each call returns a new CycleInterval tied to the stored manager and to this info
        /// object; it does not add the result to any collection.
        /// </summary>
        public IPWCycleProvider CreateProvider()
        {
            return new CycleInterval(_Parent, this);
        }

        Type IPWCycleProviderInfo.ProviderType => typeof(CycleInterval);
    }
}
