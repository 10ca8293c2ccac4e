namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// Usage types of an additional connector
    /// </summary>
    public enum EAdditionalConnectorTypes
    {
        /// <summary>
        /// UNKNOWN is negative; OFF (0) resets an optional connector.
        /// </summary>
        UNKNOWN      = -1,
        OFF          = 0,
        ANALOG_OUT   = 1,
        CANBUS       = 2,
        ETHERCAT     = 3,
        DIGITAL_IO   = 4
    }
}
