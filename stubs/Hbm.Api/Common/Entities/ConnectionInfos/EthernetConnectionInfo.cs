// Stand-in for the Hbm.Api device library (simulated QuantumX system): the network address of a device.
namespace Hbm.Api.Common.Entities.ConnectionInfos
{
    public class EthernetConnectionInfo
    {
        public string IpAddress { get; set; }

        public int Port { get; set; }

        public string SubnetMask { get; set; }
    }
}
