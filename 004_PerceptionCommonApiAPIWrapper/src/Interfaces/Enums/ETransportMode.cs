namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// PTP transport mode
    /// </summary>
    public enum ETransportMode
    {
        /// <summary>
        /// IEEE means layer-2 Ethernet transport rather than UDP.
        /// </summary>
        IEEE     = 0,
        UdpIpV4  = 1,
        UdpIpV6  = 2
    }
}
