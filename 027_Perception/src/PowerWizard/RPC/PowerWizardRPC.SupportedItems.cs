using System.Collections.Generic;
using PerceptionCommon;

namespace Perception.PowerWizard.RPC
{
    partial class PowerWizardRPC
    {
        /// <summary>
        /// The items GetItem and SetItem handle; the exchange manager routes only these to this
        /// handler.
        /// </summary>
        public IEnumerable<RPC_CallBackItem> SupportedItems => new RPC_CallBackItem[]
        {
            RPC_CallBackItem.RPC_CID_COMMENT,
            RPC_CallBackItem.RPC_CID_CONFIG,
            RPC_CallBackItem.RPC_CID_CONFIG_STRINGS,
            RPC_CallBackItem.RPC_CID_CONFIG_VALUES,
            RPC_CallBackItem.RPC_CID_CREATOR_CONFIG_STRINGS,
            RPC_CallBackItem.RPC_CID_CREATOR_CONFIG_VALUES,
            RPC_CallBackItem.RPC_CID_ENGINE_NAMES,
        };
    }
}
