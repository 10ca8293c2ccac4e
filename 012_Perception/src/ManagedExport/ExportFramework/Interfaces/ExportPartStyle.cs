namespace Perception.ManagedExport.ExportFramework.Interfaces
{
    /// <summary>
    /// Which part of the recording is exported.
    /// </summary>
    public enum ExportPartStyle
    {
        CompleteRecording,
        BetweenCursors,
        ZoomedSegment,
        AlternateZoomedSegment,
        ActiveTriggeredSegment
    }
}
