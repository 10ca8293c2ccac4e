using Perception.CommonApi.APIWrapper.Interfaces.Enums;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    /// <summary>
    /// For the time being this class is specific for EthernetPTPv2 time synchronization and there are not generic PTP properties
    /// </summary>
    public interface IPtpTimeSource : ITimeSource
    {
        /// <summary>
        /// Delay mechanism for measuring network transmission delay between time master and time slave
        /// </summary>
        EDelayMechanism DelayMechanism { get; set; }

        /// <summary>
        /// Transport mode in which PTP module will send and receive messages over network
        /// </summary>
        ETransportMode TransportMode { get; set; }
    }
}
