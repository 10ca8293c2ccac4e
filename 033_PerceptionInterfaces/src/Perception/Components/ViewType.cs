namespace Perception.Components
{
    /// <summary>
    /// The plots of a spectral display.
    /// </summary>
    public enum ViewType
    {
        Primary,
        Live,
        Review,
        Zoom,
        AltZoom,
    }
}
