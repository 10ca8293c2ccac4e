namespace Perception.Interfaces
{
    /// <summary>
    /// The part of a recording to copy or export.
    /// </summary>
    public enum RecordingSection
    {
        Full,
        Selection,
        CurrentView,
        CurrentSweep,
    }
}
