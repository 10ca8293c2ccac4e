namespace Perception.Interfaces.DisplayLink
{
    using System;

    /// <summary>
    /// The live state of a spectral display, as flags.
    /// </summary>
    [Flags]
    public enum SpectralDisplayLiveState
    {
        None = 0,
        Live = 0x1,
        Refreshing = 0x2,
        Recording = 0x4,
    }
}
