// Stand-in for the Hbm.Api device library (simulated QuantumX system): PTP delay mechanism; numbered like EDelayMechanism (cast by number).
namespace Hbm.Api.Common.Enums
{
    public enum DelayMechanism
    {
        Automatic = 0,
        EndToEnd = 1,
        PeerToPeer = 2,
        Ieee8021AS = 3
    }
}
