namespace Perception.ManagedExport.ExportFramework.Interfaces
{
    /// <summary>The export's completion changed (percent).</summary>
    public delegate void CompletionChangedEventHandler(int completion);
}
