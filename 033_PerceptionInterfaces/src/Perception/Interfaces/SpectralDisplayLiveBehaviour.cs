namespace Perception.Interfaces
{
    using System;

    /// <summary>
    /// How a spectral display follows live data, as flags.
    /// </summary>
    [Flags]
    public enum SpectralDisplayLiveBehaviour
    {
        Disabled = 0,
        Live = 0x1,
        Refreshing = 0x2,
        SwitchToLive = 0x4,
        ReviewOnly = 0x8,
        TriggerSetupViaPollingAndFixRange = 0x10,
    }
}
