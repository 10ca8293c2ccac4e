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

        /// <summary> Use TEDS manually entered Databuffers </summary>
        UseManually          = 100
    }
}
