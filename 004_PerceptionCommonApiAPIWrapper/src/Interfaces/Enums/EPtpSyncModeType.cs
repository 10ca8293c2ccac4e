namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// PTP sync mode of a device
    /// </summary>
    public enum EPtpSyncModeType
    {
        /// <summary>
        /// Numbering differs from ESyncModeType; map between them by name, not by casting.
        /// </summary>
        Standalone   = 2,
        Slave        = 0,
        Master       = 1,
        MultiDeviceSync = 3,
        /// <summary> No sync mode in the quality report </summary>
        Undefined    = -1
    }
}
