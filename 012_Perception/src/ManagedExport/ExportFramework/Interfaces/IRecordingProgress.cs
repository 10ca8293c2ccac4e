namespace Perception.ManagedExport.ExportFramework.Interfaces
{
    /// <summary>Progress of a running recording copy: percentage and state.</summary>
    public interface IRecordingProgress
    {
        int Completion { get; }

        torterioRecordingProgressStatus Status { get; }
    }
}
