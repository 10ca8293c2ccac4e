namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    /// <summary>
    /// TEDS user mode
    /// </summary>
    public enum ETedsUsageMode
    {
        /// <summary>
        /// Undetected
        /// </summary>
        // ReSharper disable once InconsistentNaming
        NotSupported         =-1,

        /// <summary> TEDS reading ignored </summary>
        Ignore               = 0,

        /// <summary> Use TEDS data if available </summary>
        UseIfAvailable       = 1,

        /// <summary> Use TEDS data mandatory, disable channels without TEDS </summary>
        UseRequired          = 2,

        /// <summary> Use the sensor template only, not the TEDS data </summary>
        UseTemplateOnly      = 3,

        /// <summary> Use TEDS manually entered Databuffers </summary>
        UseManually          = 100,

        /// <summary> Unknown mode </summary>
        CommonApi_END_UNKNOWN = 101
    }
}
