namespace Perception.ManagedExport.ExportFramework.Enums
{
    /// <summary>
    /// How synchronous channels are resampled on export: as the format does by default, not at all, by interpolation or cubic spline, at the highest or lowest rate of the exported channels, or at a custom rate.
    /// </summary>
    public enum ExportResampleStyle
    {
        Default,
        NoResample,
        Interpolation,
        CubicSpline,
        HighestRate,
        LowestRate,
        Custom
    }
}
