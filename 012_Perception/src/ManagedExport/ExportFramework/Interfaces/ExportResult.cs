namespace Perception.ManagedExport.ExportFramework.Interfaces
{
    /// <summary>Outcome of an export: success and the text for the user.</summary>
    public class ExportResult
    {
        public ExportResult(bool success, string localDescription)
        {
            Success = success;
            LocalDescription = localDescription;
        }

        public bool Success { get; private set; }

        public string LocalDescription { get; private set; }
    }
}
