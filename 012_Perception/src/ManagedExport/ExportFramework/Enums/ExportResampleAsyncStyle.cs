namespace Perception.ManagedExport.ExportFramework.Enums
{
    /// <summary>
    /// How asynchronous channels are resampled on export: the default, forward (the last value holds), not at all, at the synchronous step, or at a custom rate.
    /// </summary>
    public enum ExportResampleAsyncStyle
    {
        Default,
        Forward,
        NoResample,
        SameAsSync,
        Custom
    }
}
