// Stand-in for the Hbm.Api device library (simulated QuantumX system): synchronisation by PTP (IEEE 1588).
using Hbm.Api.Common.Enums;

namespace Hbm.Api.Common.Entities.TimeSources
{
    public class PtpTimeSource : TimeSource
    {
        public PtpTimeSource(DelayMechanism delayMechanism, TransportMode transportMode)
        {
            DelayMechanism = delayMechanism;
            TransportMode = transportMode;
        }

        public DelayMechanism DelayMechanism { get; set; }

        public TransportMode TransportMode { get; set; }
    }
}
