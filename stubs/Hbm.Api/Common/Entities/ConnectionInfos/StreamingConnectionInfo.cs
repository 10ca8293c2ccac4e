// Stand-in for the Hbm.Api device library (simulated QuantumX system): the network address of a streaming (QuantumX) device with its addressing mode.
using Hbm.Api.Common.Enums;

namespace Hbm.Api.Common.Entities.ConnectionInfos
{
    public class StreamingConnectionInfo : EthernetConnectionInfo
    {
        public NetworkSettingsConfiguration NetworkConfiguration { get; set; }
    }
}
