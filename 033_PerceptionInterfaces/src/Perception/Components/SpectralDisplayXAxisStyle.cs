namespace Perception.Components
{
    /// <summary>
    /// The frequency axis of a spectral display.
    /// </summary>
    public enum SpectralDisplayXAxisStyle
    {
        Linear,
        Logarithmic,
    }
}
