namespace Perception.ManagedExport.ExportFramework.Interfaces
{
    /// <summary>
    /// Placeholders of an export file name; the export replaces them with the recording's name,
    /// its storage location and the trigger (sweep) number.
    /// </summary>
    public static class PlaceHolders
    {
        public const string RECORDING_NAME = "%recname%";
        public const string RECORDING_STORAGE_LOCATION = "%recstore%";
        public const string RECORDING_TRIGGER = "%trigger%";
    }
}
