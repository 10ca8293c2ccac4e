// Stand-in for the Hbm.Api device library (simulated QuantumX system): PTP transport (Lan is IEEE 802.3); numbered like ETransportMode (cast by number).
namespace Hbm.Api.Common.Enums
{
    public enum TransportMode
    {
        Lan = 0,
        UdpIpV4 = 1,
        UdpIpV6 = 2
    }
}
