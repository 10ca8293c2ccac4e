namespace Perception.DXperience.Enumerations
{
    /// <summary>
    /// The images of the log file commands (ImageManager keys).
    /// </summary>
    public enum LogfileToolsImage
    {
        Enable,
        Configuration,
        Append,
        Clear,
        ViewLast,
    }
}
