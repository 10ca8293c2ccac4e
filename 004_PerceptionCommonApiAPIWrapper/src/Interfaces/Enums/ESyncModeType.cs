namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// Sync mode of a device
    /// </summary>
    public enum ESyncModeType
    {
        /// <summary>
        /// Numbering differs from EPtpSyncModeType; casting between the two swaps meanings.
        /// </summary>
        Standalone   = 0,
        Slave        = 1,
        Master       = 2,
        MultiDeviceSync = 3
    }
}
