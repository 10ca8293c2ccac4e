namespace Perception.Interfaces.DisplayLink
{
    using System;

    /// <summary>
    /// How spectra are averaged, as flags; Off alone means not at all.
    /// </summary>
    [Flags]
    public enum SpectralAveragingType
    {
        Off = 0x1,
    }
}
