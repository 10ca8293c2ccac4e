namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// PTP delay mechanism
    /// </summary>
    public enum EDelayMechanism
    {
        /// <summary>
        /// Numeric values are sent to the device and must not be renumbered.
        /// </summary>
        Auto     = 0,
        E2E      = 1,
        P2P      = 2,
        IEEE_AS  = 3
    }
}
