namespace Perception.Components
{
    /// <summary>
    /// The value axis of a spectral display.
    /// </summary>
    public enum SpectralDisplayYAxisStyle
    {
        Linear,
        Logarithmic,
        Decibel,
        AWeighted,
    }
}
