namespace Perception.XmlTools.Enumerations
{
    /// <summary>
    /// Kind of a progress or log entry.
    /// </summary>
    public enum EntryType
    {
        Title,
        Information,
        Warning,
        Error,
        Success,
        Status,
        Sheet,
        Directory,
    }
}
