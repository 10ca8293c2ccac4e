namespace Perception.ManagedExport.ExportFramework.Interfaces
{
    /// <summary>
    /// The resampling an exporter is set up for.
    /// </summary>
    public enum ResampleMode
    {
        Default,
        Interpolation,
        CubicSpline,
        Custom
    }
}
