/*
 * Describes the reference-pulse cycle-event provider: it gives a localized name and description
 * and creates CycleEventConfigSetupReferencePulse providers tied to the manager passed in at
 * construction. Its members are explicit IPWCycleProviderInfo implementations, so callers reach
 * them only through that interface.
 */
using Perception.Interfaces;
using Perception.DataSrc.Core;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Data.Properties;
using System;


namespace Perception.PowerWizard.Data.CycleDetector
{
    class CycleEventConfigSetupReferencePulseInfo : IPWCycleEventConfigSetupReferencePulseInfo
    {
        IPWCycleProviderManager _parent;

        public CycleEventConfigSetupReferencePulseInfo(IPWCycleProviderManager parent)
        {
            _parent = parent;
        }

        string IPWCycleProviderInfo.Name
        {
            get { return Resources.IDS_CYCLEEVENT_REFERENCEPULSE_NAME; }
        }

        string IPWCycleProviderInfo.Description
        {
            get { return Resources.IDS_CYCLEEVENT_REFERENCEPULSE_DESCRIPTION; }
        }

        IPWCycleProvider IPWCycleProviderInfo.CreateProvider()
        {
            // Each call builds a fresh provider that receives the manager and this descriptor.
            return new CycleEventConfigSetupReferencePulse(_parent, this);
        }

        Type IPWCycleProviderInfo.ProviderType
        {
            get { return typeof(CycleEventConfigSetupReferencePulse); }
        }
    }
}
